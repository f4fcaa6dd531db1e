// Stand-in for the game maker's MyServerClient library: key server requests over TCP (plain; not the maker's code).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MyServerClient
{
    public enum RequestType { KeyCondition = 1 }
    public enum KeyCondition { Exchange = 1 }
    public enum ResponseType { ExchangeSuccess = 1 }

    public class MySocketRequest { public int REQUEST_ID; public string REQUEST_CONTENT; }
    public class MySocketResponse { public int RESPONSE_ID; public string RESPONSE_CONTENT; }

    // One JSON line out, one JSON line back; {"error": "..."} is the server's failure answer.
    // The server comes from KEY_SERVER=host:port, default 127.0.0.1:38390.
    public static class ClientController
    {
        public const int DefaultPort = 38390;
        const int TimeoutMs = 5000;

        public static void SendRequest(MySocketRequest request, Action onFail, Action<MySocketResponse> onResponse, Action onNetworkError)
        {
            SynchronizationContext ctx = SynchronizationContext.Current ?? UnityEngine.EngineHost.Context;
            string line = JsonConvert.SerializeObject(request);
            Task.Run(() =>
            {
                Action done;
                try
                {
                    JObject answer = JObject.Parse(Exchange(line));
                    if (answer["error"] != null) done = onFail;
                    else { MySocketResponse r = answer.ToObject<MySocketResponse>(); done = () => onResponse?.Invoke(r); }
                }
                catch (Exception) { done = onNetworkError; }
                if (done == null) return;
                if (ctx != null) ctx.Post(_ => done(), null); else done();
            });
        }

        static string Exchange(string line)
        {
            string host = "127.0.0.1", s = Environment.GetEnvironmentVariable("KEY_SERVER");
            int port = DefaultPort;
            if (!string.IsNullOrEmpty(s))
            {
                int i = s.LastIndexOf(':');
                host = i < 0 ? s : s.Substring(0, i);
                if (i >= 0) port = int.Parse(s.Substring(i + 1));
            }
            using (TcpClient client = new TcpClient { ReceiveTimeout = TimeoutMs, SendTimeout = TimeoutMs })
            {
                if (!client.ConnectAsync(host, port).Wait(TimeoutMs)) throw new TimeoutException();
                NetworkStream stream = client.GetStream();
                StreamWriter w = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" };
                w.WriteLine(line);
                w.Flush();
                return new StreamReader(stream, Encoding.UTF8).ReadLine() ?? throw new IOException("no answer");
            }
        }
    }
}
