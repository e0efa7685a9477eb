// Stand-in for the DOTween plug-in (DG.Tweening): the enums and delegates the scripts name.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutQuad, InOutQuad, InQuart, OutQuart, InOutQuart, InFlash, OutFlash }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Full3D, TopDown2D }

    internal static class EaseCurve
    {
        /// <summary>Maps progress p (0..1) through the curve; the Flash eases are read as plain quadratics.</summary>
        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.OutQuad: case Ease.OutFlash: return 1f - (1f - p) * (1f - p);
                case Ease.InFlash: return p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
                case Ease.InQuart: return p * p * p * p;
                case Ease.OutQuart: { float q = 1f - p; return 1f - q * q * q * q; }
                case Ease.InOutQuart: { if (p < 0.5f) return 8f * p * p * p * p; float q = 1f - p; return 1f - 8f * q * q * q * q; }
            }
            return p;
        }
    }
}
