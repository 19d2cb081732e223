using UnityEngine;

/// <summary>
/// The screen's centre, edges and corners in world space, through the main camera. The z is the
/// camera's own, so callers that need a depth set it themselves.
/// </summary>
public static class Native2dScreenUtil
{
    public static Vector3 GetScreenCenter()
    {
        return ScreenToWorld(0.5f, 0.5f);
    }

    public static Vector3 GetScreenTopCenter()
    {
        return ScreenToWorld(0.5f, 1f);
    }

    public static Vector3 GetScreenBottomCenter()
    {
        return ScreenToWorld(0.5f, 0f);
    }

    public static Vector3 GetScreenMiddleLeft()
    {
        return ScreenToWorld(0f, 0.5f);
    }

    public static Vector3 GetScreenMiddleRight()
    {
        return ScreenToWorld(1f, 0.5f);
    }

    public static Vector3 GetScreenTopLeft()
    {
        return ScreenToWorld(0f, 1f);
    }

    public static Vector3 GetScreenTopRight()
    {
        return ScreenToWorld(1f, 1f);
    }

    public static Vector3 GetScreenBottomLeft()
    {
        return ScreenToWorld(0f, 0f);
    }

    public static Vector3 GetScreenBottomRight()
    {
        return ScreenToWorld(1f, 0f);
    }

    /// <summary>
    /// x and y are fractions of the screen's width and height, from the bottom left.
    /// </summary>
    private static Vector3 ScreenToWorld(float x, float y)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * x, Screen.height * y, 0));
    }
}
