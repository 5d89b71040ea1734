// Stands in for the Unity engine: the immediate-mode GUI (GUI, GUIUtility, GUIContent, GUIStyle). Nothing is drawn:
// each call is recorded with its screen rect for Runner.Look, and buttons are hit-tested against the mouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class GUIContent
    {
        [SerializeField] string m_Text = "";

        internal GUIContent() { }
        public GUIContent(string text) { m_Text = text; }

        public string text { get => m_Text; set => m_Text = value; }
    }

    [Serializable]
    public class GUIStyleState
    {
        [SerializeField] Color m_TextColor = Color.black;

        public Color textColor { get => m_TextColor; set => m_TextColor = value; }
    }

    [Serializable]
    public class GUIStyle
    {
        const float CharWidth = 8f;
        const float LineHeight = 16f;

        [SerializeField] GUIStyleState m_Normal = new GUIStyleState();
        [SerializeField] float m_FixedWidth;
        [SerializeField] float m_FixedHeight;

        public GUIStyle() { }

        public GUIStyleState normal => m_Normal;
        public float fixedWidth { get => m_FixedWidth; set => m_FixedWidth = value; }
        public float fixedHeight { get => m_FixedHeight; set => m_FixedHeight = value; }

        // A fixed character cell: 8 px per character of the longest line, 16 px per line; fixed sizes win.
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content?.text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            float width = m_FixedWidth > 0f ? m_FixedWidth : longest * CharWidth;
            float height = m_FixedHeight > 0f ? m_FixedHeight : lines.Length * LineHeight;
            return new Vector2(width, height);
        }
    }

    public static class GUIUtility
    {
        // GUI.matrix = T(pivot) * S(scale) * T(-pivot) * GUI.matrix
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            GUI.scaleX *= scale.x;
            GUI.scaleY *= scale.y;
            GUI.moveX = scale.x * GUI.moveX + pivotPoint.x - scale.x * pivotPoint.x;
            GUI.moveY = scale.y * GUI.moveY + pivotPoint.y - scale.y * pivotPoint.y;
        }
    }

    public static class GUI
    {
        // GUI.matrix as scale + translation (all the game uses), and the open groups' offsets.
        internal static float scaleX = 1f, scaleY = 1f, moveX, moveY;
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 groupOffset;

        internal static readonly List<Shown> drawn = new List<Shown>();

        internal static void ResetMatrix()
        {
            scaleX = scaleY = 1f;
            moveX = moveY = 0f;
            groups.Clear();
            groupOffset = new Vector2(0f, 0f);
        }

        public static void Label(Rect position, string text) => Record("label", position, text);
        /// <summary>
        /// The style is ignored here, as in every styled overload: Unity draws with the given
        /// style, but this stub only records the kind, text and rect.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Record("label", position, text);
        public static void Label(Rect position, GUIContent content) => Record("label", position, content?.text);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Record("label", position, content?.text);
        public static void Label(Rect position, Texture image) => Record("texture", position, null);

        public static void Box(Rect position, string text, GUIStyle style) => Record("box", position, text);
        public static void Box(Rect position, GUIContent content, GUIStyle style) => Record("box", position, content?.text);
        public static void Box(Rect position, Texture image, GUIStyle style) => Record("texture", position, null);

        public static void DrawTexture(Rect position, Texture image) => Record("texture", position, null);

        public static bool Button(Rect position, string text, GUIStyle style) => Pressed(Record("button", position, text));
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => Pressed(Record("button", position, content?.text));

        public static void BeginGroup(Rect position)
        {
            groups.Push(groupOffset);
            groupOffset = new Vector2(groupOffset.x + position.x, groupOffset.y + position.y);
        }

        public static void EndGroup()
        {
            if (groups.Count == 0)
            {
                Runner.AddEvent("error: GUI.EndGroup without a matching BeginGroup");
                return;
            }
            groupOffset = groups.Pop();
        }

        // Screen rect (y down) of a GUI rect, through the open groups and the matrix.
        static Rect ToScreen(Rect r) => new Rect(
            scaleX * (r.x + groupOffset.x) + moveX,
            scaleY * (r.y + groupOffset.y) + moveY,
            scaleX * r.width,
            scaleY * r.height);

        static Rect Record(string kind, Rect position, string text)
        {
            Rect screen = ToScreen(position);
            var up = new Rect(screen.x, Screen.Height - screen.y - screen.height, screen.width, screen.height);
            drawn.Add(new Shown
            {
                Kind = kind,
                Text = text,
                Rect = up,
                Point = new Vector2(up.x + up.width / 2f, up.y + up.height / 2f)
            });
            return screen;
        }

        // A button fires when the left button went up inside it this frame.
        static bool Pressed(Rect screen)
        {
            // Any left-button release inside the rect counts, even when the press began elsewhere,
            // and overlapping buttons all report it in the same frame; Unity fires only the button
            // that also took the press, and then uses up the event.
            if (!Input.GetMouseButtonUp(0)) return false;
            Vector3 mouse = Input.mousePosition;
            var point = new Vector3(mouse.x, Screen.Height - mouse.y, 0f);
            float x0 = Math.Min(screen.x, screen.x + screen.width), x1 = Math.Max(screen.x, screen.x + screen.width);
            float y0 = Math.Min(screen.y, screen.y + screen.height), y1 = Math.Max(screen.y, screen.y + screen.height);
            return point.x >= x0 && point.x < x1 && point.y >= y0 && point.y < y1;
        }
    }
}
