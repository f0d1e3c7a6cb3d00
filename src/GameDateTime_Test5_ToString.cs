/*
 * Logs ToString output of DateTime and TimeSpan beside the game types built from the same values,
 * to compare their text formats.
 */
using UnityEngine;
using System;

public class GameDateTime_Test5_ToString : MonoBehaviour
{
    [ContextMenu("ToString Test1")]
    public void Test1()
    {
        TimeSpan dateTime = TimeSpan.Parse("1.08:00:00");
        Debug.Log("dateTime:  " + dateTime.ToString());

        Fenbemex.GameTimeSpan timeSpan = Fenbemex.GameTimeSpanParser.Parse("1.08:00:00");
        Debug.Log("dateTime:  " + timeSpan.ToString());
    }

    [ContextMenu("ToString Test2")]
    public void Test2()
    {
        // DateTime.ToString uses the current culture's format, so its line varies by machine.
        DateTime dateTime = new DateTime(1, 2, 3, 4, 5, 6);
        Debug.Log("dateTime:  " + dateTime.ToString());

        Fenbemex.GameDateTime timeSpan = new Fenbemex.GameDateTime(1, 2, 3, 4, 5, 6);
        Debug.Log("dateTime:  " + timeSpan.ToString());
    }
}
