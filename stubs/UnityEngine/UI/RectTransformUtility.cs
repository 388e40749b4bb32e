// Stand-in for UnityEngine.RectTransformUtility: screen points to a rect's local space (the screen is the world plane; no camera).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null) return false;
            Vector3 s = rect.lossyScale;
            if (s.x == 0f || s.y == 0f) return false;
            Vector3 v = Quaternion.Inverse(rect.rotation) * ((Vector3)screenPoint - rect.position);
            localPoint = new Vector2(v.x / s.x, v.y / s.y);
            return true;
        }
    }
}
