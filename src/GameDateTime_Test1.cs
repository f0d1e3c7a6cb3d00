/*
 * Compares Fenbemex.GameDateTime month and day arithmetic with System.DateTime. Each context-menu
 * method sets up a game date and a DateTime, applies month, day or tick steps, and logs both with
 * matching print helpers for side-by-side reading in the Unity console.
 * GameDateStandard.Instance's default table has four months of 28 days, so game month counts are
 * often picked to sit on a game-year edge rather than to equal the DateTime counts.
 */
using System;
using UnityEngine;

public class GameDateTime_Test1 : MonoBehaviour
{
    /// <summary>
    /// ContextMenu puts the method in this component's Inspector menu, so each test is run by hand
    /// in the editor.
    /// </summary>
    [ContextMenu("AddMonthTest1")]
    public void AddMonthTest1()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        // 4 equals MonthPerYear under the default DaysToMonth table (five entries give four
        // months), while 24 months is two DateTime years.
        dateTime1 = dateTime1.AddMonths(4);
        PrintGameDate(dateTime1);
        
        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(24);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest2")]
    public void AddMonthTest2()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        // 3 and 11 are each one short of a full year of months in their calendar (4 and 12).
        dateTime1 = dateTime1.AddMonths(3);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(11);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest3_N1")]
    public void AddMonthTest3_N1()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        // new DateTime() is DateTime.MinValue, so stepping back one month probes the lower bound;
        // the game date takes the same step from its default.
        dateTime1 = dateTime1.AddMonths(-1);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(-1);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest4_M&D")]
    public void AddMonthTest4_M_A_D()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        dateTime1 = dateTime1.AddMonths(8);
        // Eight months then two days: for DateTime that is 1 Sep then 3 Sep of year 1, and eight
        // game months are two default game years.
        dateTime1 = dateTime1.AddDays(2);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(8);
        dateTime2 = dateTime2.AddDays(2);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest5_M2")]
    public void AddMonthTest5_M2()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        dateTime1 = dateTime1.AddMonths(7);
        // Splits eight months into 7 + 1, to set beside one AddMonths(8) call and the eight single
        // steps of AddMonthTest6_M8.
        dateTime1 = dateTime1.AddMonths(1);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(7);
        dateTime2 = dateTime2.AddMonths(1);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest6_M8")]
    public void AddMonthTest6_M8()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        dateTime1 = dateTime1.AddMonths(1);
        dateTime1 = dateTime1.AddMonths(1);
        dateTime1 = dateTime1.AddMonths(1);
        dateTime1 = dateTime1.AddMonths(1);
        dateTime1 = dateTime1.AddMonths(1);
        dateTime1 = dateTime1.AddMonths(1);
        dateTime1 = dateTime1.AddMonths(1);
        dateTime1 = dateTime1.AddMonths(1);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(1);
        dateTime2 = dateTime2.AddMonths(1);
        dateTime2 = dateTime2.AddMonths(1);
        dateTime2 = dateTime2.AddMonths(1);
        dateTime2 = dateTime2.AddMonths(1);
        dateTime2 = dateTime2.AddMonths(1);
        dateTime2 = dateTime2.AddMonths(1);
        dateTime2 = dateTime2.AddMonths(1);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest7_DM")]
    public void AddMonthTest7_DM()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        dateTime1 = dateTime1.AddDays(2);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddDays(2);
        dateTime2 = dateTime2.AddMonths(7);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest8")]
    public void AddMonthTest8()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        dateTime1 = dateTime1.AddMonths(4);
        // The second step adds the month number read after the first, so its size depends on the
        // first result: for DateTime, 1 Jan of year 2 has Month 1, giving 1 Feb of year 2.
        dateTime1 = dateTime1.AddMonths(dateTime1.Month);
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(12);
        dateTime2 = dateTime2.AddMonths(dateTime2.Month);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest9_M_TS")]
    public void AddMonthTest9_M_TS()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime();
        dateTime1 = dateTime1.AddMonths(1);
        // Goes back 15 days through raw ticks: with the default standard TicksPerDay is 24 ×
        // 36,000,000,000 = 864,000,000,000, so 15 days is 12,960,000,000,000 ticks, under one
        // 28-day month; the DateTime half gives 17 Jan of year 1.
        dateTime1 = new Fenbemex.GameDateTime(dateTime1.Ticks - (15 * Fenbemex.GameDateStandard.Instance.TicksPerDay));
        PrintGameDate(dateTime1);

        DateTime dateTime2 = new DateTime();
        dateTime2 = dateTime2.AddMonths(1);
        dateTime2 -= new TimeSpan(15, 0, 0, 0, 0);
        PrintDate(dateTime2);
    }

    [ContextMenu("AddMonthTest10")]
    public void AddMonthTest10()
    {
        Fenbemex.GameDateTime dateTime1 = new Fenbemex.GameDateTime(1, 3, 1);
        Fenbemex.GameDateTime dateTime2 = new Fenbemex.GameDateTime(1, 1, 1);

        PrintGameDate(dateTime1);
        PrintGameDate(dateTime2);

        // Rebuilding a date from a span's ticks reads the span as an offset from tick zero: for
        // DateTime, 1 Mar minus 1 Jan of year 1 is 59 days and tick zero is 1 Jan of year 1, so 1
        // Mar prints again; the default game table puts 56 days (DaysToMonth[2]) before month 3.
        Int64 ticks = (dateTime1 - dateTime2).Ticks;
        PrintGameDate(new Fenbemex.GameDateTime(ticks));

        Debug.Log("--------------------");

        DateTime dateTime3 = new DateTime(1,3,1);
        DateTime dateTime4 = new DateTime(1,1,1);

        PrintDate(dateTime3);
        PrintDate(dateTime4);

        ticks = (dateTime3 - dateTime4).Ticks;
        PrintDate(new DateTime(ticks));
    }

    /// <summary>
    /// Both print helpers share the "Game ---" prefix, so only call order tells a line's calendar:
    /// game first, DateTime second.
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
