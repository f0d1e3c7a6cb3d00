/*
 * Keeps one shared SqliteAccessCS opened on LocalDb.bytes in the game data folder; a LoadLocalDb
 * component calls Load on Awake and Release on destroy.
 */
using UnityEngine;


public class LoadLocalDb : MonoBehaviour
{
    void Awake()
    {
        LocalDb.Load();
    }

    void OnDestroy()
    {
        LocalDb.Release();
    }
}



public class LocalDb
{
    public static bool Load()
    {
        // A second Load keeps the open database and returns false.
        if (sCurrent != null) { return false; }

        string fileName = "/" + Config.CccDataPath + "/LocalDb.bytes";

        sCurrent = new SqliteAccessCS(fileName);
        return (sCurrent != null);
    }

    public static void Release()
    {
        if (sCurrent == null) { return; }
    }

    public static SqliteAccessCS cur
    {
        get { return sCurrent; }
    }

    private static SqliteAccessCS sCurrent = null;
}
