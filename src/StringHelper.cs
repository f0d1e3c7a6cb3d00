/*
 * Converts between comma-separated text, arrays, vectors and integer pairs, and reads or writes
 * whole text files. Floats and vectors go through a fixed-point scale: text holds integers in
 * thousandths, StringToFloatArray and the vector builders multiply by INT2FLOAT, and float2int
 * with FloatArrayToString reverse it. Most text parsers return null for null or empty input and
 * let parse failures throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.Maths;

public class StringHelper
{
    /// <summary>
    /// Fixed-point scale: an integer 1500 in data becomes 1.5f.
    /// </summary>
    public const float INT2FLOAT = 0.001f;

    /// <summary>
    /// Loads a text and return it. 
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="resName">Res name.</param>
    public static string loadText(string resName)
    {
        // Any failure opening or reading the file is logged and gives null rather than throwing;
        // resName is the file path handed to StreamReader.
        String txt = null;
        try
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(resName))
            {
                txt = sr.ReadToEnd();
                sr.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Exception when loading " + resName + ":" + e.ToString());
            return null;
        }
        return txt;
    }

    public static void writeText(string text, string filePath)
    {
        // Creates the file or overwrites what it held.
        System.IO.StreamWriter stream = new System.IO.StreamWriter(filePath);
        stream.Write(text);
        stream.Flush();
        stream.Close();
    }

    public static int[] StringToIntArray(string values)
    {
        if (string.IsNullOrEmpty(values))
        {
            return null;
        }
        // An empty item, as in "1,,2", makes int.Parse throw; "3,4" gives [3, 4].
        string[] value = values.Split(',');
        int[] arr = Array.ConvertAll<string, int>(value, int.Parse);
        return arr;
    }

    public static float[] StringToFloatArray(string values)
    {
        if (string.IsNullOrEmpty(values))
        {
            return null;
        }
        string[] value = values.Split(',');
        float[] arr = Array.ConvertAll<string, float>(value, float.Parse);
        // Scales each parsed value to fixed point: "1500,250" gives [1.5, 0.25].
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i] *= INT2FLOAT;
        }
        return arr;
    }

    public static string[] StringToStringArray(string values)
    {
        return StringToStringArray(values, ",");
    }

    public static string[] StringToStringArray(string values, string sp)
    {
        if (string.IsNullOrEmpty(values))
        {
            return null;
        }
        // StringSplitOptions.None keeps empty items: "a,,b" gives three strings, the middle one
        // empty.
        string[] value = values.Split(new string[] { sp }, StringSplitOptions.None);
        return value;
    }

    public static Vector3 IntArrayToVector3(int[] intArray)
    {
        // Needs at least three elements and ignores any beyond them: [1000, 2000, -500] gives (1,
        // 2, -0.5).
        return new Vector3(intArray[0] * INT2FLOAT, intArray[1] * INT2FLOAT, intArray[2] * INT2FLOAT);
    }

    public static Vector2 IntArrayToVector2(int[] intArray)
    {
        return new Vector2(intArray[0] * INT2FLOAT, intArray[1] * INT2FLOAT);
    }

    public static Vector3[] IntArrayToVector3Array(int[] intArray)
    {
        // Integer division drops leftover elements: seven ints give two vectors and the seventh is
        // ignored.
        Vector3[] vecArray3 = new Vector3[intArray.Length / 3];
        for (int i = 0; i < vecArray3.Length; i++)
        {
            vecArray3[i] = new Vector3(intArray[i * 3] * INT2FLOAT, intArray[i * 3 + 1] * INT2FLOAT, intArray[i * 3 + 2] * INT2FLOAT);
        }
        return vecArray3;
    }

    public static Vector2[] IntArrayToVector2Array(int[] intArray)
    {
        Vector2[] vecArray2 = new Vector2[intArray.Length / 2];
        for (int i = 0; i < vecArray2.Length; i++)
        {
            // The Vector3 built here converts implicitly to Vector2 with z dropped; five ints give
            // two vectors.
            vecArray2[i] = new Vector3(intArray[i * 2] * INT2FLOAT, intArray[i * 2 + 1] * INT2FLOAT);
        }
        return vecArray2;
    }

    public static List<INTVECTOR2> StringToListIntVector2(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        List<INTVECTOR2> ret = new List<INTVECTOR2>();
        string[] nums = str.Split(new char[]{','});

        // Steps by two over x,y pairs; an odd item count makes the last nums[i + 1] read past the
        // array and throw.
        for (int i = 0; i < nums.Length; i += 2)
        {
            INTVECTOR2 ivec2 = new INTVECTOR2(int.Parse(nums[i]), int.Parse(nums[i + 1]));
            ret.Add(ivec2);
        }

        return ret;
    }

    public static int float2int(float f)
    {
        // Reverses the fixed-point scale with rounding: 0.0126 gives 12.6, rounded to 13.
        return Mathf.RoundToInt(f / INT2FLOAT);
    }

    public static string IntArrayToString(int[] arr, string sp)
    {
        string result = string.Empty;
        if (arr == null || arr.Length == 0)
        {
            return result;
        }
        // The separator goes after every item but the last: [1, 2, 3] with "," gives "1,2,3".
        for (int i = 0; i < arr.Length - 1; i++)
        {
            result += Convert.ToString(arr[i]) + sp;
        }
        result += Convert.ToString(arr[arr.Length - 1]);
        return result;
    }

    public static string FloatArrayToString(float[] arr, string sp)
    {
        string result = string.Empty;
        if (arr == null || arr.Length == 0)
        {
            return result;
        }
        for (int i = 0; i < arr.Length - 1; i++)
        {
            // Each float goes back to fixed point first, so [1.5, 0.25] gives "1500,250", the text
            // StringToFloatArray reads.
            result += Convert.ToString(float2int(arr[i])) + sp;
        }
        result += Convert.ToString(float2int(arr[arr.Length - 1]));
        return result;
    }

    public static string StringArrayToString(string[] arr, string sp)
    {
        string result = string.Empty;
        if (arr == null || arr.Length == 0)
        {
            return result;
        }
        for (int i = 0; i < arr.Length - 1; i++)
        {
            result += arr[i] + sp;
        }
        result += arr[arr.Length - 1];
        return result;
    }

    public static bool StringToIntVector2(string str, ref INTVECTOR2 ivec)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        string[] nums = str.Split(new char[] { ',' });
        // Split on a non-empty string yields at least one item, so these branches cover every
        // case: "5" gives (5, 0), "3,4,9" gives (3, 4).
        if (nums.Length == 1)
        {
            ivec.x = int.Parse(nums[0]);
            ivec.y = 0;
        }
        else if (nums.Length >= 2)
        {
            ivec.x = int.Parse(nums[0]);
            ivec.y = int.Parse(nums[1]);
        }

        return true;
    }

    public static float[] dupeFloatArray(float[] array)
    {
        // Copies into a new array of the same length; a null argument throws at array.Length.
        float[] ret = new float[array.Length];
        Array.Copy(array, ret, array.Length);
        return ret;
    }
    public static int[] dupeIntArray(int[] array)
    {
        int[] ret = new int[array.Length];
        Array.Copy(array, ret, array.Length);
        return ret;
    }

    public static bool StrIsInt(string Str)
    {
        try
        {
            // Null, non-numeric and out-of-range text all make int.Parse throw, which maps to
            // false.
            int.Parse(Str);
            return true;
        }
        catch
        {
            return false;
        }
    }
    public static HashSet<int> StringToIntHashSet(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        HashSet<int> ret = new HashSet<int>();
        // Duplicate numbers collapse: "1,2,2" gives {1, 2}; an unparsable item throws.
        string[] nums = str.Split(',');
        for (int i = 0; i < nums.Length; i++)
        {
            int num = int.Parse(nums[i]);
            if (!ret.Contains(num))
            {
                ret.Add(num);
            }
        }
        return ret;
    }
}
