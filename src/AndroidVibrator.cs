/*
 * Forwards vibration requests to a Java-side object fetched once in the static constructor. If
 * that fetch yields null, every later call is skipped, and exceptions from the Java call are
 * logged instead of rethrown.
 */
using System;
using UnityEngine;

public static class AndroidVibrator
{
    static AndroidJavaObject activity;

    static AndroidVibrator()
    {
        AndroidJavaClass vibratorClass = new AndroidJavaClass( "com.rentador.shaketest.VibratorClass" );
        activity = vibratorClass.CallStatic<AndroidJavaObject>( "GetInstance" );


        if (activity == null)
        {
            Debug.Log( "activity == null" );
        }

    }

    public static void DoVibrator(Int64 lMilliseconds, int nAmplitude = -1)
    {
        if (activity == null)
            return;
        try
        {
            // The amplitude, -1 by default, is passed to the Java method unchanged.
            activity.Call( "DoVibrator", lMilliseconds, nAmplitude );
        }
        catch (Exception e)
        {
            Debug.Log( "Vibrator Exception:" + e );
        }
    }

}
