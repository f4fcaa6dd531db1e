// Stand-in for the game maker's key server: redeems codes read from a JSON file (plain; not the maker's code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// Usage: dotnet run --project stubs/KeyServer -- [--port N] [--codes FILE]
int port = 38390;
string file = Path.Combine(AppContext.BaseDirectory, "codes.json");
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    else if (args[i] == "--codes") file = args[i + 1];
}
Dictionary<string, string> codes = new Dictionary<string, string>();
foreach (KeyValuePair<string, string> kv in JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)))
    codes[kv.Key.ToUpperInvariant()] = kv.Value;
HashSet<string> used = new HashSet<string>();
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"key server on 127.0.0.1:{port}, {codes.Count} codes from {file}");

while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

void Serve(TcpClient client)
{
    using (client)
    {
        try
        {
            NetworkStream stream = client.GetStream();
            StreamReader r = new StreamReader(stream, Encoding.UTF8);
            StreamWriter w = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
            string line;
            while ((line = r.ReadLine()) != null)
            {
                string answer = Answer(line);
                lock (used) Console.WriteLine($"{line} -> {answer}");
                w.WriteLine(answer);
            }
        }
        catch (IOException) { }
    }
}

string Answer(string line)
{
    try
    {
        JObject req = JObject.Parse(line);
        if ((int?)req["REQUEST_ID"] != 1) return Fail("unknown request");
        JObject body = JObject.Parse((string)req["REQUEST_CONTENT"] ?? "{}");
        if ((int?)body["REQUEST_ID"] != 1) return Fail("unknown key request");
        string code = ((string)body["REQUEST_CODE"] ?? "").ToUpperInvariant();
        lock (used)
        {
            if (!codes.TryGetValue(code, out string pack)) return Fail("no such code");
            return JsonConvert.SerializeObject(new { RESPONSE_ID = 1, RESPONSE_CONTENT = used.Add(code) ? pack : "USED" });
        }
    }
    catch (Exception) { return Fail("bad request"); }
}

static string Fail(string why) => JsonConvert.SerializeObject(new { error = why });
