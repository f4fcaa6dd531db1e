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
        /// <summary>
        /// Malformed text throws Newtonsoft's JsonReaderException here, where fastjson throws its
        /// own JSONException.
        /// </summary>
        public static JSONObject parseObject(string text) { return string.IsNullOrEmpty(text) ? null : new JSONObject(JObject.Parse(text)); }
    }

    [JavaClass("com.alibaba.fastjson.JSONObject")]
    public sealed class JSONObject
    {
        readonly JObject json;
        public JSONObject(JObject json) { this.json = json; }

        public string getString(string key)
        {
            JToken token = json[key];
            if (token == null || token.Type == JTokenType.Null) return null;
            return token is JValue value ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : token.ToString(Formatting.None);
        }
    }
}
