/*
 * Windows service that runs the device search and launches ehprivjob.exe with /OCURDiscovery on
 * request. ehPrivJobRun only interrupts a background thread. That thread waits until requests have
 * stopped for two seconds, then starts the process. If the process is still running, it sets
 * ehPrivJobAgain instead, and the Exited handler asks for one more run. With no requests, the
 * thread launches the job every twenty minutes.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace valtarix {
    // -------------------------------------------------------------------------
    public class Service : ServiceBase {
        // ---------------------------------------------------------------------
        //   Members
        //
        protected DebugLog DebugLog;
        protected DeviceDiscover DeviceDiscover;
        protected Thread ehPrivJobThread;
        protected System.Diagnostics.Process ehPrivJobProcess;
        /// <summary>
        /// Set when a request arrives while a job is running, so the Exited handler wakes the
        /// thread for one more run.
        /// </summary>
        protected bool ehPrivJobAgain;

        private System.ComponentModel.IContainer components;

        // ---------------------------------------------------------------------
        //   Service
        //
        public Service() {
            InitializeComponent();

            // Logging is optional. If DebugLog cannot be created, the service still runs and
            // OnStop skips the flush.
            try {
                DebugLog = new DebugLog("ValtaRix Service");
            } catch {
            }

            ehPrivJobThread = new Thread(new ThreadStart(ehPrivJobThreadExecute));
            ehPrivJobProcess = null;
            ehPrivJobAgain = false;

            DeviceDiscover = new DeviceDiscover(this);
        }

        // ---------------------------------------------------------------------
        //   OnStart
        //
        protected override void OnStart(string[] args) {
            System.Diagnostics.Trace.WriteLine("Start");
            DeviceDiscover.Start();
            ehPrivJobThread.Start();
        }

        // ---------------------------------------------------------------------
        //   OnStop
        //
        protected override void OnStop() {
            System.Diagnostics.Trace.WriteLine("Stop");
            ehPrivJobThread.Abort();
            DebugLog?.Flush(1000);
        }

        // ---------------------------------------------------------------------
        //   OnPowerEvent
        //
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus) {
            // Every power event is accepted by returning true; a resume only adds a trace line.
            switch (powerStatus) {
              case PowerBroadcastStatus.ResumeAutomatic:
              case PowerBroadcastStatus.ResumeCritical:
              case PowerBroadcastStatus.ResumeSuspend:
                System.Diagnostics.Trace.WriteLine("Resume");
                return true;

              default:
                return true;
            }
        }

        // ---------------------------------------------------------------------
        //   ehPrivJob
        //
        protected void ehPrivJobRunInternal() {
            System.Diagnostics.Trace.WriteLine("ehPrivJob: run");

            try {
                ehPrivJobProcess = new System.Diagnostics.Process();
                ehPrivJobProcess.StartInfo.FileName = Environment.ExpandEnvironmentVariables("%WinDir%\\ehome\\ehprivjob.exe");
                ehPrivJobProcess.StartInfo.Arguments = "/OCURDiscovery";
                ehPrivJobProcess.StartInfo.UseShellExecute = false;
                ehPrivJobProcess.StartInfo.CreateNoWindow = true;
                // Both streams are redirected and read line by line asynchronously, and both go to
                // the same tracing handler.
                ehPrivJobProcess.StartInfo.RedirectStandardOutput = true;
                ehPrivJobProcess.StartInfo.RedirectStandardError = true;
                // Without EnableRaisingEvents the Exited handler would not run, and
                // ehPrivJobProcess would stay set until the thread saw HasExited.
                ehPrivJobProcess.EnableRaisingEvents = true;
                ehPrivJobProcess.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(ehPrivJobProcess_OutputDataReceived);
                ehPrivJobProcess.ErrorDataReceived += new System.Diagnostics.DataReceivedEventHandler(ehPrivJobProcess_OutputDataReceived);
                ehPrivJobProcess.Exited += new EventHandler(ehPrivJobProcess_Exited);

                if (!ehPrivJobProcess.Start()) {
                    throw new Exception("ehPrivJob: failed to launch");
                }

                ehPrivJobProcess.BeginOutputReadLine();
                ehPrivJobProcess.BeginErrorReadLine();
            } catch {
                System.Diagnostics.Trace.WriteLine("ehPrivJob: failed to launch");
                // After a failed launch the field is null, so the next request tries again.
                ehPrivJobProcess = null;
            }
        }

        private void ehPrivJobProcess_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e) {
            // A null line marks the end of a stream and is not traced.
            if (e.Data == null) {
                return;
            }
            System.Diagnostics.Trace.WriteLine(e.Data);
        }

        private void ehPrivJobProcess_Exited(object sender, EventArgs e) {
            System.Diagnostics.Trace.WriteLine("ehPrivJob: complete");
            lock (this) {
                // Clears the field only if it still refers to this process, so an event from an
                // older process cannot erase a newer one.
                if (ehPrivJobProcess == sender) {
                    ehPrivJobProcess = null;
                }
            }
            ((System.Diagnostics.Process)sender).WaitForExit();
            ((System.Diagnostics.Process)sender).Dispose();
            // WaitForExit above lets the asynchronous readers finish before Dispose. If a request
            // came in while the job ran, wake the thread so it runs again.
            if (ehPrivJobAgain) {
                ehPrivJobThread.Interrupt();
            }
        }

        public void ehPrivJobRun() {
            // Only wakes the worker thread; the launch happens on that thread after its two-second
            // quiet period.
            ehPrivJobThread.Interrupt();
        }

        protected void ehPrivJobThreadExecute() {
            while (true) {
                try {
                    // Interrupt makes Sleep throw ThreadInterruptedException, which is caught
                    // here, so a request ends the twenty-minute wait early.
                    Thread.Sleep(20 * 60 * 1000);
                } catch {
                }

                while (true) {
                    try {
                        // Each interrupt during this two-second wait restarts it. A burst of
                        // requests, such as three devices added within one second, therefore
                        // produces a single launch two seconds after the last request.
                        Thread.Sleep(2 * 1000);
                    } catch {
                        continue;
                    }
                    break;
                }

                lock (this) {
                    // If the previous job is still running, record the request and go back to the
                    // long wait; the Exited handler will wake the thread later.
                    if (ehPrivJobProcess != null && !ehPrivJobProcess.HasExited) {
                        System.Diagnostics.Trace.WriteLine("ehPrivJob: in progress");
                        ehPrivJobAgain = true;
                        continue;
                    }
                }

                // Cleared before launching, so only requests that arrive while this new job runs
                // cause a rerun.
                ehPrivJobAgain = false;
                ehPrivJobRunInternal();
            }
        }

        // ---------------------------------------------------------------------
        //   Dispose
        //
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ---------------------------------------------------------------------
        //   Component Designer
        //
        void InitializeComponent() {
            this.CanHandlePowerEvent = true;
            this.ServiceName = "ValtaRix Service";
        }
    }
}
