// Stand-in for UnityEngine.Input (engine not available here): a one-finger touch and mouse button 0 as the host delivers
// them (Engine.SetPointer); there is no keyboard.
namespace UnityEngine
{
    public static class Input
    {
        internal static Touch? touch;
        internal static bool mouseHeld;
        internal static bool mouseUp;
        internal static Vector3 mouse;

        public static int touchCount => touch.HasValue ? 1 : 0;
        public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
        public static Vector3 mousePosition => mouse;

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return touch.Value;
        }

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => false;

        // After each frame: an ended touch is gone, a held one is stationary.
        internal static void EndFrame()
        {
            if (touch.HasValue)
            {
                Touch t = touch.Value;
                touch = t.phase == TouchPhase.Ended ? (Touch?)null : new Touch { position = t.position, phase = TouchPhase.Stationary };
            }
            mouseUp = false;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
