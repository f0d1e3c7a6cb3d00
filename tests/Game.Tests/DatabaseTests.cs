/*
 * Reads the game's tables through the local database: weather rolls, swing-game and machine rows,
 * texts by id, and the error on a missing table. The static constructor runs once before any test
 * in the class. It points Application.streamingAssetsPath at the StreamingAssets folder beside
 * Game.csproj, then opens the database the way the start does. Every test shares that one opened
 * database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cyrivan.FarmNs;
using UnityEngine;
using Xunit;

// The game's readers over the local database the build makes from StreamingAssets/CccData/LocalDb.sql.
public class DatabaseTests
{
    static DatabaseTests()
    {
        string dir = AppContext.BaseDirectory;
        // Walks up from the build output one folder at a time until a folder holding Game.csproj
        // is found; that folder's StreamingAssets is the one used.
        while (!File.Exists(Path.Combine(dir, "Game.csproj")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        Application.streamingAssetsPath = Path.Combine(dir, "StreamingAssets");
        // Opened as the start does it: LoadLocalDb's Awake runs LocalDb.Load().
        new GameObject("LocalDb").AddComponent<LoadLocalDb>();
    }

    [Fact]
    public void WeatherRollsOnlyTypesWithWeight()
    {
        // Winter weights 4,2,0,1,2,1: RainDay (2) has none.
        HashSet<int> seen = new HashSet<int>();
        // Seeds 0 to 199 with the same first two arguments. The set of types seen must hold every
        // type with weight and never 2.
        for (int seed = 0; seed < 200; seed++)
        {
            seen.Add(WeatherData.GetWeather(3, 2, seed));
        }
        Assert.Equal(new HashSet<int> { 0, 1, 3, 4, 5 }, seen);
    }

    [Fact]
    public void SwingGameDataReadsItsRow()
    {
        SwingGameData data = SwingGameData.GetDrawLinePatternById(1);
        Assert.Equal(new[] { 1 }, data.BubblesBegin);
        Assert.Equal(10f, data.ForceMin);
        Assert.Equal(120f, data.GameTime);
        Assert.Null(SwingGameData.GetDrawLinePatternById(7));
    }

    [Fact]
    public void MachineDataFromTableRows()
    {
        PowerMachineData wind = PowerMachineData.GetMachineData(1);
        Assert.Equal(FarmMachineData.MachineType.Power, wind.Type);
        Assert.Equal(FarmMachineData.PowerType.Wind, wind.Power);
        Assert.Equal(FarmMachineData.PowerType.PowerNet, PowerMachineData.GetMachineData(2).Power);
        Assert.Null(PowerMachineData.GetMachineData(99));
    }

    [Fact]
    public void TextsById()
    {
        Assert.Equal("1 day", TextConst.GetDay(1));
        Assert.Equal("3 days", TextConst.GetDay(3));
        Assert.Equal("#42", TextMgr.GetStr(42));
    }

    [Fact]
    public void MissingTableThrows()
    {
        // Reading a table that does not exist throws SQLite's own exception rather than returning
        // an empty result.
        Assert.Throws<SQLite.SQLiteException>(() => LocalDb.cur.ReadFullTable("NoSuchTable"));
    }
}
