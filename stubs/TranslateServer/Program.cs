// Stand-in for the translation web service TranslateUtility calls (token page and translate_a/single; plain word table; not the service's code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

// Usage: dotnet TranslateServer.dll [--port N] [--words FILE]; point WWW at it with WWW_HOSTS="translate.google.cn=127.0.0.1:N".
int port = 38391;
string file = Path.Combine(AppContext.BaseDirectory, "words.json");
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    else if (args[i] == "--words") file = args[i + 1];
}
var words = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file));
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
// The token key the page hands out: hours since the epoch, a dot, and a fixed number.
string tkk = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 3600) + ".3778881810";
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"translate server on 127.0.0.1:{port}, {words.Count} languages from {file}");

while (true)
{
    HttpListenerContext ctx = listener.GetContext();
    int code = 200;
    string type = "text/html", body;
    var q = ctx.Request.QueryString;
    if (ctx.Request.Url.AbsolutePath == "/") body = "<html><script>window.TKK=null;var c={tkk:'" + tkk + "',lang:'zh-CN'};</script></html>";
    else if (ctx.Request.Url.AbsolutePath != "/translate_a/single") { code = 404; body = "not found"; }
    else if (string.IsNullOrEmpty(q["tk"]) || q["q"] == null || q["tl"] == null) { code = 400; body = "missing tk, q or tl"; }
    else
    {
        string text = q["q"], sl = q["sl"] ?? "auto";
        // The service's answer: [[[translation, source, null, null, 1]], null, source language].
        body = "[[[" + JsonSerializer.Serialize(Translate(text, q["tl"]), json) + "," + JsonSerializer.Serialize(text, json) + ",null,null,1]],null," + JsonSerializer.Serialize(sl, json) + "]";
        type = "application/json";
    }
    Console.WriteLine($"{ctx.Request.Url.PathAndQuery} -> {code}");
    byte[] bytes = Encoding.UTF8.GetBytes(body);
    ctx.Response.StatusCode = code;
    ctx.Response.ContentType = type + "; charset=UTF-8";
    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
    ctx.Response.Close();
}

// Longest table entry first at each place; what the table lacks stays as it is.
string Translate(string text, string lang)
{
    if (!words.TryGetValue(lang, out var table)) return text;
    var parts = new List<string>();
    string rest = "";
    for (int i = 0; i < text.Length;)
    {
        var hit = table.Keys.Where(k => string.CompareOrdinal(text, i, k, 0, k.Length) == 0).OrderByDescending(k => k.Length).FirstOrDefault();
        if (hit == null) { rest += text[i++]; continue; }
        if (rest.Trim().Length > 0) parts.Add(rest.Trim());
        rest = "";
        parts.Add(table[hit]);
        i += hit.Length;
    }
    if (rest.Trim().Length > 0) parts.Add(rest.Trim());
    return string.Join(" ", parts);
}
