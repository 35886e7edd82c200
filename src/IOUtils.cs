using System.IO;
using UnityEngine;

/// <summary>
/// Paths and folders under the application's writable data folder.
/// </summary>
public static class IOUtils
{
    /// <summary>
    /// The writable data folder, ending with '/' so a relative path can be appended.
    /// </summary>
    public static string DataPath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    public static void CreateDirectory(string fullPath)
    {
        Directory.CreateDirectory(fullPath);
    }

    public static void CreateDirectoryInDataPath(string relativePath)
    {
        CreateDirectory(DataPath + relativePath);
    }
}
