/*
 * Runs a localhost HTTP listener that hands each accepted request to its own background thread and
 * reports what arrives through Recv_Event. Start_Http_Server registers the prefix for the given
 * port and then loops, accepting contexts while Run_Flag is true. ProcessRequest raises an event
 * for a GET and answers it with 405. For a POST it reads the body within one second, replies "OK"
 * through Send_to_Client and then raises PRC_Recv with the body. Exceptions in all three methods
 * become a Message_ID.Error event carrying the exception message.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace LorroRen
{
    // Http server Message_ID and string both pass by value to the event handler.
    public delegate void Http_Event_Handler(Message_ID Message_ID, string Message_String);

    public class RESTful_Framework
    {
        private HttpListener httpListener = new HttpListener();
        /// <summary>
        /// Checked only after each accepted request, so clearing it ends the loop once the next
        /// request has arrived.
        /// </summary>
        public bool Run_Flag = true;

        public event Http_Event_Handler Recv_Event;

        public async void Start_Http_Server(string Port_number)
        {
            try
            {
                httpListener.Prefixes.Add("http://localhost:" + Port_number + "/");
                httpListener.Start();
                while (Run_Flag)
                {
                    var context = await httpListener.GetContextAsync();
                    // One thread per request keeps a slow body read from holding up the accept
                    // loop.
                    var process_thread = new Thread(ProcessRequest) { IsBackground = true };
                    process_thread.Start(context);
                }
            }
            catch (Exception ex)
            {
                // Copying the event to a local keeps it from becoming null between the check and
                // the call.
                var eventHandler = Recv_Event;
                if (eventHandler != null)
                {
                    eventHandler(Message_ID.Error, ex.Message);
                }
            }
        }

        /// <summary>
        /// Http_Args must be an HttpListenerContext; a failed cast ends up in the Error event like
        /// any other exception.
        /// </summary>
        private async void ProcessRequest(object Http_Args)
        {
            HttpListenerContext Context = null;
            try
            {
                Context = (HttpListenerContext)Http_Args;
                switch(Context.Request.HttpMethod)
                {
                    case "GET":
                        var Recv_Event_GET = Recv_Event;
                        if (Recv_Event_GET != null)
                        {
                            Recv_Event_GET(Message_ID.PRC_Recv, "GET");
                        }
                        // GET is answered with 405 Method Not Allowed and an empty body, after the
                        // event has been raised.
                        Context.Response.StatusCode = 405;
                        Context.Response.Close();
                        return;
                    case "POST":
                        // Null means the body could not be read or was not read within 1000 ms;
                        // then no reply is written and no event is raised, and the finally block
                        // only closes the response.
                        var Recv_POSTString = await ReadPostDataAsync(Context.Request, 1000);
                        if (Recv_POSTString != null)
                        {
                            // The reply is written before the event is raised, so the client gets
                            // "OK" however the handler deals with the body.
                            Send_to_Client(Context, "OK");
                            var Recv_Event_POST = Recv_Event;
                            if (Recv_Event_POST != null)
                            {
                                Recv_Event_POST(Message_ID.PRC_Recv, Recv_POSTString);
                            }
                        }
                        return;
                    // Other methods get no status set here; the finally block closes their
                    // response.
                    default:
                        return;
                }
            }
            catch (Exception ex)
            {
                var eventHandler = Recv_Event;
                if (eventHandler != null)
                {
                    eventHandler(Message_ID.Error, ex.Message);
                }
            }
            finally
            {
                // Runs on every path, including after an exception, so each accepted context gets
                // its response closed.
                if (Context != null)
                {
                    Context.Response.Close();
                }
            }
        }

        /// <summary>
        /// Encodes the text as UTF-8, sets the length and writes it; disposing the output stream
        /// ends the body. Failures are reported as Error events.
        /// </summary>
        private async void Send_to_Client(HttpListenerContext Context, string Send_Message)
        {
            try
            {
                byte[] Send_Buffer = Encoding.UTF8.GetBytes(Send_Message);
                // The content length has to be set before the first write to the output stream.
                Context.Response.ContentLength64 = Send_Buffer.Length;
                using (System.IO.Stream output = Context.Response.OutputStream)
                {
                    output.Write(Send_Buffer, 0, Send_Buffer.Length);
                }
            }
            catch (Exception ex)
            {
                var eventHandler = Recv_Event;
                if (eventHandler != null)
                {
                    eventHandler(Message_ID.Error, ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the whole body decoded with the request's own ContentEncoding, or null on
        /// timeout or any error.
        /// </summary>
        private static async System.Threading.Tasks.Task<String> ReadPostDataAsync(
            HttpListenerRequest request, int timeoutMilliseconds = 1000)
        {
            try
            {
                // The token fires after timeoutMilliseconds, and WithCancellation then stops
                // waiting for the read.
                using (var cts = new CancellationTokenSource(timeoutMilliseconds))
                {
                    try
                    {
                        using (var reader = new System.IO.StreamReader(
                            request.InputStream,
                            request.ContentEncoding))
                        {
                            return await reader.ReadToEndAsync().WithCancellation(cts.Token);
                        }
                    }
                    catch (System.OperationCanceledException)
                    {
                        // A timeout yields null just like any other failure, so callers cannot
                        // tell the two apart.
                        return null;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


    }
}
