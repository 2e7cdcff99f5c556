// Stands in for Unity's engine: the immediate-mode GUI notes what it draws and answers the frame's tap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum TextAnchor {
        MiddleLeft = 3,
        MiddleCenter = 4
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class RectOffset {
        public int left;
        public int top;
        public int bottom;
    }

    public class GUIStyleState {
        public Texture2D background;
        public Color textColor;
    }

    /// <summary>
    /// A plain holder: nothing is painted.
    /// </summary>
    public class GUIStyle {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState onActive = new GUIStyleState();
        public int fontSize;
        public Vector2 contentOffset;
        public TextAnchor alignment;
        public Font font;
        public RectOffset padding = new RectOffset();
        public float fixedWidth;
    }

    public class GUISkin {
        public GUIStyle verticalScrollbar = new GUIStyle();
        public GUIStyle verticalScrollbarThumb = new GUIStyle();
    }

    public static class GUI {
        /// <summary>
        /// A control drawn in the last frame: its kind (box, label, button), place and text.
        /// </summary>
        public class Control {
            public string kind;
            public Rect rect;
            public string text;
        }

        public static readonly List<Control> drawn = new List<Control>();
        public static GUISkin skin;
        internal static Vector2? tap;
        internal static bool taken;

        public static void Box(Rect position, string text, GUIStyle style) {
            drawn.Add(new Control { kind = "box", rect = position, text = text });
        }

        public static void Label(Rect position, string text, GUIStyle style) {
            drawn.Add(new Control { kind = "label", rect = position, text = text });
        }

        /// <summary>
        /// True when the frame's tap lies in the rect and no button drawn before took it.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) {
            drawn.Add(new Control { kind = "button", rect = position, text = text });
            if (tap == null || taken) {
                return false;
            }
            Vector2 at = tap.Value;
            taken = at.x >= position.x && at.x < position.x + position.width && at.y >= position.y && at.y < position.y + position.height;
            return taken;
        }
    }

    public class GUILayoutOption {
        internal float width;
        internal float height;
    }

    /// <summary>
    /// Lays controls out in one column, from the area's top-left down.
    /// </summary>
    public static class GUILayout {
        private static Vector2 cursor;

        public static void BeginArea(Rect screenRect) {
            cursor = new Vector2(screenRect.x, screenRect.y);
        }

        public static void EndArea() {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition) {
            return scrollPosition;
        }

        public static void EndScrollView() {
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) {
            return GUI.Button(Next(options), text, style);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) {
            GUI.Label(Next(options), text, style);
        }

        public static void Space(float pixels) {
            cursor.y += pixels;
        }

        public static GUILayoutOption Width(float width) {
            return new GUILayoutOption { width = width };
        }

        public static GUILayoutOption Height(float height) {
            return new GUILayoutOption { height = height };
        }

        private static Rect Next(GUILayoutOption[] options) {
            Rect rect = new Rect(cursor.x, cursor.y, options.Sum(option => option.width), options.Sum(option => option.height));
            cursor.y += rect.height;
            return rect;
        }
    }
}
