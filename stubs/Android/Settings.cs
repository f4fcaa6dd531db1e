// Stand-in for the platform's switches and remote config: read from settings.json (embedded), merged with the file named by ANDROID_SETTINGS.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Android
{
    public static class Settings
    {
        static readonly object gate = new object();
        static JObject data;

        static JObject Data
        {
            get
            {
                if (data != null) return data;
                using (Stream s = typeof(Settings).Assembly.GetManifestResourceStream("Android.settings.json"))
                {
                    if (s == null) throw new InvalidOperationException("Stubs lacks the embedded resource Android.settings.json");
                    data = JObject.Parse(new StreamReader(s).ReadToEnd());
                }
                string path = Environment.GetEnvironmentVariable("ANDROID_SETTINGS");
                if (!string.IsNullOrEmpty(path)) data.Merge(JObject.Parse(File.ReadAllText(path)));
                return data;
            }
        }

        public static void Set(string key, object value) { lock (gate) Data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value); }
        public static void Reset() { lock (gate) data = null; }
        public static bool Bool(string key) { lock (gate) return Data.Value<bool?>(key) ?? false; }
        public static string Text(string key) { lock (gate) return Data.Value<string>(key); }
    }
}
