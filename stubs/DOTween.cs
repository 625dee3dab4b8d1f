// Stand-in for DOTween (DG.Tweening): only LoopType, which GameController hands to the finger hint's DragNDrop.
namespace DG.Tweening
{
    public enum LoopType { Restart }
}
