/*
 * A trace listener that queues each trace message and sends it either to a UTF-8 log file or to a
 * TCP connection. Two registry values pick the output, read at construction and re-read after at
 * least a minute has passed. Output is active only while DebugEnabled, a Unix time in seconds,
 * lies in the future. A non-empty DebugFilename selects the file; otherwise the socket is used.
 * Public entry points lock the instance, and messages are drained in order until one fails to
 * send; with neither output active, queued messages are discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Net.Sockets;
using System.IO;

namespace valtarix
{
	public class DebugLog : TraceListener
	{
		protected string Prefix;
		protected System.Text.UTF8Encoding Utf8;
		protected TcpClient Socket;
		protected StreamWriter LogFile;
		/// <summary>
		/// Restarted only after both registry reads succeed; WriteInternal re-reads state once it
		/// reaches 60 s, and Flush measures its time budget from it.
		/// </summary>
		protected Stopwatch CheckStateStopwatch;
		/// <summary>
		/// Limits reconnect attempts to one per 60 s, so a dead server costs one connect try per
		/// minute rather than one per message.
		/// </summary>
		protected Stopwatch ConnectRetryStopwatch;
		protected Queue<string> MessageQueue;
		public DebugLog(string Prefix)
		{
			this.Prefix = Prefix;
			this.Utf8 = new System.Text.UTF8Encoding();
			this.Socket = null;
			this.LogFile = null;
			this.CheckStateStopwatch = new Stopwatch();
			this.ConnectRetryStopwatch = new Stopwatch();
			this.MessageQueue = new Queue<string>();

			// Once added to Trace.Listeners, every Trace.Write and Trace.WriteLine in the process
			// reaches this object.
			System.Diagnostics.Trace.Listeners.Add(this);
			System.Diagnostics.Trace.AutoFlush = true;

			DebugCheckState();
		}

		protected bool OutputMessageToLogFile(string Str)
		{
			try
			{
				LogFile.Write(Str);
			}
			catch
			{
			}
			return true;
		}

		protected bool OutputMessageToSocket(string Str)
		{
			try
			{
				Socket.GetStream().Write(Utf8.GetBytes(Str), 0, Utf8.GetByteCount(Str));
				return true;
			}
			catch
			{
			}

			/* don't loop retrying to connect - that would block the object from accepting/queueing data from the user app */
			if (ConnectRetryStopwatch.IsRunning && (ConnectRetryStopwatch.ElapsedMilliseconds < 60000))
			{
				return false;
			}

			// Restarted before the attempt, so a failed connect also starts the 60-second wait.
			ConnectRetryStopwatch.Restart();

			try
			{
				Socket.Close();
				// A closed TcpClient cannot reconnect, so a new one is created for each attempt.
				Socket = new TcpClient();
				Socket.Connect("logserver.example", 8002);
				Socket.GetStream().Write(Utf8.GetBytes(Str), 0, Utf8.GetByteCount(Str));
			}
			catch
			{
				return false;
			}
			return true;
		}

		protected void OutputPendingMessages()
		{
			while (MessageQueue.Count > 0)
			{
				// Peek and dequeue only after success, so a message that fails stays at the head
				// and is retried first, keeping order.
				string Str = MessageQueue.Peek();
				if (LogFile != null)
				{
					if (!OutputMessageToLogFile(Str))
					{
						break;
					}
					MessageQueue.Dequeue();
				}
				else if (null != Socket)
				{
					if (!OutputMessageToSocket(Str))
					{
						break;
					}
					MessageQueue.Dequeue();
				}
				else
				{
					// With no active output the message is dropped, so the queue does not hold
					// stale lines until logging is next enabled.
					MessageQueue.Dequeue();
				}
			}
		}

		protected void WriteInternal(string Str)
		{
			if (CheckStateStopwatch.ElapsedMilliseconds >= 60000)
			{
				DebugCheckStateInternal();
			}

			MessageQueue.Enqueue(Str);
			// Caps the backlog at 256; the 257th pending message pushes out the oldest.
			while (MessageQueue.Count > 256)
			{
				MessageQueue.Dequeue();
			}

			OutputPendingMessages();
		}

		public override void Write(string Str)
		{
			lock (this)
			{
				WriteInternal(Str);
			}
		}

		public override void WriteLine(string Str)
		{
			lock (this)
			{
				String CurrentTime = DateTime.Now.ToString("u");
				// Strips the trailing 'Z' that the "u" format always appends, since DateTime.Now
				// is local time, not UTC.
				CurrentTime = CurrentTime.Substring(0, CurrentTime.Length - 1);

				WriteInternal(CurrentTime + " " + Prefix + ": " + Str + "\n");
			}
		}

		protected void DebugUpdateStateSocket(bool Active, string DebugFilename)
		{
			// File and socket output are exclusive: the socket is used only when logging is active
			// and no filename is set.
			bool debugSocketState = (Active && (DebugFilename == ""));
			if (!debugSocketState && (null != Socket))
			{
				Socket.Close();
				Socket = null;
			}
			if (debugSocketState && (null == Socket))
			{
				Socket = new TcpClient();
			}
		}

		protected void DebugUpdateStateLogFile(bool Active, string DebugFilename)
		{
			bool debugFileState = (Active && (DebugFilename != ""));
			if (!debugFileState && (null != LogFile))
			{
				LogFile.Close();
				LogFile = null;
			}

			if (debugFileState && (null == LogFile))
			{
				// Opens in append mode; AutoFlush pushes each write to disk immediately.
				LogFile = new StreamWriter(DebugFilename, true, System.Text.Encoding.UTF8);
				LogFile.AutoFlush = true;
			}
		}

		protected void DebugCheckStateInternal()
		{
			try
			{
				// A missing value yields -1, or 0 if the key is absent; both lie below the current
				// time, so logging stays off.
				long DebugEnabled = Convert.ToInt64(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Bririfen\\ValtaRix", "DebugEnabled", -1));
				string DebugFilename = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Bririfen\\ValtaRix", "DebugFilename", "");
				CheckStateStopwatch.Restart();

				long UnixTimestamp = (long)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
				// For example, DebugEnabled set to the current Unix time plus 3600 keeps logging
				// on for one hour.
				bool ActiveState = (DebugEnabled > UnixTimestamp);

				DebugUpdateStateLogFile(ActiveState, DebugFilename);
				DebugUpdateStateSocket(ActiveState, DebugFilename);
			}
			catch
			{
			}
		}

		public void DebugCheckState()
		{
			lock (this)
			{
				DebugCheckStateInternal();
			}
		}

		/// <summary>
		/// Re-reads the registry state, then keeps draining until the queue is empty or MaxWait ms
		/// have passed since that check.
		/// </summary>
		public void Flush(uint MaxWait)
		{
			lock (this)
			{
				DebugCheckStateInternal();

				while (MessageQueue.Count > 0)
				{
					if (CheckStateStopwatch.ElapsedMilliseconds > MaxWait)
					{
						break;
					}
					OutputPendingMessages();
				}
			}
		}
	}
}
