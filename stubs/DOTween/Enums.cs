// Working replacement for DOTween (DG.Tweening), written from the game's calls: the enums and
// delegate types the game's scripts use.
namespace DG.Tweening
{
    /// <summary>Easing curves the game uses. Tweens default to OutQuad, as DOTween does.</summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutQuart,
        OutCirc,
        InBack,
        OutBack,
        InOutFlash
    }

    /// <summary>Restart jumps back to the start value at each loop; Yoyo plays every other loop backwards.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>Fast turns the shortest way; FastBeyond360 turns the full difference of the angles (e.g. 0 to 360 is a whole turn).</summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    /// <summary>Linear goes straight from point to point; CatmullRom goes along a Catmull-Rom spline through the points.</summary>
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>Only Full3D is used; it does not change how the path is followed.</summary>
    public enum PathMode
    {
        Full3D
    }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
