/*
 * Gives the game's folder paths: read-only data under the streaming assets folder, saves under the
 * persistent data folder, and a fixed folder under the user's Documents. Each property recomputes
 * its path on every call.
 */
using System.IO;
using UnityEngine;

public class Config
{

    private const string gameDataDirName = "CccData";

    public Config()
    {

    }

    static public string GameDataPath
    {
        get { return Application.streamingAssetsPath; }
    }

    static public string CccDataPath
    {
        // Path.Combine joins the streaming assets path and CccData with the platform separator.
        get { return Path.Combine(GameDataPath, gameDataDirName); }
    }

    static public string CccArchivePath
    {
        get { return Application.persistentDataPath; }
    }

    static public string CccUserDocPath
    {
        get { return Path.Combine(UserDocPath, "Portia"); }
    }


    static public string RedmineHost
    {
        // Issue tracker for crash reports; REDMINE_HOST names it, else the stand-in on this machine.
        get { return System.Environment.GetEnvironmentVariable("REDMINE_HOST") ?? "http://127.0.0.1:3000/redmine"; }
    }

    static private string UserDocPath
    {
        get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments); }
    }

}
