// Stand-in for UnityEngine.EventSystems.BaseRaycaster: base of GraphicRaycaster.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour { }
}
