/*
 * Reads a season's weather weights from the local Weather table and picks one weighted entry per
 * week with a given seed.
 */
using Cyrivan;
using System.Collections.Generic;
using UnityEngine;

public class WeatherData
{
    [DbReader.DbField("ID", ',')]
    int id;
    [DbReader.DbField("Week1", ',')]
    string[] week1;
    [DbReader.DbField("Week2", ',')]
    string[] week2;
    [DbReader.DbField("Week3", ',')]
    string[] week3;
    [DbReader.DbField("Week4", ',')]
    string[] week4;

    static WeatherData GetWeatherData(int id)
    {
        var reader = LocalDb.cur.SelectWhereSingle("Weather", "*", "ID", " = ", "'" + id + "'");
        if (!reader.Read())
        {
            return null;
        }
        return DbReader.ReadItem<WeatherData>(reader);
    }

    /// <summary>
    /// 根据该周的天气概率组合计算天气类型
    /// </summary>
    public static int GetWeather(int id, int weekIndex, int randomSeed)
    {
        WeatherData data = GetWeatherData(id);
        // Week indexes other than 1 to 4 log an error and return 0.
        string[] weeks = new string[0];
        switch (weekIndex)
        {
            case 1:
                weeks = data.week1;
                break;
            case 2:
                weeks = data.week2;
                break;
            case 3:
                weeks = data.week3;
                break;
            case 4:
                weeks = data.week4;
                break;
            default:
                Debug.LogError("天气概率配置错误");
                return 0;
        }

        int total = 0;
        List<int> max = new List<int>();
        // The second '_' part is the weight; running totals mark bucket ends, so weights 2, 3, 5
        // give 2, 5, 10 with a total of 10.
        foreach (var item in weeks)
        {
            var ss = item.Split('_');
            var weight = int.Parse(ss[1]);
            total += weight;
            max.Add(total);
        }
        if (total <= 0)
        {
            Debug.LogError("天气概率配置错误");
            return 0;
        }
        // Reseeding Unity's shared generator makes the same seed give the same draw.
        UnityEngine.Random.InitState(randomSeed);
        int random = UnityEngine.Random.Range(0, total);
        int s = 0;
        // A draw of 4 lands in the bucket ending at 5, so index 1 is returned: a list position,
        // not the text before '_'.
        for (int i = 0; i < max.Count; i++)
        {
            if (random < max[i])
            {
                s = i;
                break;
            }
        }
        return s;
    }
}
