// Working replacement for DOTween (DG.Tweening), written from the game's calls. The game only
// imports DG.Tweening.Core.Easing (ClipView) and uses nothing from it; the ease formulas live here.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float c_backOvershoot = 1.70158f;

        /// <summary>Eased fraction for a time fraction t in [0,1]; every curve gives 0 at 0 and 1 at 1.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 4) / 2f;
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InBack: return (c_backOvershoot + 1f) * t * t * t - c_backOvershoot * t * t;
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return 1f + (c_backOvershoot + 1f) * u * u * u + c_backOvershoot * u * u;
                    }
                case Ease.InOutFlash:
                    {
                        // Two flashes: reaches the end value at 1/3, falls back to the start at 2/3, ends at the end value.
                        float s = (float)Math.Sin(1.5 * Math.PI * t);
                        return s * s;
                    }
            }
            throw new NotImplementedException("Ease " + ease);
        }
    }
}
