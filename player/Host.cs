using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The host's part: starts the engine stand-in with the scene table, steps frames, gives input
    /// and prints the text "screen". The player and the tests both go through it.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        static Vector3 s_mouse;
        static bool s_button;

        public static void Boot(string firstScene)
        {
            Engine.Reset();
            // The phone's file system (its camera folder) lies in the save folder unless set.
            if (Environment.GetEnvironmentVariable("UNITY_DEVICE_ROOT") == null)
                Environment.SetEnvironmentVariable("UNITY_DEVICE_ROOT", Application.persistentDataPath + "/device");
            s_mouse = Vector3.zero;
            s_button = false;
            Engine.SceneContent = SceneTable.RootsOf;
            Engine.Start(firstScene);
            Wait(0);
        }

        /// <summary>Runs frames of 1/30 s for that long (at least one frame).</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Engine.QuitRequested; ++i)
                Engine.Step(FrameTime);
        }

        public static bool Click(string path)
        {
            bool done = HostPointer.Click(Find(path));
            Wait(0);
            return done;
        }

        public static void Down()
        {
            s_button = true;
            Input.SetMouse(s_mouse, true);
            Wait(0);
        }

        public static void Up()
        {
            s_button = false;
            Input.SetMouse(s_mouse, false);
            Wait(0);
        }

        public static void Move(float x, float y)
        {
            s_mouse = new Vector3(x, y, 0);
            Input.SetMouse(s_mouse, s_button);
            Wait(0);
        }

        /// <summary>Mouse down at the first point, ten frames to the second, then up.</summary>
        public static void Swipe(float x1, float y1, float x2, float y2)
        {
            Move(x1, y1);
            Down();
            for (int i = 1; i <= 10; ++i)
                Move(x1 + (x2 - x1) * i / 10f, y1 + (y2 - y1) * i / 10f);
            Up();
        }

        /// <summary>
        /// Presses the named UI object, moves the mouse by DX, DY over ten frames, drags it by
        /// that much and lets go.
        /// </summary>
        public static bool Drag(string path, float dx, float dy)
        {
            GameObject go = Find(path);
            bool pressed = HostPointer.Down(go);
            Vector3 start = s_mouse;
            for (int i = 1; i <= 10; ++i)
                Move(start.x + dx * i / 10f, start.y + dy * i / 10f);
            bool dragged = HostPointer.Drag(go, new Vector2(dx, dy));
            HostPointer.Up(go);
            Wait(0);
            return pressed || dragged;
        }

        public static void Key(string keyCode)
        {
            Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), keyCode, true));
            Wait(0);
        }

        /// <summary>The phone's answer: a message to the bridge object of that name.</summary>
        public static void Native(string obj, string method, string arg = null)
        {
            GameObject go = GameObject.Find(obj);
            if (go == null)
                throw new ArgumentException("no active object '" + obj + "'");
            go.transform.SendMessage(method, arg ?? string.Empty);
            Wait(0);
        }

        /// <summary>
        /// The first active object whose hierarchy path is the given path or ends with it;
        /// "PATH#N" takes the Nth such object (1-based), for siblings of the same name.
        /// </summary>
        public static GameObject Find(string path)
        {
            int skip = 0;
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out skip))
                path = path.Substring(0, hash);
            skip = Math.Max(skip - 1, 0);
            string suffix = "/" + path.Trim('/');
            foreach (Transform root in Roots())
            {
                GameObject found = Find(root, "", suffix, ref skip);
                if (found != null)
                    return found;
            }
            throw new ArgumentException("no active object '" + path + "'");
        }

        static GameObject Find(Transform t, string parentPath, string suffix, ref int skip)
        {
            if (!t.gameObject.activeInHierarchy)
                return null;
            string path = parentPath + "/" + t.name;
            if (path.EndsWith(suffix, StringComparison.Ordinal) && skip-- == 0)
                return t.gameObject;
            for (int i = 0; i < t.childCount; ++i)
            {
                GameObject found = Find(t.GetChild(i), path, suffix, ref skip);
                if (found != null)
                    return found;
            }
            return null;
        }

        static List<Transform> Roots()
        {
            List<Transform> roots = new List<Transform>();
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                if (go.transform.parent == null)
                    roots.Add(go.transform);
            }
            return roots;
        }

        /// <summary>
        /// The text screen: the scene, then per active canvas the visible CanvasGroups (panels,
        /// nested ones indented) with the texts on them.
        /// </summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[").Append(Application.loadedLevelName).Append("]\n");
            foreach (Transform root in Roots())
                ShowCanvases(root, sb);
            List<string> sounds = new List<string>();
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            {
                string sound = source.clip != null ? source.clip.name + (source.mute || source.volume <= 0f ? " (muted)" : "") : null;
                if (sound != null && source.isPlaying && !sounds.Contains(sound))
                    sounds.Add(sound);
            }
            if (sounds.Count > 0)
                sb.Append("audio: ").Append(string.Join(", ", sounds)).Append('\n');
            return sb.ToString();
        }

        static void ShowCanvases(Transform t, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            if (t.GetComponent<Canvas>() != null)
            {
                ShowGroup(t, sb, 0, null);
                return;
            }
            for (int i = 0; i < t.childCount; ++i)
                ShowCanvases(t.GetChild(i), sb);
        }

        static void ShowGroup(Transform t, StringBuilder sb, int depth, CanvasGroup group)
        {
            List<string> texts = new List<string>();
            List<Transform> nested = new List<Transform>();
            CollectTexts(t, texts, nested, true);
            sb.Append(' ', depth * 2).Append(t.name);
            if (group != null && group.alpha < 1f)
                sb.Append(" (alpha ").Append(group.alpha.ToString("0.00", CultureInfo.InvariantCulture)).Append(")");
            if (group != null && !group.interactable)
                sb.Append(" (no input)");
            RectTransform rect = t as RectTransform;
            if (group != null && rect != null && rect.anchoredPosition != Vector2.zero)
                sb.Append(" at ").Append(rect.anchoredPosition.x.ToString("0", CultureInfo.InvariantCulture))
                    .Append(",").Append(rect.anchoredPosition.y.ToString("0", CultureInfo.InvariantCulture));
            if (texts.Count > 0)
                sb.Append(": ").Append(string.Join(" ", texts));
            sb.Append('\n');
            foreach (Transform child in nested)
                ShowGroup(child, sb, depth + 1, child.GetComponent<CanvasGroup>());
        }

        static void CollectTexts(Transform t, List<string> texts, List<Transform> nested, bool top)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            if (!top)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null)
                {
                    if (group.alpha > 0f)
                        nested.Add(t);
                    return;
                }
            }
            Text text = t.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                texts.Add("\"" + text.text.Replace("\n", " ") + "\"");
            for (int i = 0; i < t.childCount; ++i)
                CollectTexts(t.GetChild(i), texts, nested, false);
        }

        /// <summary>Runs one command line; false on quit (or when the game has quit).</summary>
        public static bool Execute(string commandLine)
        {
            string line = commandLine.Trim();
            if (line.Length == 0)
                return !Engine.QuitRequested;
            Console.WriteLine("> " + line);
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? line.Substring(words[0].Length).Trim() : "";
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "wait": Wait(Number(words, 1)); break;
                    case "click": if (!Click(rest)) Console.WriteLine("(not clickable)"); break;
                    case "down": Down(); break;
                    case "up": Up(); break;
                    case "move": Move(Number(words, 1), Number(words, 2)); break;
                    case "swipe": Swipe(Number(words, 1), Number(words, 2), Number(words, 3), Number(words, 4)); break;
                    case "drag":
                        string path = string.Join(" ", words, 1, words.Length - 3);
                        if (!Drag(path, Number(words, words.Length - 2), Number(words, words.Length - 1)))
                            Console.WriteLine("(not draggable)");
                        break;
                    case "key": Key(words[1]); break;
                    case "native":
                        string[] parts = line.Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
                        Native(parts[1], parts[2], parts.Length > 3 ? parts[3].Trim() : null);
                        break;
                    case "show": Console.Write(Show()); break;
                    case "quit": return false;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            return !Engine.QuitRequested;
        }

        static float Number(string[] words, int index)
        {
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }
    }
}
