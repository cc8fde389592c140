// Stand-in for DOTween's enums and TweenCallback (the real package is not available here).
namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>Kept for callers; every ease runs linearly here.</summary>
    public enum Ease { Linear, InBounce, OutBounce }
    public enum LoopType { Restart, Yoyo }
    /// <summary>Kept for callers; every path runs as straight segments here.</summary>
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
}
