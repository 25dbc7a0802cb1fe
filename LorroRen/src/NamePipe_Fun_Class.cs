/*
 * Carries string messages over a named pipe between a single-instance server and short-lived
 * clients. StreamString frames each message as a two-byte big-endian length followed by UTF-16
 * bytes. Satrt_RPC_Server blocks its calling thread and accepts one connection at a time;
 * Handle_Client reads one request, answers "OK", closes the pipe and queues the request. A
 * separate dispatcher thread drains that queue into Recv_Event, on the captured
 * SynchronizationContext when one is held. Clearing Run_Flag cancels the shared token, which
 * disposes a waiting pipe to unblock the loop; Send_To_Pipe_Server is the client side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;

namespace LorroRen
{
    /// <summary>
    /// Also used for the events of the HTTP server.
    /// </summary>
    public enum Message_ID
    {
        PRC_Recv = 1,
        Error = 2
    }

    // RPC 
    public delegate void PipeServer_Event_Handler(Message_ID Message_ID, string Message_String);

    public class StreamString
    {
        /// <summary>
        /// 65534 is the largest even length the two-byte prefix can hold (maximum 65535), so every
        /// accepted payload is a whole number of UTF-16 code units.
        /// </summary>
        private const int MaxPayloadBytes = 64 * 1024 - 2;
        private readonly Stream ioStream;
        /// <summary>
        /// Two bytes per UTF-16 code unit, little-endian; GetBytes writes no byte order mark, so
        /// the payload holds only the text.
        /// </summary>
        private readonly UnicodeEncoding streamEncoding;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new UnicodeEncoding();
        }

        /// <summary>
        /// Reads the length prefix high byte first, then loops until every payload byte has
        /// arrived, because a single Read may return fewer bytes than requested. Example: prefix
        /// bytes 0x00 0x04 give len 4, which decodes to two characters such as "OK".
        /// </summary>
        public string ReadString()
        {
            int high = ioStream.ReadByte();
            int low = ioStream.ReadByte();
            // ReadByte returns -1 at end of stream, which here means the peer closed the pipe.
            if (high < 0 || low < 0)
            {
                throw new EndOfStreamException("Pipe closed before the message length was received.");
            }

            int len = (high << 8) | low;
            // An odd length cannot be UTF-16, and a length over the limit could never come from
            // WriteString.
            if (len > MaxPayloadBytes || len % 2 != 0)
            {
                throw new InvalidDataException(string.Format("Invalid message length: {0}.", len));
            }

            // A zero length gives an empty string.
            var inBuffer = new byte[len];
            int offset = 0;
            while (offset < len)
            {
                int read = ioStream.Read(inBuffer, offset, len - offset);
                if (read == 0)
                {
                    throw new EndOfStreamException("Pipe closed before the complete message was received.");
                }

                offset += read;
            }

            return streamEncoding.GetString(inBuffer);
        }

        /// <summary>
        /// Returns the total bytes written, prefix included. Example: "OK" encodes to 4 bytes, the
        /// prefix is 0x00 0x04, and 6 is returned.
        /// </summary>
        public int WriteString(string outString)
        {
            byte[] outBuffer = streamEncoding.GetBytes(outString);
            // Anything over 32767 UTF-16 code units (65534 bytes) is rejected before anything is
            // written.
            if (outBuffer.Length > MaxPayloadBytes)
            {
                throw new InvalidDataException(string.Format("Message is too large: {0} bytes.", outBuffer.Length));
            }

            int len = outBuffer.Length;
            // Prefix and payload share one buffer and go out in one Write, which in Message mode
            // makes them a single pipe message.
            var fullMessage = new byte[len + 2];
            fullMessage[0] = (byte)(len >> 8);
            fullMessage[1] = (byte)(len & 0xFF);
            Buffer.BlockCopy(outBuffer, 0, fullMessage, 2, len);

            ioStream.Write(fullMessage, 0, fullMessage.Length);
            ioStream.Flush();

            return fullMessage.Length;
        }
    }

    public class RPC_Fun_Class 
    {
        /// <summary>
        /// With one instance, only one client is served at a time; a second client waits until the
        /// loop creates the next pipe.
        /// </summary>
        private const int MaxServerInstances = 1;
        /// <summary>
        /// Limit for one request in Handle_Client, covering read, reply and drain.
        /// </summary>
        private const int RequestTimeoutMs = 10000;
        /// <summary>
        /// Default connect wait for the client overload without a timeout.
        /// </summary>
        private const int DefaultConnectTimeoutMs = 60000;
        /// <summary>
        /// Pause before the next accept after a failure, so repeated failures do not spin the loop.
        /// </summary>
        private const int AcceptRetryDelayMs = 500;

        /// <summary>
        /// Volatile because the caller's thread writes it while the server loop thread reads it.
        /// </summary>
        private volatile bool run_Flag = true;

        /// <summary>
        /// Set only while Satrt_RPC_Server runs; the Run_Flag setter cancels it to stop the loop.
        /// </summary>
        private CancellationTokenSource cancellation;

        public event PipeServer_Event_Handler Recv_Event;

        /// <summary>
        /// True when events are marshalled through a captured context. Setting true captures the
        /// current thread's context only if none is held, so setting it from a thread without a
        /// context leaves it false; setting false drops the context and handlers then run on the
        /// dispatcher thread.
        /// </summary>
        public bool Raise_Event_On_UI_Thread
        {
            get
            {
                return syncContext != null;
            }

            set
            {
                if (!value)
                {
                    syncContext = null;
                    return;
                }

                if (syncContext == null)
                {
                    syncContext = SynchronizationContext.Current;
                }
            }
        }

        public bool Run_Flag
        {
            get
            {
                return run_Flag;
            }

            // Setting false cancels the running server's token. Exceptions from Cancel, such as on
            // a source that has just been disposed, are swallowed.
            set
            {
                run_Flag = value;
                if (!value)
                {
                    try
                    {
                        if (cancellation != null)
                        {
                            cancellation.Cancel();
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        public RPC_Fun_Class()
        {
            // Captures the constructing thread's context, so an instance built on a UI thread
            // raises its events there by default.
            syncContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// The queue separates the pipe thread from the handlers, so a slow handler does not delay
        /// accepting the next client.
        /// </summary>
        private readonly System.Collections.Concurrent.BlockingCollection<KeyValuePair<Message_ID, string>> eventQueue =
            new System.Collections.Concurrent.BlockingCollection<KeyValuePair<Message_ID, string>>();
        private readonly object eventThreadLock = new object();
        private Thread eventThread;
        private SynchronizationContext syncContext;

        /// <summary>
        /// Messages are dropped rather than thrown once adding to the queue has been completed.
        /// </summary>
        private void Raise_Event(Message_ID messageId, string message)
        {
            try
            {
                if (!eventQueue.IsAddingCompleted)
                {
                    eventQueue.Add(new KeyValuePair<Message_ID, string>(messageId, message));
                }
            }
            catch (InvalidOperationException)
            { }
        }

        /// <summary>
        /// Blocks on the queue for its lifetime and delivers events one at a time in arrival order;
        /// Send waits until the handler returns on the context. Handler exceptions are swallowed so
        /// one failure does not end the loop.
        /// </summary>
        private void Event_Dispatch_Loop()
        {
            foreach (KeyValuePair<Message_ID, string> item in eventQueue.GetConsumingEnumerable())
            {
                KeyValuePair<Message_ID, string> current = item;
                // Read once per item, so a change to Raise_Event_On_UI_Thread applies from the
                // next message on.
                SynchronizationContext context = syncContext;
                try
                {
                    if (context != null)
                    {
                        context.Send(delegate(object state)
                        {
                            var handler = Recv_Event;
                            if (handler != null)
                            {
                                handler(current.Key, current.Value);
                            }
                        }, null);
                    }
                    else
                    {
                        var handler = Recv_Event;
                        if (handler != null)
                        {
                            handler(current.Key, current.Value);
                        }
                    }
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// The lock and the IsAlive check make repeated starts share a single dispatcher; as a
        /// background thread it does not keep the process alive.
        /// </summary>
        private void Start_Event_Dispatcher()
        {
            lock (eventThreadLock)
            {
                if (eventThread != null && eventThread.IsAlive)
                {
                    return;
                }

                eventThread = new Thread(Event_Dispatch_Loop);
                eventThread.IsBackground = true;
                eventThread.Name = "RPC_Event_Dispatcher";
                eventThread.Start();
            }
        }

        public void Stop_RPC_Server()
        {
            Run_Flag = false;
        }

        /// <summary>
        /// Blocks the caller until the server is stopped, so it belongs on a worker thread. The
        /// dispatcher starts first so events from the first request have a consumer.
        /// </summary>
        public void Satrt_RPC_Server(String Pipe_Server_Name)
        {
            Start_Event_Dispatcher();

            using (CancellationTokenSource tokenSource = new CancellationTokenSource())
            {
                // Published so the Run_Flag setter can cancel this loop from another thread.
                cancellation = tokenSource;
                CancellationToken token = tokenSource.Token;
                try
                {
                    while (run_Flag && !token.IsCancellationRequested)
                    {
                        NamedPipeServerStream pending = null;
                        try
                        {
                            pending = Create_PipeServer(Pipe_Server_Name);
                            NamedPipeServerStream capturedPipe = pending;
                            // WaitForConnection is synchronous and takes no token, so cancelling
                            // disposes the pipe; the wait then throws and the quiet catch below
                            // ends the loop.
                            using (CancellationTokenRegistration registration = token.Register(delegate
                            {
                                try
                                {
                                    capturedPipe.Dispose();
                                }
                                catch (Exception)
                                { }
                            }))
                            {
                                capturedPipe.WaitForConnection();
                            }

                            // The connection may complete just as a stop is requested; pending is
                            // still set, so the finally block disposes the pipe.
                            if (!run_Flag || token.IsCancellationRequested)
                            {
                                break;
                            }

                            // Ownership passes to Handle_Client, which disposes the pipe; clearing
                            // pending keeps the finally block from disposing it as well.
                            pending = null;
                            Handle_Client(capturedPipe, token);
                        }
                        catch (OperationCanceledException)
                        {
                            break;
                        }
                        catch (Exception ex) when (ex is ObjectDisposedException || ex is IOException)
                        {
                            // These exceptions come from a dropped client or from the disposal
                            // that cancellation causes; they are retried quietly unless the server
                            // is stopping.
                            if (!run_Flag || token.IsCancellationRequested)
                            {
                                break;
                            }

                            try
                            {
                                token.WaitHandle.WaitOne(AcceptRetryDelayMs);
                            }
                            catch (Exception)
                            { }
                        }
                        catch (Exception ex)
                        {
                            // Other errors are reported with the pipe name appended in
                            // parentheses, and the loop then retries after the delay.
                            Raise_Event(Message_ID.Error, String.Concat(ex.Message, "(", Pipe_Server_Name, ")"));
                            if (run_Flag && !token.IsCancellationRequested)
                            {
                                try
                                {
                                    token.WaitHandle.WaitOne(AcceptRetryDelayMs);
                                }
                                catch (Exception)
                                { }
                            }
                        }
                        finally
                        {
                            // Disposes a pipe that was created but not handed to Handle_Client.
                            if (pending != null)
                            {
                                pending.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    // Cleared so that a later Run_Flag = false finds no source left to cancel.
                    cancellation = null;
                }
            }
        }

        /// <summary>
        /// Serves exactly one request per connection: read, reply "OK", wait for the client to take
        /// the reply, then close. The outcome is decided only after the pipe is disposed: a client
        /// that closes early raises nothing, other failures raise Error, and success raises
        /// PRC_Recv with the request text.
        /// </summary>
        private void Handle_Client(NamedPipeServerStream serverPipe, CancellationToken shutdownToken)
        {
            string request = null;
            string failure = null;
            bool disconnected = false;

            using (CancellationTokenSource requestToken =
                CancellationTokenSource.CreateLinkedTokenSource(shutdownToken))
            using (CancellationTokenRegistration registration = requestToken.Token.Register(delegate
            {
                try
                {
                    serverPipe.Dispose();
                }
                catch (Exception)
                { }
            }))
            {
                try
                {
                    // After 10 s, or on shutdown through the linked token, the pipe is disposed; a
                    // stalled read or write then throws and is reported as a failure.
                    requestToken.CancelAfter(RequestTimeoutMs);

                    StreamString ss = new StreamString(serverPipe);
                    request = ss.ReadString();
                    // The reply is sent before the request is queued, so the client sees "OK"
                    // regardless of how the handler treats it.
                    ss.WriteString("OK");
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        // Waits until the client has read the reply so that disposing the pipe
                        // does not discard it.
                        serverPipe.WaitForPipeDrain();  // not supported by Mono on Linux
                    }
                }
                catch (EndOfStreamException)
                {
                    // The client closed before a full message arrived; this counts as a disconnect
                    // and raises no event.
                    request = null;
                    failure = null;
                    disconnected = true;
                }
                catch (Exception ex)
                {
                    request = null;
                    failure = ex.Message;
                }
                finally
                {
                    // Stops the timer so the 10-second cancel cannot fire while the using blocks
                    // unwind.
                    requestToken.CancelAfter(Timeout.Infinite);
                }
            }

            try
            {
                // The pipe is disposed in every outcome before any event is queued.
                serverPipe.Dispose();
            }
            catch (Exception)
            { }

            if (disconnected)
            {
                return;
            }
            if (failure != null)
            {
                Raise_Event(Message_ID.Error, failure);
                return;
            }

            Raise_Event(Message_ID.PRC_Recv, request);
        }

        /// <summary>
        /// On Windows the pipe uses Message mode and an ACL that grants read and write access to
        /// the current user, the administrators and the local system; on other platforms it uses
        /// Byte mode with no ACL. The 512-byte in and out buffer sizes are only hints to the
        /// system.
        /// </summary>
        private NamedPipeServerStream Create_PipeServer(String Pipe_Server_name)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // Mono on Linux supports neither pipe ACLs nor Message mode; the length-prefixed StreamString needs only Byte mode.
                return new NamedPipeServerStream(Pipe_Server_name, PipeDirection.InOut, MaxServerInstances,
                    PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 512, 512);
            }

            // Only the server's own account, the administrators and the local system may connect.
            PipeSecurity ps = new PipeSecurity();
            ps.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User,
                PipeAccessRights.ReadWrite, AccessControlType.Allow));
            ps.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                PipeAccessRights.ReadWrite, AccessControlType.Allow));
            ps.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                PipeAccessRights.ReadWrite, AccessControlType.Allow));

            return new NamedPipeServerStream(
                Pipe_Server_name,
                PipeDirection.InOut,
                MaxServerInstances,
                PipeTransmissionMode.Message,
                PipeOptions.Asynchronous,
                512,
                512,
                ps);
        }

        /// <summary>
        /// Uses the 60-second default for the connect wait.
        /// </summary>
        public static String Send_To_Pipe_Server(String Pipe_Server_name, String Pipe_Message)
        {
            return Send_To_Pipe_Server(Pipe_Server_name, Pipe_Message, DefaultConnectTimeoutMs);
        }

        /// <summary>
        /// Timeout is applied twice, first as the connect wait and then as a separate limit on the
        /// write and read, so a call can take about twice that value. Every failure comes back as
        /// "ERR," followed by the exception message instead of an exception.
        /// </summary>
        public static String Send_To_Pipe_Server(String Pipe_Server_name, String Pipe_Message, int Timeout)
        {
            try
            {
                // Impersonation level Impersonation allows the server to act under the client's
                // identity.
                using (NamedPipeClientStream namedPipeClientStream = new NamedPipeClientStream(
                    ".",
                    Pipe_Server_name,
                    PipeDirection.InOut,
                    PipeOptions.None,
                    TokenImpersonationLevel.Impersonation))
                {
                    // Throws TimeoutException if no server instance accepts in time, which the
                    // catch turns into an "ERR," string.
                    namedPipeClientStream.Connect(Timeout);

                    using (CancellationTokenSource requestToken = new CancellationTokenSource())
                    using (CancellationTokenRegistration registration = requestToken.Token.Register(delegate
                    {
                        try
                        {
                            // Disposing on timeout makes the blocking write or read throw, which
                            // lands in the catch below.
                            namedPipeClientStream.Dispose();
                        }
                        catch (Exception)
                        { }
                    }))
                    {
                        requestToken.CancelAfter(Timeout);
                        StreamString ss = new StreamString(namedPipeClientStream);
                        ss.WriteString(Pipe_Message);
                        String Recv_BG_Data = ss.ReadString();
                        // The full name is needed because the Timeout parameter hides the Timeout
                        // class.
                        requestToken.CancelAfter(System.Threading.Timeout.Infinite);
                        return Recv_BG_Data;
                    }
                }
            }
            catch (Exception ex)
            {
                return "ERR," + ex.Message;
            }
        }
    }
}
