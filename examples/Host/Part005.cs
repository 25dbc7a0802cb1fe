// Part 005: LorroRen HTTP server, named-pipe RPC, WebSocket client and Json_Fun, all on loopback.
using System;
using System.Collections.Generic;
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
            // A port it can't listen on (invalid, in use) ends in the server's own Error event, raised from Start_Http_Server.
            Commands["lorro-http"] = args =>
            {
                string port = args.Length > 0 ? args[0] : "18780", body = args.Length > 1 ? args[1] : "hello";
                var server = new RESTful_Framework();
                var events = new System.Collections.Concurrent.BlockingCollection<string>();
                server.Recv_Event += (id, msg) => events.Add(id + ": " + msg);
                server.Start_Http_Server(port);
                if (events.TryTake(out string error)) { Console.WriteLine("event " + error); return 1; }
                using (var web = new WebClient())
                {
                    try { web.DownloadString("http://localhost:" + port + "/"); }
                    catch (WebException ex) { Console.WriteLine("GET -> " + (ex.Response == null ? ex.Message : ((int)((HttpWebResponse)ex.Response).StatusCode).ToString())); }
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
                string answer = RPC_Fun_Class.Send_To_Pipe_Server(pipe, msg, 5000);
                Console.WriteLine("answer: " + answer);
                // A message the client refuses to send (ERR,...) never reaches the server, so no event comes.
                Console.WriteLine(events.TryTake(out string ev, 5000) ? "event " + ev : "no event within 5 s");
                server.Stop_RPC_Server();
                Console.WriteLine("stopped: " + thread.Join(3000));
                return answer.StartsWith("ERR,") ? 1 : 0;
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
            // lorro-json [json]: Json_Fun reads a List<UpdateItemInfo> (the form LanriNorControl reads; enums as numbers) and writes it back.
            // A string it can't read gives Json_Fun's own answer, null.
            Commands["lorro-json"] = args =>
            {
                string json = args.Length > 0 ? args[0] : "[{\"FileSize\":\"2MB\",\"GroupName\":0,\"ItemType\":2,\"Link\":\"fw.bin\",\"Name\":\"Monitor FW\",\"NewVersion\":\"1.1\",\"Product\":11,"
                    + "\"RequireRestart\":true,\"Status\":{\"ProgressValue\":40,\"StatusMsg\":1},\"Version\":\"1.0\",\"isSelected\":true}]";
                var items = (List<UpdateItemInfo>)Json_Fun.From_Json_String(json, typeof(List<UpdateItemInfo>));
                if (items == null) { Console.WriteLine("From_Json_String -> null"); return 1; }
                Console.WriteLine("From_Json_String -> {0} item(s)", items.Count);
                foreach (var it in items)
                    Console.WriteLine("item: {0} {1} {2} {3}->{4} {5} {6}% restart={7}", it.Name, it.ItemType, it.Product, it.Version, it.NewVersion, it.Status?.StatusMsg, it.Status?.ProgressValue, it.RequireRestart);
                Console.WriteLine("Get_Json_String -> " + Json_Fun.Get_Json_String(items, typeof(List<UpdateItemInfo>)));
                return 0;
            };
        }
    }
}
