/*
 * Exercises GameTimeSpan: spans from subtracting GameDateTime values, span addition, construction
 * from ticks and from parts, and logging of the parts.
 */
using UnityEngine;
using Fenbemex;

public class GameDateTime_Test3_TimeSpan : MonoBehaviour
{
    [ContextMenu("ToTimeSpanTest1")]
    public void ToTimeSpanTest1()
    {
        GameDateTime dateTime1 = new GameDateTime(1, 1, 15);
        GameDateTime dateTime2 = new GameDateTime(1, 1, 1);

        // The dates are 14 days apart within the first month.
        Fenbemex.GameTimeSpan timeSpan = dateTime1 - dateTime2;
        PrintTimeSpan(timeSpan);

        // These differ only in the hour field, by one.
        dateTime1 = new GameDateTime(1, 1, 1, 6, 1, 1);
        dateTime2 = new GameDateTime(1, 1, 1, 5, 1, 1);
        timeSpan = dateTime1 - dateTime2;
        PrintTimeSpan(timeSpan);
    }

    [ContextMenu("ToTimeSpanTest2")]
    public void ToTimeSpanTest2()
    {
        GameDateTime dateTime1 = new GameDateTime(1, 1, 1);
        GameDateTime dateTime2 = new GameDateTime(1, 1, 15);

        Fenbemex.GameTimeSpan timeSpan = dateTime2 - dateTime1;
        timeSpan = timeSpan.Add(new GameTimeSpan(1, 0, 0, 0));
        PrintTimeSpan(timeSpan);
    }

    [ContextMenu("ToTimeSpanTest3")]
    public void ToTimeSpanTest3()
    {
        // With the default standard TicksPerHour is 60 × 60 × 1000 × 10,000 = 36,000,000,000, so
        // this is 72,000,000,000 ticks, two hours.
        GameTimeSpan timeSpan = new GameTimeSpan(Fenbemex.GameDateStandard.Instance.TicksPerHour * 2);
        Debug.Log("Hour: " + timeSpan.Hours);
    }

    [ContextMenu("ToTimeSpanTest4")]
    public void ToTimeSpanTest4()
    {
        Fenbemex.GameTimeSpan timeSpan = new Fenbemex.GameTimeSpan(0, 30, 30);
        // Debug.Log turns the span into text with its ToString.
        Debug.Log(timeSpan);
    }

    private void PrintTimeSpan(GameTimeSpan timeSpan)
    {
        Debug.Log("Game ---  Day: " + timeSpan.Days + " Hour: " + timeSpan.Hours + " Minute: " + timeSpan.Minutes + " Second: " + timeSpan.Seconds);
    }
}
