/*
 * Parses the same day-hour string with TimeSpan.Parse and GameTimeSpanParser.Parse, and parses
 * slash-separated game dates, logging the parts.
 */
using UnityEngine;
using System;

public class GameDateTime_Test4_Parser : MonoBehaviour
{
    [ContextMenu("Parse Test1")]
    public void Test1()
    {
        // In "1.08:00:00" the part before the dot is days, so TimeSpan reads 1 day 8 hours.
        TimeSpan dateTime = TimeSpan.Parse("1.08:00:00");
        Debug.Log("dateTime:  days " + dateTime.Days + " hour: " + dateTime.Hours + " minute: " + dateTime.Minutes + " second: " + dateTime.Seconds);

        Fenbemex.GameTimeSpan timeSpan = Fenbemex.GameTimeSpanParser.Parse("1.08:00:00");
        Debug.Log("dateTime:  days " + timeSpan.Days + " hour: " + timeSpan.Hours + " minute: " + timeSpan.Minutes + " second: " + timeSpan.Seconds);
    }

    [ContextMenu("Parse Test2")]
    public void Test2()
    {
        Fenbemex.GameDateTime dateTime = Fenbemex.GameDateTime.ParseYearMonthDay("3/20");
        Debug.Log("dateTime:  month " + dateTime.Month + " day: " + dateTime.Day);

        // Adds a third slash field; only this call logs the year.
        dateTime = Fenbemex.GameDateTime.ParseYearMonthDay("3/20/2008");
        Debug.Log("dateTime:  year " + dateTime.Year + " month: " + dateTime.Month + " day: " + dateTime.Day);

    }
}
