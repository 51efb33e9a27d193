/*
 * Runs a background loop that reads three values from a CAnalyseDevice and passes each array to
 * EventDispLXY. StartCapture resets both events and starts the thread. StopCapture sets the wait
 * event and then waits up to one second for the thread to set the end event. The loop also ends on
 * its own when a read reports failure.
 */
using EQHost;
using System;
using System.Security.Cryptography;
using System.Threading;

namespace PG_SERVER2.INST;

internal class ThreadInst
{
	public EventHandler<double[]> EventDispLXY;

	public CAnalyseDevice Inst => m_Inst;

	private CAnalyseDevice m_Inst = null;

	public bool bValid = true;

	public double ReadCostTime = 0.0;

    /// <summary>
    /// Starts signalled, so StopCapture returns at once when capture was never started.
    /// </summary>
    public ManualResetEvent m_EventEndFlag = new ManualResetEvent(initialState: true);

	public ManualResetEvent m_EventWaitFlag = new ManualResetEvent(initialState: false);

	public ThreadInst(CAnalyseDevice hera)
	{
		m_Inst = hera;
	}

	private ThreadInst()
	{
	}

	public void StartCapture()
	{
		m_EventEndFlag.Reset();
		m_EventWaitFlag.Reset();
		Thread thread = new Thread(delegate ()
		{
			CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.INFO, $"Hera {Inst.Tag}捕获线程开始!");
			// WaitOne(33) gives a 33 ms pause between reads and also checks for a stop, since it
			// returns true only once StopCapture sets the event.
			while (!m_EventWaitFlag.WaitOne(33))
			{
				if (!capture())
				{
					break;
				}
			}
			CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.INFO, $"Hera {Inst.Tag}捕获线程预备结束!");
			m_EventEndFlag.Set();
		});
		thread.IsBackground = true;
		thread.Name = $"Hera {Inst.Tag} {Inst.port}色度读取线程";
		thread.Start();
	}

	public void StopCapture()
	{
		m_EventWaitFlag.Set();
		// If the thread has not finished within 1000 ms, this returns without logging.
		if (m_EventEndFlag.WaitOne(1000))
		{
			CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.INFO, $"{Inst.port}捕获线程正式结束!");
		}
	}

	public bool capture()
	{
		try
		{
			double[] array = new double[3];
			DateTime now = DateTime.Now;
			// bValid changes only when ReadLxy returns; if the read throws, the previous value is
			// returned, so the loop keeps going after a prior success.
			bValid = Inst.ReadLxy(ref array);
			// This is the wall-clock time of the read alone, in seconds.
			ReadCostTime = (DateTime.Now - now).TotalSeconds;
			CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.INFO, "色分仪 " + Inst.Tag + "  " + Inst.port + "读取色度消耗时间" + ReadCostTime.ToString("F4"));
			EventDispLXY?.Invoke(this, array);
		}
		catch (Exception ex)
		{
			CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.ERROR, ex.Message + ex.StackTrace);
		}
		return bValid;
	}
}
