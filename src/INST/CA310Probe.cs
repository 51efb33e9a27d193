/*
 * Wraps one probe of a shared CA-310 host as a colour analyser device: it looks the host up
 * through CA310Ca, asks the host to measure, then reads this probe's x, y and Lv. Stopping or
 * disposing only drops the probe reference; the host stays registered in CA310Ca.
 */
using System;
using System.Windows.Forms;
using CommonLib.LOG;

namespace PG_SERVER2.INST
{
    public class CA310Probe : CAnalyseDevice, IDisposable
    {
        private CA200SRVRLib.Probe objProbe = null;
        private CA310Ca ca310Ca = null;
        public int HostId = 0;
        public int ProbeId = 0;

        public CA310Probe()
        {

        }
        public CA310Probe(int HostId, int ProbeId):this()
        {
            try
            {
                // For example host 1, probe 2 gives the port text "1-2".
                port = HostId.ToString() + "-" + ProbeId.ToString();
                ca310Ca = CA310Ca.GetCA310Ca(HostId);
                if (ca310Ca != null)
                {
                    this.HostId = HostId;
                    // Only the upper bound is checked, as probes are numbered from 1. A missing
                    // host or probe throws nothing and leaves the probe disconnected.
                    if (ProbeId <= ca310Ca.objCa.Probes.Count)
                    {
                        objProbe = ca310Ca.objCa.Probes[ProbeId];
                        this.ProbeId = ProbeId;

                        SetAppState(AppState.Started);
                    }
                }
            }
            catch (Exception er)
            {
                CommonLib.LOG.LogStorage.Logs.Add(LogLevel.Error, er.Message + er.StackTrace);
            }
        }

        public override bool InitConnect()
        {
            try
            {
                // Uses the stored ids; if the constructor did not find the host, HostId is still
                // 0, the lookup returns null and this returns false.
                ca310Ca = CA310Ca.GetCA310Ca(HostId);
                if (ca310Ca != null)
                {
                    objProbe = ca310Ca.objCa.Probes[ProbeId];
                    SetAppState(AppState.Started);
                }
            }
            catch (Exception er)
            {
                LogStorage.Logs.Add(LogLevel.Error, er.Message + er.StackTrace);
            }
            return objProbe != null;
        }

        public override bool ReadLxy(ref double[] Lxy)
        {
            bool bResult = false;
            double[] myLxy = new double[3];
            // Runs synchronously through Invoke. The caller's array reference is always replaced
            // by a new one, holding x, y, Lv on success or zeros when no probe is held; errors go
            // to a message box and give false.
            Action act = () =>
            {
                try
                {
                    if (objProbe != null)
                    {
                        // Two probes on one host read within 15 ms share one measurement, because
                        // the host throttles Measure.
                        ca310Ca.Measure();
                        myLxy[0] = objProbe.sx;
                        myLxy[1] = objProbe.sy;
                        myLxy[2] = objProbe.Lv;
                        bResult = true;   
                    }
                    else
                    {
                        myLxy[0] = myLxy[1] = myLxy[2] = 0;
                    }
                }
                catch (Exception er)
                {
                    MessageBox.Show(er.Message);
                }
            };
            act.Invoke();
            Lxy = myLxy;
            return bResult;
        }

        /// <summary>
        /// CA310 主机为共用,此处不关闭主机,只释放探头
        /// </summary>
        public override void Stop()
        {
            objProbe = null;
            SetAppState(AppState.Stoped);
        }


        /// <summary>
        /// Follows the probe reference; assignments are ignored.
        /// </summary>
        public override bool Connected { get => objProbe!=null; set { } }

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                this.objProbe = null;
                disposedValue = true;
            }
        }
        #endregion
        public override void Dispose()
        {
            Dispose(true);
        }
    }
}
