/*
 * Windows service that keeps Media Center tuner registrations current. On start it begins UPnP
 * tuner discovery and a background thread that runs ehprivjob.exe with /OCURDiscovery. The thread
 * runs the job every 20 minutes, or sooner when ehPrivJobRun interrupts its sleep, as discovery
 * does after finding a device or finishing a search. If a job is still running, ehPrivJobAgain
 * records the request and the exit handler wakes the thread again. Job output reaches Trace, and
 * so DebugLog.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.ServiceProcess;

namespace valtarix
{
	public partial class Service : ServiceBase
	{
		/// <summary>
		/// Stays null if DebugLog construction throws, which is why OnStop uses ?. on it.
		/// </summary>
		protected DebugLog DebugLog;
		protected DeviceDiscover DeviceDiscover;

		protected Thread ehPrivJobThread;
		/// <summary>
		/// Shared by the job thread and the Exited handler, both reading or clearing it under
		/// lock(this).
		/// </summary>
		protected Process ehPrivJobProcess;
		protected bool ehPrivJobAgain;

		public Service()
		{
			InitializeComponent();

			/* trap construction failure - useful for debug logging if service fails to start */
			try
			{
				this.DebugLog = new DebugLog("ValtaRix Service");
			}
			catch
			{
			}

			/* scheduled job thread, starts with an initial sleep delay */
			ehPrivJobThread = new Thread(ehPrivJobThreadExecute);
			ehPrivJobProcess = null;
			ehPrivJobAgain = false;

			this.DeviceDiscover = new DeviceDiscover(this);
		}

		protected override void OnStart(string[] args)
		{
			Trace.WriteLine("Start");
			this.DeviceDiscover.Start();
			ehPrivJobThread.Start();
		}

		protected override void OnStop()
		{
			Trace.WriteLine("Stop");
			ehPrivJobThread.Abort();
			// Gives queued log messages up to 1000 ms to drain before the service stops.
			this.DebugLog?.Flush(1000);
		}

		protected override bool OnPowerEvent(System.ServiceProcess.PowerBroadcastStatus powerStatus)
		{
			switch (powerStatus)
			{
				case System.ServiceProcess.PowerBroadcastStatus.ResumeAutomatic:
				case System.ServiceProcess.PowerBroadcastStatus.ResumeSuspend:
				case System.ServiceProcess.PowerBroadcastStatus.ResumeCritical:
					Trace.WriteLine("Resume");
					return true;
			}

			return true;
		}

		/* invoke ehPrivJob.exe with the OCUR discovery switch */
		protected void ehPrivJobRunInternal()
		{
			Trace.WriteLine("ehPrivJob: run");

			try
			{
				ehPrivJobProcess = new Process();
				ehPrivJobProcess.StartInfo.FileName = Environment.ExpandEnvironmentVariables("%WinDir%\\ehome\\ehprivjob.exe");
				ehPrivJobProcess.StartInfo.Arguments = "/OCURDiscovery";
				ehPrivJobProcess.StartInfo.UseShellExecute = false;
				ehPrivJobProcess.StartInfo.CreateNoWindow = true;
				ehPrivJobProcess.StartInfo.RedirectStandardOutput = true;
				ehPrivJobProcess.StartInfo.RedirectStandardError = true;
				// Required for the Exited event to fire.
				ehPrivJobProcess.EnableRaisingEvents = true;
				ehPrivJobProcess.OutputDataReceived += new DataReceivedEventHandler(ehPrivJobProcess_OutputDataReceived);
				ehPrivJobProcess.ErrorDataReceived += new DataReceivedEventHandler(ehPrivJobProcess_OutputDataReceived);
				ehPrivJobProcess.Exited += new EventHandler(ehPrivJobProcess_Exited);

				if (!ehPrivJobProcess.Start())
				{
					throw new Exception("ehPrivJob: failed to launch");
				}

				// Asynchronous reads start only after Start, forwarding each line of both
				// redirected streams to the handler below.
				ehPrivJobProcess.BeginOutputReadLine();
				ehPrivJobProcess.BeginErrorReadLine();
			}
			catch
			{
				Trace.WriteLine("ehPrivJob: failed to launch");
				// Clearing the reference lets the next wake launch a fresh attempt instead of
				// reporting "in progress".
				ehPrivJobProcess = null;
			}
		}

		private void ehPrivJobProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			// A null Data marks the end of the stream.
			if (e.Data == null)
			{
				return;
			}

			Trace.WriteLine(e.Data);
		}

		private void ehPrivJobProcess_Exited(object sender, EventArgs e)
		{
			Trace.WriteLine("ehPrivJob: complete");
			lock (this)
			{
				// Compares with sender so a newer process reference is never cleared by an older
				// process's exit.
				if (ehPrivJobProcess == sender)
				{
					ehPrivJobProcess = null;
				}
			}
			((Process)sender).WaitForExit();
			((Process)sender).Dispose();
			if (ehPrivJobAgain)
			{
				ehPrivJobThread.Interrupt();
			}
		}

		public void ehPrivJobRun()
		{
			// If the thread is not sleeping, the interrupt is delivered at its next Sleep, so a
			// request made during a launch still shortens the next wait.
			ehPrivJobThread.Interrupt();
		}

		protected void ehPrivJobThreadExecute()
		{
			while (true)
			{
				/* sleep for an extended period; an interrupt wakes the thread early to run the job */
				try
				{
					// An interrupt throws ThreadInterruptedException here; catching it ends the
					// wait early.
					Thread.Sleep(20 * 60 * 1000);
				}
				catch
				{
				}

				// An interrupt during this 2-second wait restarts it, so bursts of requests
				// collapse into one run 2 s after the last.
				while (true)
				{
					try
					{
						Thread.Sleep(2000);
						break;
					}
					catch
					{
					}
				}

				lock (this)
				{
					if ((ehPrivJobProcess != null) && !ehPrivJobProcess.HasExited)
					{
						Trace.WriteLine("ehPrivJob: in progress");
						ehPrivJobAgain = true;
					}
					else
					{
						ehPrivJobAgain = false;
						ehPrivJobRunInternal();
					}
				}
			}
		}
	}
}
