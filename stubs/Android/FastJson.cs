// Stand-in for Alibaba fastjson (com.alibaba.fastjson.JSON / JSONObject), on Newtonsoft.Json.
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Android
{
    [JavaClass("com.alibaba.fastjson.JSON")]
    public static class JSON
    {
        public static JSONObject parseObject(string text) { return string.IsNullOrEmpty(text) ? null : new JSONObject(JObject.Parse(text)); }
    }

    [JavaClass("com.alibaba.fastjson.JSONObject")]
    public sealed class JSONObject
    {
        readonly JObject o;
        public JSONObject(JObject o) { this.o = o; }

        public string getString(string key)
        {
            JToken t = o[key];
            if (t == null || t.Type == JTokenType.Null) return null;
            return t is JValue v ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : t.ToString(Formatting.None);
        }
    }
}
