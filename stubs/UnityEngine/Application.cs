// Stand-in for the game engine: the frame loop, time, input, the log, quitting and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The host's side: set once a script has asked the program to end.</summary>
        public static bool QuitRequested;

        public static void Quit()
        {
            QuitRequested = true;
        }

        /// <summary>The host's side: runs one frame; then the destroyed objects go, then a requested scene loads.</summary>
        public static void RunFrame()
        {
            Input.NextFrame();
            foreach (Component component in Object.FindObjectsOfType<Component>().Where(c => !c._started && c._awake))
            {
                component._started = true;
                component.Send("Start");
            }
            Rigidbody.Simulate();
            foreach (Component component in Object.FindObjectsOfType<Component>().Where(c => c._started)) component.Send("Update");
            foreach (Component component in Object.FindObjectsOfType<Component>().Where(c => c._started)) component.Send("LateUpdate");
            foreach (GameObject gameObject in Object._destroyed.ToList()) gameObject.Remove();
            Object._destroyed.Clear();
            string scene = SceneManager._requested;
            if (scene == null) return;
            SceneManager._requested = null;
            foreach (GameObject gameObject in GameObject._all.Where(g => g.Live && g.transform.parent == null).ToList()) gameObject.Remove();
            GameObject._all.Clear();
            SceneManager.Build(scene);
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode { Space, A, D, P, R, S, W, Escape }

    public static class Input
    {
        /// <summary>The host's side: the keys that the host holds down.</summary>
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();

        private static HashSet<KeyCode> _last = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();

        internal static void NextFrame()
        {
            _down = new HashSet<KeyCode>(Held.Except(_last));
            _last = new HashSet<KeyCode>(Held);
        }

        public static bool GetKey(KeyCode key) => Held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's side: the scenes' names in build order, and what builds a scene by its name.</summary>
        public static string[] BuildOrder;

        public static Action<string> Build;

        internal static string _requested;

        public static void LoadScene(string name)
        {
            _requested = name;
        }

        public static void LoadScene(int index)
        {
            _requested = BuildOrder[index];
        }
    }
}
