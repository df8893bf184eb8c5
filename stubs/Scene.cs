// Stand-in for the Unity engine's player loop: the host side that the example and the tests
// drive. It runs one frame at a time, holds keys, clicks buttons, shows the buttons drawn and
// unloads the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Scene
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        private static List<IEnumerator> _coroutines = new List<IEnumerator>();
        private static HashSet<KeyCode> _nextKeys = new HashSet<KeyCode>();
        private static string _nextClick;
        private static int _frames;

        // The buttons drawn by the last frame's OnGUI, in the order drawn.
        public static IReadOnlyList<string> Buttons => GUILayout.buttons;

        public static void HoldKeys(params KeyCode[] keys)
        {
            _nextKeys = new HashSet<KeyCode>(keys);
        }

        public static void Click(string label)
        {
            _nextClick = label;
        }

        // Start on each new script, then Update, then the coroutines waiting on a frame, in the
        // order they were started, then OnGUI.
        public static void RunFrame()
        {
            Time.time = ++_frames * FrameTime;
            Input.heldBefore = Input.held;
            Input.held = _nextKeys;
            _nextKeys = new HashSet<KeyCode>();

            foreach (var script in scripts.ToArray().Where(s => !s.started && s))
            {
                script.started = true;
                Call(script, "Start");
            }
            CallStarted("Update");

            var due = _coroutines;
            _coroutines = new List<IEnumerator>();
            foreach (var routine in due)
                Resume(routine);

            GUILayout.buttons = new List<string>();
            GUILayout.clicked = _nextClick;
            _nextClick = null;
            CallStarted("OnGUI");
            GUILayout.clicked = null;
        }

        public static void Unload()
        {
            foreach (var root in objects.Where(o => o.transform.parent is null).ToArray())
                Destroy(root);
            _coroutines.Clear();
            _frames = 0;
            Time.time = 0;
            Input.held.Clear();
            _nextKeys.Clear();
            _nextClick = null;
            GUILayout.buttons = new List<string>();
        }

        internal static void Destroy(GameObject gameObject)
        {
            if (gameObject.destroyed)
                return;
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (var script in gameObject.components.OfType<MonoBehaviour>())
            {
                scripts.Remove(script);
                Call(script, "OnDisable");
                Call(script, "OnDestroy");
            }
            foreach (var child in gameObject.transform.children.ToArray())
                Destroy(child.gameObject);
            gameObject.transform.parent = null;
        }

        // Runs the coroutine to its next yield, and keeps it for the next frame if it yielded.
        internal static void Resume(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    _coroutines.Add(routine);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private static void CallStarted(string method)
        {
            foreach (var script in scripts.ToArray().Where(s => s.started && s))
                Call(script, method);
        }

        // As the engine does, finds the script's method by name even where it is private, and
        // logs what it throws as an error.
        private static void Call(MonoBehaviour script, string method)
        {
            var found = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                found?.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
