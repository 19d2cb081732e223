using UnityEngine;

/// <summary>
/// Sprites loaded by name from Resources; a missing name gives null.
/// </summary>
public static class SpriteLoader
{
    public static Sprite LoadSprite(string name)
    {
        return MyResoucesLoad.Load<Sprite>(name);
    }
}
