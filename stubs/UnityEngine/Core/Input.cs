// Stand-in for UnityEngine.Input and Touch: the host has no touch screen or mouse; it drives the UI through event handlers instead.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }

    public static class Input
    {
        public static int touchCount => 0;

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }
}
