/*
 * Reads boolean remote-configuration values by key from a Java singleton, obtained through the
 * class's static getInstance on first use and cached in a private static field.
 */
using UnityEngine;
using UnityEngine.Events;


namespace FensaRex
{
    public class VellenixConfigSdkController : MonoBehaviour
    {
        static AndroidJavaObject _instance;

        private static AndroidJavaObject instance
        {
            get
            {
                if (_instance == null)
                {
                    AndroidJavaClass javaClass = new AndroidJavaClass("com.zeus.config.api.ZeusRemoteConfig");
                    _instance = javaClass.CallStatic<AndroidJavaObject>("getInstance");
                }

                return _instance;
            }
        }

        /// <summary>
        ///  获取boolean类型 参数
        /// </summary>
        public static bool GetBool(string key)
        {
            // Each call asks Java again; no value is cached on the C# side.
            return instance.Call<bool>("getBoolean", key);
        }
    }
}
