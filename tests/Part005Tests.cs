using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LorroRen;
using Xunit;

namespace Tests
{
    public class Part005Tests
    {
        static string FreePort() { var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); int p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p.ToString(); }

        static BlockingCollection<string> Events(Action<PipeServer_Event_Handler> subscribe)
        {
            var events = new BlockingCollection<string>();
            subscribe((id, m) => events.Add(id + ":" + m));
            return events;
        }

        static string Next(BlockingCollection<string> events) { Assert.True(events.TryTake(out string e, 5000)); return e; }

        static BlockingCollection<string> StartHttp(out string url)
        {
            var server = new RESTful_Framework();
            var events = new BlockingCollection<string>();
            server.Recv_Event += (id, m) => events.Add(id + ":" + m);
            string port = FreePort();
            var xunitContext = SynchronizationContext.Current; // xunit waits for async void methods started under its context; the listener loop never ends
            SynchronizationContext.SetSynchronizationContext(null);
            server.Start_Http_Server(port);
            SynchronizationContext.SetSynchronizationContext(xunitContext);
            url = "http://localhost:" + port + "/";
            return events;
        }

        [Fact]
        public void Http_PostReachesHandlerAndIsAnswered()
        {
            var events = StartHttp(out string url);
            using (var web = new WebClient()) Assert.Equal("OK", web.UploadString(url, "{\"a\":1}"));
            Assert.Equal("PRC_Recv:{\"a\":1}", Next(events));
        }

        [Fact]
        public void Http_GetIsReportedAndRefusedWith405()
        {
            var events = StartHttp(out string url);
            var ex = Assert.Throws<WebException>(() => new WebClient().DownloadString(url));
            Assert.Equal(HttpStatusCode.MethodNotAllowed, ((HttpWebResponse)ex.Response).StatusCode);
            Assert.Equal("PRC_Recv:GET", Next(events));
        }

        [Fact]
        public void Rpc_MessageIsReceivedAndAnswered_TooLargeIsRefused()
        {
            var server = new RPC_Fun_Class();
            var events = Events(h => server.Recv_Event += h);
            string pipe = "t005_" + Guid.NewGuid().ToString("N");
            var thread = new Thread(() => server.Satrt_RPC_Server(pipe)) { IsBackground = true };
            thread.Start();
            Assert.Equal("OK", RPC_Fun_Class.Send_To_Pipe_Server(pipe, "héllo", 5000));
            Assert.Equal("PRC_Recv:héllo", Next(events));
            Assert.StartsWith("ERR,Message is too large", RPC_Fun_Class.Send_To_Pipe_Server(pipe, new string('x', 40000), 5000));
            server.Stop_RPC_Server();
            Assert.True(thread.Join(5000));
        }

        [Fact]
        public void Rpc_SendWithoutServer_ReturnsErr()
        {
            Assert.StartsWith("ERR,", RPC_Fun_Class.Send_To_Pipe_Server("t005_none_" + Guid.NewGuid().ToString("N"), "x", 300));
        }

        [Fact]
        public void WebSocket_ConnectSendReceiveClose()
        {
            var echo = new Host.WsEchoServer();
            var ws = new LorroRen.WebSocket();
            Assert.False(ws.Is_ConnectED);
            ws.ConnectAsync("ws://127.0.0.1:" + echo.Port + "/").Wait();
            Assert.True(ws.Is_ConnectED);
            ws.SendMessageAsync("ping ä").Wait();
            Assert.Equal("ping ä", ws.ReceiveMessageAsync().Result);
            ws.CloseAsync().Wait();
            Assert.False(ws.Is_ConnectED);
            Assert.Equal("", ws.ReceiveMessageAsync().Result);
        }

        [Fact]
        public void WebSocket_MessageLongerThanOneBufferIsReceivedWhole()
        {
            var echo = new Host.WsEchoServer();
            var ws = new LorroRen.WebSocket();
            ws.ConnectAsync("ws://127.0.0.1:" + echo.Port + "/").Wait();
            string msg = "x" + new string('ä', 1500);
            ws.SendMessageAsync(msg).Wait();
            Assert.Equal(msg, ws.ReceiveMessageAsync().Result);
        }

        [Fact]
        public void Json_UpdateItemInfoRoundTrip()
        {
            var item = new UpdateItemInfo { isSelected = true, Name = "FW", ItemType = UpdateType.Bios, Product = Category_ID_Enum.Monitor_2, GroupName = UpdateGroup.Aero, Status = new StatusInfo { StatusMsg = SetupStatus.Installing, ProgressValue = 70 } };
            var back = (UpdateItemInfo)Json_Fun.From_Json_String(Json_Fun.Get_Json_String(item, typeof(UpdateItemInfo)), typeof(UpdateItemInfo));
            Assert.Equal(new object[] { true, "FW", UpdateType.Bios, Category_ID_Enum.Monitor_2, UpdateGroup.Aero, SetupStatus.Installing, 70, null },
                new object[] { back.isSelected, back.Name, back.ItemType, back.Product, back.GroupName, back.Status.StatusMsg, back.Status.ProgressValue, back.ItemDescription });
        }

        [Fact]
        public void Json_BadStringGivesNull()
        {
            Assert.Null(Json_Fun.From_Json_String("{\"Name\":", typeof(UpdateItemInfo)));
        }
    }
}
