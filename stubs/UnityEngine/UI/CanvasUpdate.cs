// Stand-in for UnityEngine.UI.CanvasUpdate: the canvas rebuild stages.
namespace UnityEngine.UI
{
    public enum CanvasUpdate { PostLayout = 2, LatePreRender = 4 }
}
