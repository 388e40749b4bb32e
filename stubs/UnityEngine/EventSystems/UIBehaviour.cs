// Stand-in for UnityEngine.EventSystems.UIBehaviour: base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;

        // On a placeholder prefab, a part the prefab would have wired (by Unity's default child names) is found or made.
        protected T PrefabPart<T>(ref T field, string path) where T : Component
        {
            if (field == null && gameObject.IsPlaceholder)
            {
                Transform t = transform.Find(path);
                if (t != null) field = t as T ?? t.GetComponent<T>();
            }
            return field;
        }
    }
}
