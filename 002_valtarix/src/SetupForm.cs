/*
 * Installs a recording service onto a networked storage device over SSH, showing the device's web
 * page in one browser pane and a running HTML status log in the other. The constructor builds the
 * log header and creates a worker thread, which starts when the form is shown and runs
 * ThreadExecuteEntry. That method steps through the SSH check, login, architecture probe, share
 * lookup, executable upload, config edit and service start, in that order. Later steps rely on
 * sshClient, SmbConfFilename and RecordPath, which earlier steps set. Worker calls that touch the
 * UI go through Invoke, and file transfers use SFTP or SCP, falling back from SFTP to SCP when the
 * device's mode allows it.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Security;

namespace valtarix
{

    public partial class SetupForm : Form
    {
        /// <summary>
        /// The constructor links the device back to this form through setupForm, and
        /// SetupForm_FormClosed clears that link.
        /// </summary>
        public TNasDevice NasDevice;
        
        /// <summary>
        /// Created in the constructor and started once, in SetupForm_Shown; closing the form aborts
        /// it.
        /// </summary>
        protected Thread thread; 
        /// <summary>
        /// Prefilled from the device's stored SSH username and password; ThreadConnectSsh shows it
        /// again after each rejected login.
        /// </summary>
        protected SshLoginForm LoginForm;

        /// <summary>
        /// All three clients use the device's address and current credentials. sshClient is set by
        /// ThreadSshConnectInternal, while sftpClient and scpClient are connected on first
        /// transfer. ThreadExecuteEntry sets all three to null when it finishes.
        /// </summary>
        protected SshClient sshClient;
        protected SftpClient sftpClient;
        protected ScpClient scpClient;

        /// <summary>
        /// Found by ThreadCheckShareLocateSmbConf and used as the starting file by
        /// ThreadCheckShareReadSmbConf().
        /// </summary>
        protected string SmbConfFilename;
        /// <summary>
        /// Directory of the share, always ending in '/', so file names are appended directly, e.g.
        /// "/share/ValtaRix/" gives "/share/ValtaRix/valtarix_record".
        /// </summary>
        protected string RecordPath;

        public SetupForm(TNasDevice NasDevice)
        {
            InitializeComponent();

            this.NasDevice = NasDevice;
            NasDevice.setupForm = this;
            // Built on the UI thread; LoginFormShowDialog later shows it there through Invoke.
            LoginForm = new SshLoginForm(NasDevice.SshUsername, NasDevice.SshPassword);

            this.Text = String.Format("ValtaRix NAS Install - {0}", NasDevice.FriendlyName);
            // Capped at 1280 by 720, but never larger than the primary screen's working area.
            this.Width = Math.Min(Screen.PrimaryScreen.WorkingArea.Width, 1280);
            this.Height = Math.Min(Screen.PrimaryScreen.WorkingArea.Height, 720);

            // Both the working and the committed copy start from this header, so an OutputRevert
            // before any commit returns to an empty body. Messages are appended later as div
            // elements whose class picks one of the styles defined here.
            OutputWorkingText = "";
            OutputWorkingText += "<html>";
            OutputWorkingText += "<head>";
            OutputWorkingText += "<style type=\"text/css\">\n";
            OutputWorkingText += "body {font-family: 'FrutigerLT', Verdana, Tahoma, Arial, sans-serif}\n";
            OutputWorkingText += ".status {white-space: nowrap}\n";
            OutputWorkingText += ".success, .error, .user {font-weight: 900}\n";
            OutputWorkingText += "</style>\n";
            OutputWorkingText += "</head>";
            OutputWorkingText += "<body>";
            OutputCommitText = OutputWorkingText;
            Output.DocumentText = OutputCommitText;

            // Starting waits for SetupForm_Shown, by which time the window handle that the
            // worker's Invoke calls need exists.
            thread = new Thread(ThreadExecuteEntry);
        }

        private void SetupForm_Shown(object sender, EventArgs e)
        {
            // Opens the device's web interface on port 80 of its IP address in the right-hand pane
            // while the install runs.
            NasWebBrowser.Navigate(String.Format("http://{0}/", NasDevice.IpAddress));
            thread.Start();
        }

        private void SetupForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            NasDevice.setupForm = null;
            // Abort raises ThreadAbortException in the worker. ThreadExecuteEntry catches it,
            // resets the abort and then disconnects the clients.
            thread.Abort();
        }

        /// <summary>
        /// Working is what is displayed and grows with each message; Commit is a checkpoint. A step
        /// calls OutputCommit, prints a pending line such as "SSH Enabled:", then calls
        /// OutputRevert before printing "SSH Enabled: Ok", so the pending line is replaced rather
        /// than followed.
        /// </summary>
        protected string OutputWorkingText = "";
        protected string OutputCommitText = "";

        private delegate void OutputMessageDelegate(string Type, string Text);
        /// <summary>
        /// Appends one div, with Type as its CSS class and Text as its content, and redisplays the
        /// whole page. From the worker thread the call is re-dispatched to the UI thread with
        /// Invoke, which blocks until it has run. Any exception is swallowed, so logging never
        /// stops a step.
        /// </summary>
        protected void OutputMessage(string Type, string Text)
        {
            if (InvokeRequired)
            {
                Invoke(new OutputMessageDelegate(OutputMessage), new object[] {Type, Text});
                return;
            }

            try
            {
                Trace.WriteLine(Text);
                OutputWorkingText += String.Format("<div class=\"{0}\">{1}</div>", Type, Text);
                Output.DocumentText = OutputWorkingText;
            }
            catch
            {}
        }

        private delegate void OutputCommitDelegate();
        /// <summary>
        /// Saves the current log as the checkpoint that the next OutputRevert returns to. Like
        /// OutputMessage it runs on the UI thread, so both strings are only changed there.
        /// </summary>
        protected void OutputCommit()
        {
            if (InvokeRequired)
            {
                Invoke(new OutputCommitDelegate(OutputCommit));
                return;
            }

            try
            {
                OutputCommitText = OutputWorkingText;
            }
            catch
            {}
        }

        private delegate void OutputRevertDelegate();
        /// <summary>
        /// Drops every message added since the last OutputCommit and redisplays the checkpoint.
        /// </summary>
        protected void OutputRevert()
        {
            if (InvokeRequired)
            {
                Invoke(new OutputRevertDelegate(OutputRevert));
                return;
            }

            try
            {
                OutputWorkingText = OutputCommitText;
                Output.DocumentText = OutputWorkingText;
            }
            catch
            {}
        }

        /// <summary>
        /// Wraps Value in single quotes for a POSIX shell and turns each embedded quote into '\''
        /// (close, escaped quote, reopen). Example: it's becomes 'it'\''s'.
        /// </summary>
        protected static string ShellQuote(string Value)
        {
            return "'" + Value.Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// On any failure the half-built client is disposed and the field reset to null before
        /// rethrowing, so a null test on sshClient never finds a client that failed to connect.
        /// </summary>
        protected void ThreadSshConnectInternal()
        {
            try
            {
                sshClient = new SshClient(NasDevice.IpAddress, NasDevice.SshUsername, NasDevice.SshPassword);
                sshClient.Connect();
            }
            catch
            {
                sshClient?.Dispose();
                sshClient = null;
                throw;
            }
        }

        /// <summary>
        /// Same pattern as the SSH connect, with a 10-second operation timeout; the transfer
        /// helpers call it when sftpClient is null.
        /// </summary>
        protected void ThreadSftpConnectInternal()
        {
            try
            {
                sftpClient = new SftpClient(NasDevice.IpAddress, NasDevice.SshUsername, NasDevice.SshPassword);
                sftpClient.OperationTimeout = new TimeSpan(0, 0, 10);
                sftpClient.Connect();
            }
            catch
            {
                sftpClient?.Dispose();
                sftpClient = null;      
                throw;
            }
        }

        /// <summary>
        /// SCP counterpart of the SFTP connect, also with a 10-second operation timeout.
        /// </summary>
        protected void ThreadScpConnectInternal()
        {
            try
            {
                scpClient = new ScpClient(NasDevice.IpAddress, NasDevice.SshUsername, NasDevice.SshPassword);
                scpClient.OperationTimeout = new TimeSpan(0, 0, 10);
                scpClient.Connect();
            }
            catch
            {
                scpClient?.Dispose();
                scpClient = null;   
                throw;
            }
        }

        /// <summary>
        /// Downloads a remote file into a new MemoryStream over the given protocol, connecting that
        /// client first if it is null; callers read the result with ToArray. The Sftp-or-Scp
        /// fallback mode is not accepted here and throws.
        /// </summary>
        protected MemoryStream ThreadNasDownloadFileInternal(string Filename, TNasDevice.TFileTransferMode FileTransferMode)
        {
            MemoryStream Data = new MemoryStream();

            switch (FileTransferMode)
            {
            case TNasDevice.TFileTransferMode.Sftp:
                if (sftpClient == null)
                {
                    ThreadSftpConnectInternal();
                }

                sftpClient.DownloadFile(Filename, Data);
                break;

            case TNasDevice.TFileTransferMode.Scp:
                if (scpClient == null)
                {
                    ThreadScpConnectInternal();
                }

                scpClient.Download(Filename, Data);
                break;

            default:
                throw new Exception("invalid file transfer mode");
            }

            return Data;
        }

        /// <summary>
        /// Upload counterpart of the download helper. Callers pass either a freshly constructed
        /// stream or one rewound to position 0.
        /// </summary>
        protected void ThreadNasUploadFileInternal(MemoryStream Data, string Filename, TNasDevice.TFileTransferMode FileTransferMode)
        {
            switch (FileTransferMode)
            {
            case TNasDevice.TFileTransferMode.Sftp:
                if (sftpClient == null)
                {
                    ThreadSftpConnectInternal();
                }

                sftpClient.UploadFile(Data, Filename);
                break;

            case TNasDevice.TFileTransferMode.Scp:
                if (scpClient == null)
                {
                    ThreadScpConnectInternal();
                }

                scpClient.Upload(Data, Filename);
                break;

            default:
                throw new Exception("invalid file transfer mode");
            }
        }

        /// <summary>
        /// Picks the protocol from NasDevice.FileTransferMode; the plain modes go straight to the
        /// internal helper.
        /// </summary>
        protected MemoryStream ThreadNasDownloadFile(string Filename)
        {
            MemoryStream Data;

            switch (NasDevice.FileTransferMode)
            {
            case TNasDevice.TFileTransferMode.Sftp:
            case TNasDevice.TFileTransferMode.Scp:
                return ThreadNasDownloadFileInternal(Filename, NasDevice.FileTransferMode);

            // In fallback mode SFTP is tried first. Path-not-found and permission-denied are
            // rethrown, because they concern the file rather than the protocol. Any other SFTP
            // error switches the device to Scp for good and retries this file over SCP, so later
            // transfers skip SFTP entirely.
            case TNasDevice.TFileTransferMode.SftpFallbackToScp:
                try
                {
                    Data = ThreadNasDownloadFileInternal(Filename, TNasDevice.TFileTransferMode.Sftp);
                }
                catch (Renci.SshNet.Common.SftpPathNotFoundException)
                {
                    throw;
                }
                catch (Renci.SshNet.Common.SftpPermissionDeniedException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(String.Format("ThreadNasDownloadFile: {0} - switching to SCP mode", exception.Message));
                    NasDevice.FileTransferMode = TNasDevice.TFileTransferMode.Scp;
                    Data = ThreadNasDownloadFileInternal(Filename, TNasDevice.TFileTransferMode.Scp);
                }
                break;

            default:
                throw new Exception("invalid file transfer mode");
            }

            return Data;
        }

        /// <summary>
        /// Mirrors ThreadNasDownloadFile, including the permanent switch to Scp after a non-file
        /// SFTP error.
        /// </summary>
        protected void ThreadNasUploadFile(MemoryStream Data, string Filename)
        {
            switch (NasDevice.FileTransferMode)
            {
            case TNasDevice.TFileTransferMode.Sftp:
            case TNasDevice.TFileTransferMode.Scp:
                ThreadNasUploadFileInternal(Data, Filename, NasDevice.FileTransferMode);
                break;

            case TNasDevice.TFileTransferMode.SftpFallbackToScp:
                try
                {
                    ThreadNasUploadFileInternal(Data, Filename, TNasDevice.TFileTransferMode.Sftp);
                }
                catch (Renci.SshNet.Common.SftpPathNotFoundException)
                {
                    throw;
                }
                catch (Renci.SshNet.Common.SftpPermissionDeniedException)
                {
                    throw;
                }
                catch(Exception exception)
                {
                    Trace.WriteLine(String.Format("ThreadNasUploadFile: {0} - switching to SCP mode", exception.Message));
                    NasDevice.FileTransferMode = TNasDevice.TFileTransferMode.Scp;
                    ThreadNasUploadFileInternal(Data, Filename, TNasDevice.TFileTransferMode.Scp);
                }
                break;

            default:
                throw new Exception("invalid file transfer mode");
            }
        }

        /// <summary>
        /// Runs "&lt;RecordPath&gt;valtarix_record &lt;Operation&gt; --conf
        /// &lt;RecordPath&gt;valtarix.conf" over SSH, retrying every 2 seconds until the exit
        /// status is 0. The deadline is checked only after each sleep, so at least one attempt is
        /// made even with a stopwatch already past 20 s. After that the method throws. When
        /// commands fail quickly, this gives about ten attempts. Operation is inserted unquoted and
        /// must be a single shell word.
        /// </summary>
        protected void ThreadRunValtaRixExecutable(string Operation, Stopwatch TimeoutStopwatch)
        {
            do
            {
                try
                {
                    string Command = ShellQuote(RecordPath + "valtarix_record") + " " + Operation + " --conf " + ShellQuote(RecordPath + "valtarix.conf");
                    SshCommand sshCommand = sshClient.CreateCommand(Command, System.Text.Encoding.UTF8);
                    sshCommand.Execute();
                    if (sshCommand.ExitStatus == 0)
                    {
                        return;
                    }
                }
                catch (Exception exception)
                {
                    // A command exception, such as a dropped session, is traced and counts as a
                    // failed attempt.
                    Trace.WriteLine(String.Format("ThreadRunValtaRixExecutable exception: {0}", exception.Message));
                }

                Thread.Sleep(2000);
            }
            while (TimeoutStopwatch.ElapsedMilliseconds < 20000);
            throw new Exception("Service " + Operation + " failed");
        }

        /// <summary>
        /// Returns true if an SSH server answered. A successful connect leaves sshClient connected,
        /// so ThreadConnectSsh skips the dialog. An authentication failure also counts as true,
        /// with sshClient reset to null. Any other error returns false.
        /// </summary>
        protected bool ThreadCheckSshInternal()
        {
            try
            {
                ThreadSshConnectInternal();
                return true;
            }
            catch (SshAuthenticationException)
            {
                return true;
            }
            catch
            {}
            
            return false;
        }

        /// <summary>
        /// Reports whether SSH answers. If it does not, the user is asked to enable it, naming port
        /// 22 on devices whose port is configurable. The method then polls every 2 seconds, with no
        /// limit, until the probe succeeds.
        /// </summary>
        protected void ThreadCheckSsh()
        {
            OutputCommit();
            OutputMessage("status", "SSH Enabled:");

            if (ThreadCheckSshInternal())
            {
                OutputRevert();
                OutputMessage("status", "SSH Enabled: Ok");
                return;
            }

            OutputRevert();
            OutputMessage("status", "SSH Enabled: No");

            if (NasDevice.SshPortConfigurable)
            {
                OutputMessage("user", "Please enable SSH access on port 22");
            }
            else
            {
                OutputMessage("user", "Please enable SSH access");
            }

            do
            {
                Thread.Sleep(2000);
            }
            while (!ThreadCheckSshInternal());

            OutputRevert();
            OutputMessage("status", "SSH Enabled: Ok");
        }

        private delegate DialogResult LoginFormShowDialogDelegate();
        /// <summary>
        /// Shows the dialog modally on the UI thread and hands its result back to the worker
        /// through Invoke. If showing fails, the result is Abort, which ThreadConnectSsh treats
        /// like a cancel.
        /// </summary>
        protected DialogResult LoginFormShowDialog()
        {
            if (InvokeRequired)
            {
                return (DialogResult)Invoke(new LoginFormShowDialogDelegate(LoginFormShowDialog));
            }

            try
            {
                return LoginForm.ShowDialog(this);
            }
            catch
            {
                return DialogResult.Abort;
            }
        }

        /// <summary>
        /// Ensures sshClient is an authenticated session. If the probe already logged in with the
        /// stored credentials, no dialog appears. Otherwise the dialog repeats: cancel throws, a
        /// rejected login prints an error and asks again, and any other connection error is
        /// rethrown.
        /// </summary>
        protected void ThreadConnectSsh()
        {
            OutputCommit();

            if (sshClient != null)
            {
                OutputMessage("status", "SSH Session: Ok");
                return;
            }

            OutputMessage("status", "SSH Session:");

            while (true)
            {
                if (LoginFormShowDialog() != DialogResult.OK)
                {
                    Trace.WriteLine("ThreadConnectSsh: user canceled");  
                    OutputRevert();
                    OutputMessage("status", "SSH Session: Error");
                    throw new Exception("SSH login failed");
                }

                // Stored on the device before connecting, because every connect helper reads the
                // credentials from NasDevice.
                NasDevice.SshUsername = LoginForm.Username;
                NasDevice.SshPassword = LoginForm.Password;

                try
                {
                    ThreadSshConnectInternal();
                    OutputRevert();
                    OutputMessage("status", "SSH Session: Ok");
                }
                catch (SshAuthenticationException exception)
                {
                    Trace.WriteLine(String.Format("ThreadConnectSsh: {0}", exception.Message));
                    OutputRevert();
                    OutputMessage("status", "SSH Session: Error");
                    OutputMessage("error", "SSH login failed");
                    continue;
                }
                catch
                {
                    OutputRevert();
                    OutputMessage("status", "SSH Session: Error");
                    throw;
                }

                break;
            }
        }

        /// <summary>
        /// Shows the output of uname -m, or "Unknown" on any exception or nonzero exit. The value
        /// is only displayed and is kept in no field.
        /// </summary>
        protected void ThreadCheckArchitecture()
        {
            OutputCommit();
            OutputMessage("status", "NAS Architecture:");

            string Architecture = "";

            try
            {
                SshCommand sshCommand = sshClient.CreateCommand("uname -m", System.Text.Encoding.UTF8);
                Architecture = sshCommand.Execute();
                if (sshCommand.ExitStatus != 0)
                {
                    throw new Exception("failed");
                }
            }
            catch
            {
                Architecture = "Unknown";
            }

            OutputRevert();
            OutputMessage("status", "NAS Architecture: " + Architecture);
        }

        /// <summary>
        /// Runs "&lt;SmbdCmd&gt; -b" and scans the output for a line like "CONFIGFILE:
        /// /etc/samba/smb.conf", returning the absolute path after the colon. Returns null on a
        /// nonzero exit, when no such line exists, or on any exception.
        /// </summary>
        protected string ThreadCheckShareLocateSmbConfExecute(string SmbdCmd)
        {
            try
            {
                string cmd = ShellQuote(SmbdCmd) + " -b";
                SshCommand sshCommand = sshClient.CreateCommand(cmd, System.Text.Encoding.UTF8);
                string result = sshCommand.Execute();
                if (sshCommand.ExitStatus != 0)
                {
                    Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConfExecute({0}): ExitStatus {1}", SmbdCmd, sshCommand.ExitStatus));  
                    return null;
                }

                string[] lines = result.Split('\n');
                Regex regex = new Regex(@"^\s*CONFIGFILE:\s*(/.*)$");
                foreach (string line in lines)
                {
                    Match match = regex.Match(line);
                    if (match.Success)
                    {
                        string ConfFilename = match.Groups[1].Value.Trim();
                        Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConfExecute({0}): CONFIGFILE = {1}", SmbdCmd, ConfFilename));  
                        return ConfFilename;
                    }
                }

                Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConfExecute({0}): CONFIGFILE not found", SmbdCmd));  
                return null;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConfExecute({0}): {1}", SmbdCmd, exception.Message));  
                return null;
            }
        }

        /// <summary>
        /// Tries three ways to reach smbd's build info: smbd on the remote PATH, the running
        /// process's binary through /proc/&lt;pid&gt;/exe, and the program path recorded in
        /// /proc/&lt;pid&gt;/cmdline. Returns null if all fail or no smbd process exists.
        /// </summary>
        protected string ThreadCheckShareLocateSmbConf()
        {
            string ConfFilename;
            string Pid;

            ConfFilename = ThreadCheckShareLocateSmbConfExecute("smbd");
            if (ConfFilename != null)
            {
                return ConfFilename;
            }

            Pid = null;
            try
            {
                SshCommand sshCommand = sshClient.CreateCommand("pidof smbd", System.Text.Encoding.UTF8);
                string result = sshCommand.Execute();
                if (sshCommand.ExitStatus != 0)
                {
                    Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConf: pidof ExitStatus {0}", sshCommand.ExitStatus));  
                    return null;
                }

                // pidof prints space-separated PIDs, and the first is used; "1234 987\n" gives
                // "1234". Empty output stops the search.
                Pid = result.Trim().Split(' ')[0];
                if (Pid == "")
                {
                    Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConf: pidof invalid result '{0}'", result));  
                    return null;
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConf: pidof {0}", exception.Message));  
                return null;
            }

            ConfFilename = ThreadCheckShareLocateSmbConfExecute("/proc/" + Pid + "/exe");
            if (ConfFilename != null)
            {
                return ConfFilename;
            }
            
            try
            {
                SshCommand sshCommand = sshClient.CreateCommand("cat " + ShellQuote("/proc/" + Pid + "/cmdline"), System.Text.Encoding.UTF8);
                string result = sshCommand.Execute();
                if (sshCommand.ExitStatus != 0)
                {
                    Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConf: cat cmdline ExitStatus {0}", sshCommand.ExitStatus));  
                    return null;
                }

                // cmdline holds NUL-separated arguments, so cutting at the first NUL leaves the
                // program path, e.g. "/usr/sbin/smbd\0-D\0" gives "/usr/sbin/smbd".
                int z = result.IndexOf('\0');
                if (z >= 0)
                {
                    result = result.Substring(0, z);
                }

                if (result == "")
                {
                    Trace.WriteLine("ThreadCheckShareLocateSmbConf: cat cmdline empty");  
                    return null;
                }

                return ThreadCheckShareLocateSmbConfExecute(result);
            }
            catch (Exception exception)
            {
                Trace.WriteLine(String.Format("ThreadCheckShareLocateSmbConf: cat cmdline {0}", exception.Message));  
                return null;
            }
        }

        /// <summary>
        /// Scans a smb.conf-style file and returns the path of the share named ValtaRix, compared
        /// case-insensitively, with a trailing '/' added. Text after '#' is ignored. ValtaRixShare
        /// is passed by ref, so the current section carries into and back out of an included file.
        /// Returns null on no match or on any error. A null from an include is skipped and scanning
        /// goes on with the next line.
        /// </summary>
        protected string ThreadCheckShareReadSmbConf(string ConfFilename, ref bool ValtaRixShare, int Depth)
        {
            Trace.WriteLine(String.Format("ThreadCheckShareReadSmbConf({0})", ConfFilename));
            Regex IncludeRegex = new Regex(@"^\s*include\s*=\s*(/.*)$");
            Regex ShareRegex = new Regex(@"^\s*\[([^\]]*)\]\s*$");
            Regex PathRegex = new Regex(@"^\s*path\s*=\s*(/.*)$");

            try
            {
                MemoryStream ms = ThreadNasDownloadFile(ConfFilename);
                string[] lines = System.Text.Encoding.UTF8.GetString(ms.ToArray()).Split('\n');
                for (int i = 0; i < lines.Count(); i++)
                {
                    string line = lines[i];
                    int z = line.IndexOf('#');
                    if (z >= 0)
                    {
                        line = line.Substring(0, z);
                    }

                    Match IncludeMatch = IncludeRegex.Match(line);
                    if (IncludeMatch.Success)
                    {
                        // Files at Depth 10 are still read, but their includes are skipped. The
                        // chain is therefore the top file plus at most ten nested levels, which
                        // also ends include loops.
                        if (Depth >= 10)
                        {
                            continue;
                        }

                        string IncludeConfFilename = IncludeMatch.Groups[1].Value.Trim();
                        string Target = ThreadCheckShareReadSmbConf(IncludeConfFilename, ref ValtaRixShare, Depth + 1);
                        if (Target == null)
                        {
                            continue; 
                        }
                        
                        return Target;
                    }

                    Match ShareMatch = ShareRegex.Match(line);
                    if (ShareMatch.Success)
                    {
                        string ShareName = ShareMatch.Groups[1].Value.Trim();
                        // Every section header resets the flag, so a path line counts only while
                        // the latest header is [ValtaRix].
                        ValtaRixShare = (String.Compare(ShareName, "ValtaRix", true) == 0);
                    }
                    else if (ValtaRixShare)
                    {
                        Match PathMatch = PathRegex.Match(line);
                        if (PathMatch.Success)
                        {
                            string Path = PathMatch.Groups[1].Value.Trim();
                            // "/share/ValtaRix" becomes "/share/ValtaRix/", so callers can append
                            // file names directly.
                            if (!Path.EndsWith("/"))
                            {
                                Path += "/";
                            }

                            Trace.WriteLine(String.Format("ThreadCheckShareReadSmbConf({0}): Path = {1}", ConfFilename, Path));  
                            return Path;
                        }
                    }                    
                }

                Trace.WriteLine(String.Format("ThreadCheckShareReadSmbConf({0}): no match", ConfFilename));  
                return null;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(String.Format("ThreadCheckShareReadSmbConf({0}): {1}", ConfFilename, exception.Message));  
                return null;
            }
        }

        /// <summary>
        /// Each call downloads the file again from the start with no current section, so
        /// ThreadCheckShare's polling sees a share created in the meantime.
        /// </summary>
        protected string ThreadCheckShareReadSmbConf()
        {
            bool ValtaRixShare = false;
            return ThreadCheckShareReadSmbConf(SmbConfFilename, ref ValtaRixShare, 0);
        }

        /// <summary>
        /// A missing smbd config is fatal. A missing share instead prompts the user and polls every
        /// 2 seconds with no limit. On return, RecordPath is set for every later step.
        /// </summary>
        protected void ThreadCheckShare()
        {
            OutputCommit();
            OutputMessage("status", "ValtaRix Share:");

            SmbConfFilename = ThreadCheckShareLocateSmbConf();
            if (SmbConfFilename == null)
            {
                OutputRevert();
                OutputMessage("status", "ValtaRix Share: Error");
                throw new Exception("smbd not found or not running");
            }

            RecordPath = ThreadCheckShareReadSmbConf();
            if (RecordPath != null)
            {
                OutputRevert();
                OutputMessage("status", "ValtaRix Share: Ok");
                return;
            }

            OutputRevert();
            OutputMessage("status", "ValtaRix Share: No");
            OutputMessage("user", "Please create a share named \"ValtaRix\"");

            do
            {
                Thread.Sleep(2000);
                RecordPath = ThreadCheckShareReadSmbConf();
            }
            while (RecordPath == null);

            OutputRevert();
            OutputMessage("status", "ValtaRix Share: Ok");
        }

        /// <summary>
        /// Downloads the executable over HTTPS into memory, then stops any running copy, deletes
        /// the old file, uploads the new one into RecordPath and marks it executable. Only download
        /// and upload failures are fatal; stop, rm and chmod failures are just traced.
        /// </summary>
        protected void ThreadInstallExecutable()
        {
            OutputCommit();
            OutputMessage("status", "Installing Service:");

            byte[] Data = null;

            try
            {
                WebClient webClient = new WebClient();
                Data = webClient.DownloadData("https://download.example/valtarix/valtarix_record_linux");
                Trace.WriteLine("ThreadInstallExecutable: http download success");
            }
            catch (Exception exception)
            {
                Trace.WriteLine(String.Format("ThreadInstallExecutable: {0}", exception.Message));
                Data = null;
            }

            if (Data == null)
            {
                OutputRevert();
                OutputMessage("status", "Installing Service: Error");
                throw new Exception("Download failed");
            }

            try
            {
                Stopwatch TimeoutStopwatch = new Stopwatch();
                TimeoutStopwatch.Start();
                // Uses its own 20-second window. On a first install the file does not exist yet,
                // so this throws after the timeout and is only traced.
                ThreadRunValtaRixExecutable("stop", TimeoutStopwatch);
                Trace.WriteLine("ThreadInstallExecutable: stop success");
            }
            catch (Exception exception)
            {   
                Trace.WriteLine(String.Format("ThreadInstallExecutable: {0}", exception.Message));
            }

            try
            {
                // With -f, rm also exits 0 when the file is absent.
                SshCommand sshCommand = sshClient.CreateCommand("rm -f " + ShellQuote(RecordPath + "valtarix_record"), System.Text.Encoding.UTF8);
                sshCommand.Execute();
                if (sshCommand.ExitStatus == 0)
                {
                    Trace.WriteLine("ThreadInstallExecutable: rm success");
                }
                else
                {
                    Trace.WriteLine(String.Format("ThreadInstallExecutable: rm ExitStatus {0}", sshCommand.ExitStatus));  
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(String.Format("ThreadInstallExecutable: {0}", exception.Message));
            }

            try
            {
                // A new stream over Data starts at position 0, so the whole file is uploaded.
                MemoryStream ms = new MemoryStream(Data);
                ThreadNasUploadFile(ms, RecordPath + "valtarix_record");
                Trace.WriteLine("ThreadInstallExecutable: upload to nas success");
            }
            catch
            {
                OutputRevert();
                OutputMessage("status", "Installing Service: Error");
                throw;
            }

            try
            {
                SshCommand sshCommand = sshClient.CreateCommand("chmod +x " + ShellQuote(RecordPath + "valtarix_record"), System.Text.Encoding.UTF8);
                sshCommand.Execute();
                if (sshCommand.ExitStatus == 0)
                {
                    Trace.WriteLine("ThreadInstallExecutable: chmod success");
                }
                else
                {
                    Trace.WriteLine(String.Format("ThreadInstallExecutable: chmod ExitStatus {0}", sshCommand.ExitStatus));  
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(String.Format("ThreadInstallExecutable: {0}", exception.Message));
            }

            OutputRevert();
            OutputMessage("status", "Installing Service: Ok");
        }

        /// <summary>
        /// Starts from the existing valtarix.conf, or from an empty list when the download reports
        /// a missing path over SFTP or any SCP error. Other download errors are fatal. The method
        /// makes sure RecordPath= matches RecordPath and that a StorageID= line exists, and uploads
        /// only if something changed.
        /// </summary>
        protected void ThreadInstallConfig()
        {
            OutputCommit();
            OutputMessage("status", "Configuring Service:");

            List<string> Lines = null;
            try
            {
                MemoryStream ms = ThreadNasDownloadFile(RecordPath + "valtarix.conf");
                Lines = System.Text.Encoding.UTF8.GetString(ms.ToArray()).Split('\n').ToList<string>();
                Trace.WriteLine("ThreadInstallConfig: existing conf found");
            }
            catch (Exception exception) when (exception is SftpPathNotFoundException || exception is ScpException)
            {
                Trace.WriteLine(String.Format("ThreadInstallConfig: no existing conf found ({0})", exception.Message));
                Lines = new List<string>();
            }
            catch
            {
                OutputRevert();
                OutputMessage("status", "Configuring Service: Error");
                throw;
            }

            bool ConfigChanged = false;
            try
            {
                bool RecordPathSet = false;
                bool StorageIDSet = false;
                Regex RecordPathRegex = new Regex(@"^\s*RecordPath\s*=\s*(/.*)$");
                Regex StorageIDRegex = new Regex(@"^\s*StorageID\s*=\s*(.*)$");

                // Comments are stripped only for matching; Lines keeps the original text, so
                // untouched lines are written back as they were. A RecordPath line with the wrong
                // value is replaced whole, dropping any comment on it. Each such line is checked,
                // so duplicates all get the new value.
                for (int i = 0; i < Lines.Count(); i++)
                {
                    string line = Lines[i];
                    int z = line.IndexOf('#');
                    if (z >= 0)
                    {
                        line = line.Substring(0, z);
                    }

                    Match RecordPathMatch = RecordPathRegex.Match(line);
                    if (RecordPathMatch.Success)
                    {
                        RecordPathSet = true;

                        if (RecordPathMatch.Groups[1].Value.Trim() != RecordPath)
                        {
                            Trace.WriteLine("ThreadInstallConfig: updating RecordPath");
                            Lines[i] = "RecordPath=" + RecordPath;
                            ConfigChanged = true;
                        }
                        else
                        {
                            Trace.WriteLine("ThreadInstallConfig: RecordPath already set");   
                        }
                        
                        continue;
                    }

                    Match StorageIDMatch = StorageIDRegex.Match(line);
                    if (StorageIDMatch.Success)
                    {
                        StorageIDSet = true;
                        Trace.WriteLine("ThreadInstallConfig: StorageID already set");
                    }
                }

                if (!RecordPathSet)
                {
                    Trace.WriteLine("ThreadInstallConfig: adding RecordPath");
                    Lines.Add("RecordPath=" + RecordPath);
                    ConfigChanged = true;
                }

                if (!StorageIDSet)
                {
                    Trace.WriteLine("ThreadInstallConfig: adding StorageID");
                    // An existing StorageID line is never rewritten, so the GUID made here stays
                    // the same on later runs.
                    Lines.Add("StorageID=" + System.Guid.NewGuid().ToString());
                    ConfigChanged = true;
                }
            }
            catch
            {
                OutputRevert();
                OutputMessage("status", "Configuring Service: Error");
                throw;
            }

            if (!ConfigChanged)
            {
                OutputRevert();
                OutputMessage("status", "Configuring Service: Ok");
                return;
            }

            try
            {
                // Each line is written with a trailing "\n". A file read as "a\nb\n" splits into
                // "a", "b" and "", so an added line follows that empty element:
                // "a\nb\n\nRecordPath=...\n".
                MemoryStream ms = new MemoryStream();
                foreach (string line in Lines)
                {
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(line + "\n");
                    ms.Write(data, 0, data.Count());
                } 
                // Rewound so the upload reads from the first byte.
                ms.Position = 0;

                ThreadNasUploadFile(ms, RecordPath + "valtarix.conf");
            }
            catch
            {
                OutputRevert();
                OutputMessage("status", "Configuring Service: Error");
                throw;
            }

            OutputRevert();
            OutputMessage("status", "Configuring Service: Ok");
        }

        /// <summary>
        /// Starts the service with a fresh 20-second retry window; failure here is fatal.
        /// </summary>
        protected void ThreadStartExecutable()
        {
            OutputCommit();
            OutputMessage("status", "Starting Service:");

            try
            {
                Stopwatch TimeoutStopwatch = new Stopwatch();
                TimeoutStopwatch.Start();
                ThreadRunValtaRixExecutable("start", TimeoutStopwatch);
                OutputRevert();
                OutputMessage("status", "Starting Service: Ok");
            }
            catch
            {
                OutputRevert();
                OutputMessage("status", "Starting Service: Error");
                throw;
            }
        }

        /// <summary>
        /// Runs each step in order; the first exception ends the sequence. While the form is
        /// closing, the thread state includes AbortRequested, so no error is written to it.
        /// ResetAbort stops ThreadAbortException from being rethrown at the end of the catch, so
        /// the disconnect code below still runs.
        /// </summary>
        protected void ThreadExecuteEntry()
        {
            try
            {
                OutputMessage("status", "Model: " + NasDevice.ModelName);

                ThreadCheckSsh();
                ThreadConnectSsh();
                ThreadCheckArchitecture();
                ThreadCheckShare();

                ThreadInstallExecutable();
                ThreadInstallConfig();
                ThreadStartExecutable();

                OutputMessage("success", "SUCCESS");
                OutputCommit();
            }
            catch (Exception exception)
            {   
                if (thread.ThreadState == System.Threading.ThreadState.Running)
                {
                    OutputMessage("error", exception.Message);
                    OutputMessage("error", "Unable to install");
                    OutputCommit();
                }

                if (exception is ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
            }

            // Disconnects whichever clients are open and clears all three fields.
            if (sshClient != null && sshClient.IsConnected)
            {
                sshClient.Disconnect();
            }

            if (sftpClient != null && sftpClient.IsConnected)
            {
                sftpClient.Disconnect();
            }
            
            if (scpClient != null && scpClient.IsConnected)
            {
                scpClient.Disconnect();
            }

            sshClient = null;
            sftpClient = null;
            scpClient = null;
        }
    }

}
