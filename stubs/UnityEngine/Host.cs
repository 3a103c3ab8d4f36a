// Stand-in for Unity: the host side, not Unity API, for the start (example/) and the tests alone: scenes, running
// frames, tapping, dragging, pressing OnGUI buttons, the camera picture, the screen size, the phone's Java side and a
// print of what the screen shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        static readonly object printLock = new object();

        /// <summary>Where logs, sounds and the phone's answers are printed.</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Receives every call that the game makes on the phone's current activity.</summary>
        public static Action<string, object[]> AndroidHandler = (method, args) => { };

        /// <summary>The picture the camera sees now, 640×480.</summary>
        public static Color32[] CameraPicture = Blank();

        public static Color32[] Blank()
        {
            return Enumerable.Repeat(new Color32(128, 128, 128, 255), 640 * 480).ToArray();
        }

        internal static void Print(string line) { lock (printLock) Output(line); }
        internal static void AndroidCall(string method, object[] args) { AndroidHandler(method, args); }

        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

        /// <summary>Builds a scene as the player's first one.</summary>
        public static void LoadScene(string name) { Engine.BuildScene(name); }

        /// <summary>Runs an action at the end of the next frame, as an answer from the phone would arrive.</summary>
        public static void Later(Action action) { Engine.endOfFrame.Add(action); }

        public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

        public static void RunSeconds(float seconds)
        {
            var clock = Stopwatch.StartNew();
            do Engine.Frame(); while (clock.Elapsed.TotalSeconds < seconds);
        }

        /// <summary>Runs frames until the condition holds; false if it still fails after the given seconds.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                Engine.Frame();
            }
            return true;
        }

        /// <summary>Every object of the scene, the active ones first, by its whole path or the end of it.</summary>
        public static GameObject Find(string path)
        {
            path = path.Trim('/');
            return All().Where(g => PathOf(g) == path || PathOf(g).EndsWith("/" + path))
                .OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
        }

        /// <summary>Taps a Button, Toggle or pointer-click handler; only when active and interactable.</summary>
        public static bool Tap(string path)
        {
            var go = Find(path);
            if (go == null || !go.activeInHierarchy) return false;
            bool done = false;
            foreach (var c in go.components.ToList())
            {
                if (c is Button b && b.interactable) { Engine.Guard(() => b.onClick.Invoke()); done = true; }
                else if (c is Toggle t && t.interactable) { Engine.Guard(() => t.isOn = !t.isOn); done = true; }
                else if (c is IPointerClickHandler h) { Engine.Guard(() => h.OnPointerClick(new PointerEventData())); done = true; }
            }
            return done;
        }

        /// <summary>Drags a ScrollRect to a normalized position, horizontally where it scrolls that way.</summary>
        public static bool Drag(string path, float position)
        {
            var go = Find(path);
            var scroll = go == null || !go.activeInHierarchy ? null : go.GetComponent<ScrollRect>();
            if (scroll == null) return false;
            var data = new PointerEventData();
            foreach (var h in go.GetComponents<IBeginDragHandler>()) Engine.Guard(() => h.OnBeginDrag(data));
            if (scroll.horizontal) scroll.horizontalNormalizedPosition = position; else scroll.verticalNormalizedPosition = position;
            foreach (var h in go.GetComponents<IDragHandler>()) Engine.Guard(() => h.OnDrag(data));
            foreach (var h in go.GetComponents<IEndDragHandler>()) Engine.Guard(() => h.OnEndDrag(data));
            return true;
        }

        /// <summary>Presses the OnGUI button with that text on the next frame; false if the last frame drew none.</summary>
        public static bool PressGui(string text)
        {
            if (!GUI.lastFrame.Contains("button: " + text)) return false;
            GUI.pressed = text;
            return true;
        }

        /// <summary>Each active object that shows something, with its path, then this frame's OnGUI labels and buttons.</summary>
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            foreach (var go in All().Where(g => g.activeInHierarchy))
            {
                var shown = new List<string>();
                foreach (var c in go.components)
                {
                    if (c is Behaviour bh && !bh.enabled) continue;
                    if (c is Text text) shown.Add("\"" + text.text + "\"");
                    else if (c is Image image) shown.Add("image " + (image.sprite == null ? "(none)" : image.sprite.name));
                    else if (c is Slider slider) shown.Add("slider " + slider.value.ToString("0.00"));
                    else if (c is Toggle toggle) shown.Add("toggle " + (toggle.isOn ? "on" : "off"));
                    else if (c is Renderer r) shown.Add(r.material.mainTexture == null ? "texture (none)" : "texture " + r.material.mainTexture.width + "x" + r.material.mainTexture.height);
                    if (c is Button button) shown.Add(button.interactable ? "[button]" : "[button, off]");
                }
                if (shown.Count > 0) sb.AppendLine(PathOf(go) + ": " + string.Join(" ", shown));
            }
            foreach (var g in GUI.lastFrame) sb.AppendLine("gui " + g);
            return sb.ToString();
        }

        /// <summary>Destroys every object, kept ones too, and forgets the scenes: a fresh player for the next test.</summary>
        public static void Reset()
        {
            foreach (var root in Engine.roots.ToList()) Engine.DestroyNow(root);
            Engine.roots.Clear();
            Engine.behaviours.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.endOfFrame.Clear();
            Engine.scenes.Clear();
            Engine.frame = 0; // the next player's first frame takes 1/60 s, not the time since this player's last one
            GUI.lastFrame.Clear();
            GUI.pressed = null;
            CameraPicture = Blank();
            SetScreenSize(1080, 1920);
        }

        static IEnumerable<GameObject> All()
        {
            foreach (var root in Engine.roots.ToList())
                foreach (var go in Walk(root)) yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Walk(child.gameObject)) yield return g;
        }

        public static string PathOf(GameObject go)
        {
            var t = go.transform;
            string path = t.name;
            for (t = t.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }
    }
}
