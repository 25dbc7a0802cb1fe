/*
 * Wraps one ClientWebSocket for text messaging with a fixed encoding, UTF-8 unless another is
 * passed. ConnectAsync replaces the socket when its state cannot lead to a new connection.
 * SendMessageAsync sends each string as one complete text message, and ReceiveMessageAsync gathers
 * fragments until the end of a message. Receiving returns an empty string on close and on any
 * error, so an empty message, a close and a failure look the same to callers.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Tasks;

namespace LorroRen
{
    public class WebSocket
    {
        private ClientWebSocket _clientWebSocket;
        private Encoding _encoding;

        /// <summary>
        /// True for Connecting, Open and CloseSent; false for None, Closed, Aborted and
        /// CloseReceived.
        /// </summary>
        public bool Is_ConnectED
        {
            get
            {
                WebSocketState state = _clientWebSocket.State;
                if (state == WebSocketState.None ||
                    state == WebSocketState.Closed ||
                    state == WebSocketState.Aborted ||
                    state == WebSocketState.CloseReceived
                    )
                {
                    return false;
                }
                else
                    return true;
            }
        }

        public WebSocket(Encoding encoding = null)
        {
            _clientWebSocket = new ClientWebSocket();
            _encoding = encoding?? Encoding.UTF8;
        }

        public async Task ConnectAsync(string uri)
        {
            WebSocketState state = _clientWebSocket.State;
            if (state == WebSocketState.None ||
                state == WebSocketState.Closed ||
                state == WebSocketState.Aborted ||
                state == WebSocketState.CloseReceived
                )
            {
                // A ClientWebSocket can connect only once, so a closed or aborted instance is
                // replaced; an unused instance in state None is replaced as well.
                _clientWebSocket.Dispose();
                _clientWebSocket = new ClientWebSocket();
                await _clientWebSocket.ConnectAsync(new System.Uri(uri), new System.Threading.CancellationToken());
            }
            else
                await _clientWebSocket.ConnectAsync(new System.Uri(uri), new System.Threading.CancellationToken());
        }

        public async Task SendMessageAsync(string message)
        {
            // The bytes come from the chosen encoding, sent with the end-of-message flag set.
            var bytesToSend = new ArraySegment<byte>(_encoding.GetBytes(message));
            await _clientWebSocket.SendAsync(bytesToSend, WebSocketMessageType.Text, true, new System.Threading.CancellationToken());
        }

        public async Task<string> ReceiveMessageAsync()
        {
            string recv_str = "";
            try
            {
                // Fragments are read in 1024-byte chunks and joined before decoding. Example: a
                // 3000-byte message arrives as 1024, 1024 and 952 bytes; decoding only after
                // joining keeps a multi-byte character split across chunks intact.
                var buffer = new byte[1024];
                using (var ms = new MemoryStream())
                {
                    WebSocketReceiveResult result;
                    do
                    {
                        var bytesReceived = new ArraySegment<byte>(buffer);
                        result = await _clientWebSocket.ReceiveAsync(bytesReceived, new System.Threading.CancellationToken());
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            // Answers the peer's close by closing the sending side, then returns
                            // an empty string.
                            await _clientWebSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Closing", new System.Threading.CancellationToken());
                            return "";
                        }
                        ms.Write(buffer, 0, result.Count);
                    } while (!result.EndOfMessage);
                    recv_str = _encoding.GetString(ms.ToArray());
                }
            }
            catch(System.Exception)
            {
                recv_str = "";
            }
            return recv_str;
        }

        public async Task CloseAsync()
        {
            // Performs the full close handshake with a normal-closure status.
            await _clientWebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", new System.Threading.CancellationToken());
        }
    }
}
