/*
 * Copies the pairs into a dictionary and passes it with the title to TalkingDataGA.OnEvent; a
 * repeated key makes ToDictionary throw.
 */
using System.Collections.Generic;
using System.Linq;

public static class GameAnalysis
{
    /// <summary>
    /// 数据埋点
    /// </summary>
    /// <param name="data">要接收到的数据(参数数量不定可自行(自增)定义)</param>
    public static void SendEvent(string title, params KeyValuePair<string, string>[] data)
    {
        var dataDic = data.ToDictionary(n => n.Key, n => (object) n.Value);
        TalkingDataGA.OnEvent(title, dataDic);
    }
}
