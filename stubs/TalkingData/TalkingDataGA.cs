// Stand-in for TalkingData's game analytics API (TalkingDataGA): one log line per event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TalkingDataGA
{
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Debug.Log("[TalkingData] " + actionId + (parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"));
    }
}
