// Part 005: LorroRen HTTP server, named-pipe RPC, WebSocket client and Json_Fun, all on loopback.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LorroRen;

namespace Host
{
    // Tiny loopback WebSocket echo server (TcpListener; Mono's HttpListener has no AcceptWebSocketAsync):
    // takes one client, echoes each text frame and answers the close frame.
    public sealed class WsEchoServer
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public WsEchoServer() { listener.Start(); new Thread(Run) { IsBackground = true }.Start(); }

        static byte[] Read(Stream s, int n) { var b = new byte[n]; for (int o = 0, r; o < n; o += r) if ((r = s.Read(b, o, n - o)) == 0) throw new EndOfStreamException(); return b; }

        static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            for (int c; (c = s.ReadByte()) != '\n';) { if (c < 0) throw new EndOfStreamException(); if (c != '\r') sb.Append((char)c); }
            return sb.ToString();
        }

        void Run()
        {
            try
            {
                using (var client = listener.AcceptTcpClient())
                using (var s = client.GetStream())
                {
                    string key = null;
                    for (string line; (line = ReadLine(s)).Length > 0;)
                        if (line.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase)) key = line.Substring(18).Trim();
                    string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                    byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                    s.Write(reply, 0, reply.Length);
                    while (true)
                    {
                        byte[] h = Read(s, 2);
                        int op = h[0] & 0x0F, len = h[1] & 0x7F;
                        if (len == 126) { var l2 = Read(s, 2); len = l2[0] << 8 | l2[1]; }
                        byte[] mask = Read(s, 4), data = Read(s, len);
                        for (int i = 0; i < len; i++) data[i] ^= mask[i % 4];
                        var ms = new MemoryStream();
                        ms.WriteByte((byte)(0x80 | op));
                        if (len < 126) ms.WriteByte((byte)len); else { ms.WriteByte(126); ms.WriteByte((byte)(len >> 8)); ms.WriteByte((byte)len); }
                        ms.Write(data, 0, len);
                        s.Write(ms.ToArray(), 0, (int)ms.Length);
                        if (op == 8) return;
                    }
                }
            }
            catch (Exception) { }
            finally { listener.Stop(); }
        }
    }

    static partial class Program
    {
        static partial void Register005()
        {
            // lorro-http [port] [body]: starts RESTful_Framework on localhost:port, sends a GET and a POST, prints what its Recv_Event got.
            Commands["lorro-http"] = args =>
            {
                string port = args.Length > 0 ? args[0] : "18780", body = args.Length > 1 ? args[1] : "hello";
                var server = new RESTful_Framework();
                var events = new System.Collections.Concurrent.BlockingCollection<string>();
                server.Recv_Event += (id, msg) => events.Add(id + ": " + msg);
                server.Start_Http_Server(port);
                using (var web = new WebClient())
                {
                    try { web.DownloadString("http://localhost:" + port + "/"); }
                    catch (WebException ex) { Console.WriteLine("GET -> " + (int)((HttpWebResponse)ex.Response).StatusCode); }
                    Console.WriteLine("event " + events.Take());
                    Console.WriteLine("POST -> " + web.UploadString("http://localhost:" + port + "/", body));
                    Console.WriteLine("event " + events.Take());
                }
                return 0;
            };
            // lorro-rpc [pipe] [message]: runs the RPC pipe server, sends it a message, prints the answer and the server's event.
            Commands["lorro-rpc"] = args =>
            {
                string pipe = args.Length > 0 ? args[0] : "lorro_rpc_demo", msg = args.Length > 1 ? args[1] : "hello pipe";
                var server = new RPC_Fun_Class();
                var events = new System.Collections.Concurrent.BlockingCollection<string>();
                server.Recv_Event += (id, m) => events.Add(id + ": " + m);
                var thread = new Thread(() => server.Satrt_RPC_Server(pipe)) { IsBackground = true };
                thread.Start();
                Console.WriteLine("answer: " + RPC_Fun_Class.Send_To_Pipe_Server(pipe, msg, 5000));
                Console.WriteLine("event " + events.Take());
                server.Stop_RPC_Server();
                Console.WriteLine("stopped: " + thread.Join(3000));
                return 0;
            };
            // lorro-ws [message]: starts a loopback WebSocket echo server; the LorroRen WebSocket client connects, sends, receives, closes.
            Commands["lorro-ws"] = args =>
            {
                var echo = new WsEchoServer();
                var ws = new LorroRen.WebSocket();
                ws.ConnectAsync("ws://127.0.0.1:" + echo.Port + "/").Wait();
                Console.WriteLine("connected: " + ws.Is_ConnectED);
                ws.SendMessageAsync(args.Length > 0 ? args[0] : "hello ws").Wait();
                Console.WriteLine("received: " + ws.ReceiveMessageAsync().Result);
                ws.CloseAsync().Wait();
                Console.WriteLine("connected after close: " + ws.Is_ConnectED);
                return 0;
            };
            // lorro-json: Json_Fun round trip of an UpdateItemInfo.
            Commands["lorro-json"] = args =>
            {
                var item = new UpdateItemInfo
                {
                    isSelected = true, Name = "Monitor FW", ItemType = UpdateType.Firmware, Product = Category_ID_Enum.Monitor, Version = "1.0", NewVersion = "1.1",
                    ItemDescription = new DetailInformation { Version = "1.1", Category = UpdateType.Firmware, ProductType = Category_ID_Enum.Monitor, ReleasedDate = "2024-01-01", FileSize = "2MB", Descriptions = "fix" },
                    FileSize = "2MB", RequireRestart = true, Status = new StatusInfo { StatusMsg = SetupStatus.Downloading, ProgressValue = 40 }, GroupName = UpdateGroup.Norrano, Link = "fw.bin",
                };
                string json = Json_Fun.Get_Json_String(item, typeof(UpdateItemInfo));
                Console.WriteLine(json);
                var back = (UpdateItemInfo)Json_Fun.From_Json_String(json, typeof(UpdateItemInfo));
                Console.WriteLine("back: {0} {1} {2} {3}->{4} {5} {6}% restart={7}", back.Name, back.ItemType, back.Product, back.Version, back.NewVersion, back.Status.StatusMsg, back.Status.ProgressValue, back.RequireRestart);
                return 0;
            };
        }
    }
}
