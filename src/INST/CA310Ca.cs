/*
 * Builds one shared wrapper per CA-310 host from the CA-200 server object the first time a host is
 * asked for, and keeps the wrappers in a static dictionary keyed by host ids 1..Count. Building a
 * host asks the operator through dialogs to run zero calibration, then records its probe count and
 * registers it. Probe objects fetch their host through GetCA310Ca and call Measure on it, which
 * throttles how often the host measures. Stop counts down once per call and at zero leaves remote
 * mode and drops the host, so the next lookup builds everything again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


using CommonLib.LOG;

namespace PG_SERVER2.INST
{
    public class CA310Ca : IDisposable
    {
        
        public static CA200SRVRLib.Ca200 objCa200 = null;
        /// <summary>
        /// Empty means not built yet, or emptied by Stop; GetCA310Ca builds whenever it finds it
        /// empty.
        /// </summary>
        public static Dictionary<int, CA310Ca> DicCA310Ca = new Dictionary<int, CA310Ca>(2);
        
        public CA200SRVRLib.Ca objCa = null;//ca310连接上PCs后无法获取hostid，只能通过这个方式获取hostid

        public int HostId { get; private set; } = 1;
        public List<char> ProbeChars = new List<char>();
        public int ProbeCnt { get; private set; } = 0;
        /// <summary>
        /// Returns a new list holding each character of the input once; the input list is not
        /// changed.
        /// </summary>
        private List<char> removeDupliChar(List<char> ListStr)
        {
            var distinctEnumerable = ListStr.ToArray().Distinct();
            List<char> alist = new List<char>();

            alist.AddRange(distinctEnumerable);
            return alist;
        }

        /// <summary>
        /// Returns null for an id that is not registered, such as 0 or one above the host count. A
        /// build that failed is tried again on the next call, because the dictionary is still
        /// empty.
        /// </summary>
        public static CA310Ca GetCA310Ca(int HostId)
        {
            CA310Ca objCa310Ca = null;
            if (DicCA310Ca.Count == 0)
            {
                InitCA310Ca();
            }
            if (DicCA310Ca.ContainsKey(HostId))
            {
                objCa310Ca = DicCA310Ca[HostId];
            }
            return objCa310Ca;
        }
        private static void InitCA310Ca()
        {
            try
            {
                if (DicCA310Ca.Count == 0)
                {
                    objCa200 = new CA200SRVRLib.Ca200();
                    objCa200.AutoConnect();
                    DicCA310Ca.Clear();
                    for (int i = 0; i < objCa200.Cas.Count; i++)
                    {
                        int HostId = i + 1;
                        CA310Ca objInst = new CA310Ca();
                        // Host ids are i+1, so the Cas collection is indexed from 1 here.
                        CA200SRVRLib.Ca pca = objCa200.Cas[HostId];

                        // Probe numbers 1..Count are stored as their first digit character, in a
                        // list of each host's own.
                        List<Char> lsProbeChar = new List<char>();
                        for (int k = 1; k < pca.Probes.Count + 1; k++)
                        {
                            lsProbeChar.Add(k.ToString()[0]);
                        }

                        // Calibration runs before the host is registered and shows modal dialogs,
                        // so the loop waits for the operator at each host.
                        CalZero(HostId, pca);

                        objInst.ProbeChars = lsProbeChar;
                        objInst.ProbeCnt = lsProbeChar.Count;
                        objInst.HostId = HostId;
                        objInst.objCa = pca;
                        DicCA310Ca.Add(HostId, objInst);
                    }
                }



            }
            catch (Exception er)
            {
                // An exception ends the loop; hosts added before it stay registered and the rest
                // are missing.
                LogStorage.Logs.Add(LogLevel.Error, er.Message);
            }
        }

        public CA310Ca()
        {

        }
        public void Dispose()
        {
            
        }

        /// <summary>
        /// Cancel on the first prompt skips calibration without error. If CalZero throws, the
        /// operator chooses between a retry, which calls this method again, and leaving remote mode
        /// and exiting the application.
        /// </summary>
        private static void CalZero(int HostId, CA200SRVRLib.Ca objMy)
        {
            try
            {
                if (MessageBox.Show(HostId.ToString() + "# CalZero?Pleae turn to CAL 0!", "CalZero", MessageBoxButtons.OKCancel)
                    == System.Windows.Forms.DialogResult.OK)
                {
                    objMy.CalZero();
                    MessageBox.Show(HostId.ToString() + "# CalZero OK !,please turn to Measure postion!");
                }
            }
            catch (Exception ex)
            {
                DisplayError(ex);
                if (MessageBox.Show("Zero Cal Error\r\nRetry?", "CalZero", MessageBoxButtons.OKCancel)
                    == System.Windows.Forms.DialogResult.Cancel)
                {
                    objMy.RemoteMode = 0;
                    Application.Exit();

                }
                else { CalZero(HostId, objMy); } 
            }
        }

        private static void DisplayError(Exception er)
        {
            string strError = "Error from" + er.Source + "\r\n";
            strError = strError + er.Message + "\r\n";
            MessageBox.Show(strError);
        }

        DateTime preReadTime;
        public void Measure()
        {
            DateTime now = DateTime.Now;
            // preReadTime starts at DateTime.MinValue, so the first call always measures. A call
            // within 15 ms of the last measurement sends nothing, and probe values read afterwards
            // come from that earlier measurement.
            if ((now - preReadTime).TotalMilliseconds > 15)
            {
                objCa.Measure(0);
                preReadTime = now;
            }
            else
            {
                //设置不能太快
            }
            
        }

        public void Stop()
        {
            // After ProbeCnt calls the host is released and removed; with 2 probes the second call
            // does it, and further calls do nothing.
            if (ProbeCnt > 0)
            {
                ProbeCnt--;
                if (ProbeCnt == 0)
                {
                    objCa.RemoteMode = 0;
                    objCa = null;
                    DicCA310Ca.Remove(HostId);
                }
            }
        }
    }

}
