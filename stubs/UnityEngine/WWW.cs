// Stand-in for UnityEngine's WWW: a real HTTP GET in the background; WWW_HOSTS="host=addr:port,..." redirects hosts (plain headless engine; not Unity's code).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        volatile bool done;
        byte[] data;
        public string url { get; }
        public string error { get; private set; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() =>
            {
                try
                {
                    using (var r = client.GetAsync(Redirect(url)).GetAwaiter().GetResult())
                    {
                        data = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
                done = true;
            });
        }

        /// <summary>
        /// A listed host is fetched over plain http from the mapped address, keeping path and
        /// query. Unity's WWW requests the URL as given.
        /// </summary>
        static string Redirect(string url)
        {
            var map = Environment.GetEnvironmentVariable("WWW_HOSTS");
            if (string.IsNullOrEmpty(map) || !Uri.TryCreate(url, UriKind.Absolute, out var u)) return url;
            foreach (var pair in map.Split(','))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                if (kv.Length == 2 && kv[0].Trim().Equals(u.Host, StringComparison.OrdinalIgnoreCase))
                    return "http://" + kv[1].Trim() + u.PathAndQuery;
            }
            return url;
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }
}
