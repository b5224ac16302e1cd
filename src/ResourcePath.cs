using UnityEngine;

public static class ResourcePath
{
    /// <summary>
    /// The folder the save file lives in, ending with a separator.
    /// </summary>
    public static string GetLocalPath()
    {
        return Application.persistentDataPath + "/";
    }
}
