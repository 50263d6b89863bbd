// Stand-in for the cloud save service (sign-in service, plain stand-in): the one saved string is kept in the file
// cloud_save.txt under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class CloudStorage
{
    private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "cloud_save.txt"); } }

    public static void Save(string data, Action<bool, string> callback)
    {
        bool ok; string message;
        try
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, data ?? string.Empty);
            ok = true; message = data;
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { ok = false; message = e.Message; }
        if (callback != null) callback(ok, message);
    }

    public static void Load(Action<bool, string> callback)
    {
        bool ok; string message;
        try
        {
            if (File.Exists(FilePath)) { ok = true; message = File.ReadAllText(FilePath); }
            else { ok = false; message = "no saved data"; }
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { ok = false; message = e.Message; }
        if (callback != null) callback(ok, message);
    }
}
