// Stand-in for the Android platform classes the game reaches: UnityPlayer.currentActivity, Activity, fragments, Settings$System, the vibrator plug-in.
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    [JavaClass("android.app.Activity")]
    public sealed class Activity
    {
        readonly ContentResolver resolver = new ContentResolver();
        readonly FragmentManager fragments = new FragmentManager();
        public void runOnUiThread(AndroidJavaRunnable action) { Java.RunOnUiThread(() => action()); }
        public ContentResolver getContentResolver() { return resolver; }
        public FragmentManager getFragmentManager() { return fragments; }
    }

    [JavaClass("android.content.ContentResolver")]
    public sealed class ContentResolver { }

    [JavaClass("android.app.FragmentManager")]
    public sealed class FragmentManager
    {
        public readonly Dictionary<string, object> Added = new Dictionary<string, object>();
        public FragmentTransaction beginTransaction() { return new FragmentTransaction(this); }
    }

    [JavaClass("android.app.FragmentTransaction")]
    public sealed class FragmentTransaction
    {
        readonly FragmentManager manager;
        readonly List<KeyValuePair<string, object>> adds = new List<KeyValuePair<string, object>>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
        public FragmentTransaction add(object fragment, string tag) { adds.Add(new KeyValuePair<string, object>(tag, fragment)); return this; }

        // Not on the back stack: Android answers a negative id.
        public int commit()
        {
            // Android schedules a commit to run later on the main thread, but here the adds apply
            // before commit returns, and a repeated tag replaces the earlier fragment.
            lock (manager.Added)
                foreach (var a in adds) { manager.Added[a.Key] = a.Value; Java.Log("fragment added: " + a.Key); }
            return -1;
        }
    }

    [JavaClass("com.lanroto.fensarexlib.SdkLifeCycle")]
    public sealed class SdkLifeCycle { }

    [JavaClass("android.provider.Settings$System")]
    public static class SettingsSystem
    {
        // The phone's screen brightness, 0..255: an input the host sets.
        public static volatile int ScreenBrightness = 128;

        public static int getInt(ContentResolver resolver, string name)
        {
            if (name == "screen_brightness") return ScreenBrightness;
            // Android throws Settings.SettingNotFoundException for an unknown name. This stub
            // throws KeyNotFoundException instead, ignores the resolver and knows only
            // screen_brightness.
            throw new KeyNotFoundException("Settings$SettingNotFoundException: " + name);
        }
    }

    [JavaClass("com.rentador.shaketest.VibratorClass")]
    public sealed class VibratorClass
    {
        static readonly VibratorClass instance = new VibratorClass();
        public static VibratorClass GetInstance() { return instance; }
        public void DoVibrator(long milliseconds, int amplitude) { Java.Log("vibrate " + milliseconds + " ms, amplitude " + amplitude); }
    }
}
