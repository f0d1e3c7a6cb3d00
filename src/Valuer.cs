/*
 * IntR and FloatR hold a min-max range that can be parsed from text such as "3~7", tested for
 * containment and sampled from Unity's shared generator or a supplied System.Random.
 */
using System;
using UnityEngine;

public struct IntR
{
    public int min;
    public int max;

    public IntR(string intStr, char spit = '~')
    {
        string[] arrStr = intStr.Split(spit);
        if (arrStr != null && arrStr.Length == 2)
        {
            min = Convert.ToInt32(arrStr[0]);
            max = Convert.ToInt32(arrStr[1]);
        }
        else
        {
            // Text without exactly one separator uses its first part for both ends: "5" gives 5..5
            // and "1~2~3" gives 1..1.
            min = Convert.ToInt32(arrStr[0]);
            max = Convert.ToInt32(arrStr[0]);
        }
    }

    public IntR(int minVal, int maxVal)
    {
        min = minVal;
        max = maxVal;
    }

    public bool IsRange(int value)
    {
        // Inclusive at both ends; if min exceeds max, no value is in range.
        return (min <= value && max >= value);
    }

    public int GetValue(System.Random rand = null)
    {
        if (rand == null)
        {
            // Integer Random.Range and Random.Next both exclude the upper bound, so max + 1 makes
            // "3~7" yield 3 through 7.
            return UnityEngine.Random.Range(min, max + 1);
        }
        else
        {
            return rand.Next(min, max + 1);
        }
    }
}

public struct FloatR
{
    public float min;
    public float max;

    public FloatR(string intStr, char spit = '~')
    {
        string[] arrStr = intStr.Split(spit);
        if (arrStr != null && arrStr.Length == 2)
        {
            min = Convert.ToSingle(arrStr[0]);
            max = Convert.ToSingle(arrStr[1]);
        }
        else
        {
            min = Convert.ToSingle(arrStr[0]);
            max = Convert.ToSingle(arrStr[0]);
        }
    }

    public FloatR(float minVal, float maxVal)
    {
        min = minVal;
        max = maxVal;
    }

    public bool IsRange(float value)
    {
        return (min <= value && max >= value);
    }

    public float GetValue(System.Random rand = null)
    {
        if (rand == null)
        {
            return UnityEngine.Random.Range(min, max);
        }
        else
        {
            // NextDouble lies in [0, 1), so max is never returned: min 2, max 4 and a draw of 0.5
            // give 3.
            return (float)(rand.NextDouble() * (max - min) + min);
        }
    }
}
