/*
 * Checks GameDateTime comparison operators and a few calendar edge cases, each against
 * System.DateTime where it has a counterpart. Every context-menu method stands alone and logs its
 * results to the Unity console for reading by eye.
 */
using System;
using UnityEngine;

public class GameDateTime_Test2 : MonoBehaviour
{
    [ContextMenu("CompareTest1")]
    public void AddMonthTest1()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        Fenbemex.GameDateTime dateTime2 = dateTime1.AddMonths(4);

        // Compares the default date with one four months later, a full default game year, using
        // the > operator.
        Debug.Log("dateTime2 > dateTime1 ? " + (dateTime2 > dateTime1));
    }

    [ContextMenu("CompareTest2")]
    public void CompareTest2()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime(1, 1, 1);
        Fenbemex.GameDateTime dateTime2 = new Fenbemex.GameDateTime(1, 1, 1);

        // Two dates built from the same year, month and day, checked with both == and != so each
        // operator is exercised on its own.
        Debug.Log("dateTime2 == dateTime1 ? " + (dateTime2 == dateTime1));
        Debug.Log("dateTime2 != dateTime1 ? " + (dateTime2 != dateTime1));
    }

    [ContextMenu("CompareTest3")]
    public void CompareTest3()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        // Same lower-bound probe as AddMonthTest3_N1: one month back from the default value.
        dateTime1 = dateTime1.AddMonths(-1);

        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(-1);
        PrintDate(dateTime2);
    }

    [ContextMenu("CompareTest4")]
    public void CompareTest4()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        // Same month-then-day sequence as AddMonthTest4_M_A_D in GameDateTime_Test1.
        dateTime1 = dateTime1.AddMonths(8);
        dateTime1 = dateTime1.AddDays(2);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(8);
        dateTime2 = dateTime2.AddDays(2);
        PrintDate(dateTime2);
    }

    [ContextMenu("CompareTest5")]
    public void CompareTest5()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        dateTime1 = dateTime1.AddMonths(7);
        dateTime1 = dateTime1.AddMonths(1);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(7);
        dateTime2 = dateTime2.AddMonths(1);
        PrintDate(dateTime2);
    }

    [ContextMenu("CompareTest6")]
    public void CompareTest6()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime(1, 1, 1);
        // With DayPerWeek at 7, days 1, 7 and 5 are the first, last and a middle day of the first
        // week.
        Debug.Log("dateTime [day of week1]: " + dateTime1.DayOfWeek);

        dateTime1 = new Fenbemex.GameDateTime(1, 1, 7);
        Debug.Log("dateTime [day of week2]: " + dateTime1.DayOfWeek);

        dateTime1 = new Fenbemex.GameDateTime(1, 1, 5);
        Debug.Log("dateTime [day of week3]: " + dateTime1.DayOfWeek);

        DateTime dateTime2 = new DateTime(1, 1, 1);
        // Casting DateTime.DayOfWeek gives 0 to 6 with Sunday as 0; 1 Jan of year 1 is a Monday,
        // so this logs 1 and the 7th logs 0, for comparison with the game numbering.
        Debug.Log("dateTime2 [day of week1]: " + (int)dateTime2.DayOfWeek);
        dateTime2 = new DateTime(1, 1, 7);
        Debug.Log("dateTime2 [day of week2]: " + (int)dateTime2.DayOfWeek);
        dateTime1 = new Fenbemex.GameDateTime(1, 1, 5);
        Debug.Log("dateTime [day of week3]: " + dateTime1.DayOfWeek);

    }

    [ContextMenu("CompareTest7")]
    public void CompareTest7()
    {
        // Days 30 and 31 exceed the 28 days per month in the default DaysToMonth table, so these
        // calls test how the game constructor treats an overlong day; March's 31 days and April's
        // 30 make every DateTime call here valid.
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime(235, 3, 30);
        Debug.Log("dateTime [Month1]: " + dateTime1.Month);

        dateTime1 = new Fenbemex.GameDateTime(235, 3, 31);
        Debug.Log("dateTime [Month2]: " + dateTime1.Month);

        dateTime1 = new Fenbemex.GameDateTime(235, 4, 30);
        Debug.Log("dateTime [Month3]: " + dateTime1.Month);

        DateTime dateTime2 = new DateTime(235, 3, 30);
        Debug.Log("dateTime2 [Month1]: " + dateTime2.Month);
        dateTime2 = new DateTime(235, 3, 31);
        Debug.Log("dateTime2 [Month2]: " + dateTime2.Month);
        dateTime2 = new DateTime(235, 4, 30);
        Debug.Log("dateTime2 [Month3]: " + dateTime2.Month);
    }


    /// <summary>
    /// Same helpers as in GameDateTime_Test1, including the shared prefix.
    /// </summary>
    private void PrintGameDate(Fenbemex.GameDateTime dateTime)
    {
        Debug.Log("Game ---  Year: " + dateTime.Year +
            " Month: " + dateTime.Month +
            " Day: " + dateTime.Day +
            " Hour: " + dateTime.Hour +
            " Minute: " + dateTime.Minute +
            " Second: " + dateTime.Second);
    }

    private void PrintDate(DateTime dateTime)
    {
        Debug.Log("Game ---  Year: " + dateTime.Year +
            " Month: " + dateTime.Month +
            " Day: " + dateTime.Day +
            " Hour: " + dateTime.Hour +
            " Minute: " + dateTime.Minute +
            " Second: " + dateTime.Second);
    }
}
