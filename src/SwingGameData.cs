/*
 * Holds one row of the SwingGame table: the force range, fly and match thresholds, game time and
 * the lists of bubble and closing-dialog ids, each column named by its DbField attribute with ','
 * as list separator. GetDrawLinePatternById loads the row for a swing id.
 */
using Cyrivan;
using UnityEngine;
using DbField = Cyrivan.DbReader.DbFieldAttribute;

public class SwingGameData 
{
    [DbField("SwingGame_ID", ',')]
    public int SwingGame_ID;

    [DbField("BubbleBegin", ',')]
    public int[] BubblesBegin;

    [DbField("BubbleSecondRound", ',')]
    public int[] BubblesSecondRound;

    [DbField("DialogEndHappy", ',')]
    public int[] DialogEndHappy;

    [DbField("DialogEndUnHappy", ',')]
    public int[] DialogEndUnHappy;

    [DbField("ForceMin", ',')]
    public float ForceMin;

    [DbField("ForceMax", ',')]
    public float ForceMax = 50;

    [DbField("FlyAngle", ',')]
    public float FlyAngle = 75;

    [DbField("MatchAngleDelta", ',')]
    public float MatchAngleDelta = 7;

    [DbField("MatchTime", ',')]
    public float MatchTime = 5;

    [DbField("GameTime", ',')]
    public float GameTime = 120;


    /// <summary>
    /// Returns a random element of BubblesSecondRound on each read, so two reads can differ;
    /// BubbleBegin works the same way on BubblesBegin.
    /// </summary>
    public int BubbleSecondRound
    {
        get
        {
            int random = UnityEngine.Random.Range(0, BubblesSecondRound.Length);
            return BubblesSecondRound[random];
        }
    }

    public int BubbleBegin
    {
        get
        {
            int random = UnityEngine.Random.Range(0, BubblesBegin.Length);
            return BubblesBegin[random];
        }
    }
    public static  SwingGameData GetDrawLinePatternById(int swingID)
    {
        // Matches the id as a quoted value and reads only the first row; when no row comes back it
        // logs an error and returns null.
        SqliteDataReader reader = LocalDb.cur.SelectWhereSingle("SwingGame", "*", "SwingGame_ID", " = ", "'" + swingID + "'");
        if (reader.Read())
        {
            SwingGameData item = DbReader.ReadItem<SwingGameData>(reader);
            return item; 
        }
        else
        {
            Debug.LogError("Can not find data with swingID [" + swingID + "]");
            return null;
        }
    }
}
