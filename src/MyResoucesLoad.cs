using UnityEngine;

/// <summary>
/// Loads prefabs and sprites from Resources by path, without extension. A missing path gives
/// null.
/// </summary>
public static class MyResoucesLoad
{
    /// <summary>
    /// T may be a component type; the component on the prefab's root is returned then.
    /// </summary>
    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    public static Object Load(string path)
    {
        return Resources.Load(path);
    }
}
