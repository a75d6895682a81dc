/*
 * A trace listener that registers itself with Trace, queues each written message and delivers it
 * to an append-mode UTF-8 log file or a TCP connection, or discards it when neither is enabled.
 * Which output is open is decided by a registry check. That check runs at construction, on Flush,
 * and from WriteInternal once CheckStateStopwatch shows 60 seconds since the last completed check.
 * Public entry points lock on the instance, so the queue, outputs and stopwatches change only
 * under that lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Net.Sockets;
using System.IO;
using Microsoft.Win32;

namespace valtarix
{
	public class DebugLog : TraceListener
	{
		protected String Prefix;
		protected UTF8Encoding Utf8;
		protected TcpClient Socket;
		protected StreamWriter LogFile;
		protected Stopwatch CheckStateStopwatch;
		protected Stopwatch ConnectRetryStopwatch;
		/// <summary>
		/// Pending messages, capped at 256 by WriteInternal. A message leaves the front only once
		/// an output accepts it or no output exists.
		/// </summary>
		protected Queue<String> MessageQueue;

		public DebugLog(String Prefix)
		{
			this.Prefix = Prefix;
			this.Utf8 = new UTF8Encoding();
			this.Socket = null;
			this.LogFile = null;
			this.CheckStateStopwatch = new Stopwatch();
			this.ConnectRetryStopwatch = new Stopwatch();
			this.MessageQueue = new Queue<String>();
			// Adding itself to Trace.Listeners routes Trace output here, and AutoFlush makes Trace
			// flush after each write.
			Trace.Listeners.Add(this);
			Trace.AutoFlush = true;
			DebugCheckState();
		}

		/// <summary>
		/// Returns true even when the write throws, so a file error drops the message rather than
		/// stalling the queue.
		/// </summary>
		protected bool OutputMessageToLogFile(String Str)
		{
			try
			{
				LogFile.Write(Str);
			}
			catch
			{
				/* Drop message on failure */
			}

			return true;
		}

		/// <summary>
		/// Writes the message's UTF-8 bytes on the current connection. On failure it reconnects and
		/// resends at most once per 60 seconds, and returns false so the caller keeps the message
		/// queued. A TcpClient from DebugUpdateStateSocket starts unconnected, so the first send
		/// fails and triggers the first connect.
		/// </summary>
		protected bool OutputMessageToSocket(String Str)
		{
			/* Try to send message */
			try
			{
				Socket.GetStream().Write(Utf8.GetBytes(Str), 0, Utf8.GetByteCount(Str));
				return true;
			}
			catch
			{
				/* Fall through and send failed */
			}

			/* Limit reconnect attempts to one per minute */
			if (ConnectRetryStopwatch.IsRunning && ConnectRetryStopwatch.ElapsedMilliseconds < 60000)
			{
				return false;
			}

			// Restarting before the connect attempt means a failed connect also blocks the next
			// try for a minute.
			ConnectRetryStopwatch.Restart();

			/* Reconnect to remote */
			try
			{
				Socket.Close();
				Socket = new TcpClient();
				Socket.Connect("debug.bririfen.com", 8002);
				Socket.GetStream().Write(Utf8.GetBytes(Str), 0, Utf8.GetByteCount(Str));
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Peeking before dequeuing keeps a message the socket refused at the front, in order, for
		/// the next call.
		/// </summary>
		protected void OutputPendingMessages()
		{
			while (MessageQueue.Count > 0)
			{
				/* Send a log message from the queue */
				String Str = MessageQueue.Peek();
				if (LogFile != null)
				{
					if (OutputMessageToLogFile(Str) == false)
					{
						return;
					}

					MessageQueue.Dequeue();
				}
				else if (Socket != null)
				{
					if (OutputMessageToSocket(Str) == false)
					{
						return;
					}

					MessageQueue.Dequeue();
				}
				else
				{
					MessageQueue.Dequeue();
				}
			}
		}

		protected void WriteInternal(String Str)
		{
			/* Check state every minute */
			if (CheckStateStopwatch.ElapsedMilliseconds >= 60000)
			{
				DebugCheckStateInternal();
			}

			/* Queue message */
			MessageQueue.Enqueue(Str);
			// Drops the oldest entries. For example, a 257th message queued while the socket is
			// down evicts the first.
			while (MessageQueue.Count > 256)
			{
				MessageQueue.Dequeue();
			}
			OutputPendingMessages();
		}

		public override void Write(String Str)
		{
			lock (this)
			{
				WriteInternal(Str);
			}
		}

		public override void WriteLine(String Str)
		{
			lock (this)
			{
				/* Add timestamp */
				String timestamp = DateTime.Now.ToString("u");
				// The "u" pattern ends in a literal Z, which is cut because the time is local.
				timestamp = timestamp.Substring(0, timestamp.Length - 1);

				/* Write */
				WriteInternal(timestamp + " " + Prefix + ": " + Str + "\n");
			}
		}

		/// <summary>
		/// File and socket need opposite filename states, so one check never enables both.
		/// </summary>
		protected void DebugUpdateStateSocket(bool Active, String DebugFilename)
		{
			/* Disable if socket shouldn't be active */
			bool EnableSocket = Active && DebugFilename == "";

			/* Close existing */
			if (!EnableSocket && Socket != null)
			{
				Socket.Close();
				Socket = null;
			}

			/* Enable if not already available */
			if (EnableSocket && Socket == null)
			{
				Socket = new TcpClient();
			}
		}

		protected void DebugUpdateStateLogFile(bool Active, String DebugFilename)
		{
			/* Should log file be enabled? */
			bool EnableLogFile = Active && DebugFilename != "";

			/* Close existing */
			if (!EnableLogFile && LogFile != null)
			{
				LogFile.Close();
				LogFile = null;
			}

			/* Enable if not already available */
			if (EnableLogFile && LogFile == null)
			{
				LogFile = new StreamWriter(DebugFilename, true, Encoding.UTF8);
				LogFile.AutoFlush = true;
			}
		}

		/// <summary>
		/// Any exception, from the registry or from opening the file, silently ends the rest of the
		/// check.
		/// </summary>
		protected void DebugCheckStateInternal()
		{
			try
			{
				/* Read configuration */
				Int64 DebugEnabledTimestamp = Convert.ToInt64(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Bririfen\ValtaRix", "DebugEnabled", -1));
				String DebugFilename = (String)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Bririfen\ValtaRix", "DebugFilename", "");

				/* Check again in approximately 60 seconds */
				CheckStateStopwatch.Restart();

				/* Check if debug services have been enabled */
				long Now = (Int64)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				// DebugEnabled holds a Unix time in seconds, and output stays active until then.
				// The -1 default keeps it off when the value is absent.
				bool Active = (DebugEnabledTimestamp > Now);

				/* Update log file and socket state */
				DebugUpdateStateLogFile(Active, DebugFilename);
				DebugUpdateStateSocket(Active, DebugFilename);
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
		/// Drains until the queue is empty or CheckStateStopwatch passes MaxWait milliseconds,
		/// normally counted from the check at the start.
		/// </summary>
		public void Flush(UInt32 MaxWait)
		{
			lock (this)
			{
				DebugCheckStateInternal();
				while (MessageQueue.Count > 0)
				{
					if (CheckStateStopwatch.ElapsedMilliseconds > MaxWait)
					{
						return;
					}

					OutputPendingMessages();
				}
			}
		}
	}
}
