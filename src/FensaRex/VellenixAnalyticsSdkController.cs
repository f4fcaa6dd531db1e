/*
 * Forwards level progress, currency, purchase, item and custom-event reports to static methods of
 * a Java analytics class, one wrapper per method with arguments passed through in order. The class
 * handle is looked up once and cached, and no wrapper returns anything to the caller.
 */
using UnityEngine;

namespace FensaRex
{
    public class VellenixAnalyticsSdkController : MonoBehaviour
    {
        public static int currentLevel = 0;
        static AndroidJavaObject _instance;
        internal static AndroidJavaObject instance
        {
            get
            {
                if (_instance == null)
                {
                    // AndroidJavaClass derives from AndroidJavaObject, so the class itself is
                    // stored and every wrapper uses CallStatic rather than an instance Call.
                    _instance = new AndroidJavaClass("com.zeus.sdk.AresAnalyticsAgent");
                }
                return _instance;
            }
        }
        public static void StartLevel(string level)
        {
            instance.CallStatic("startLevel", level);
        }
        public static void FailLevel(string level)
        {
            instance.CallStatic("failLevel", level);
        }
        public static void FinishLevel(string level)
        {
            instance.CallStatic("finishLevel", level);
        }
        public static void Bonus(double coin, int trigger)
        {
            // The Java method is matched by name and by a signature built from the C# argument
            // types, so coin must stay double and trigger int.
            instance.CallStatic("bonus", coin, trigger);
        }
        public static void Pay(double money, string productId, int number, double coin)
        {
            instance.CallStatic("pay", money, productId, number, coin);
        }

        public static void Buy(string productId, int number, double price)
        {
            instance.CallStatic("buy", productId, number, price);
        }

        public static void Use(string productId, int number, double price)
        {
            instance.CallStatic("use", productId, number, price);
        }

        public static void OnPlayerLevel(int level)
        {
            instance.CallStatic("onPlayerLevel", level);

        }

        public static void OnEvent(string eventId)
        {
            instance.CallStatic("onEvent", eventId);
        }
    }
}
