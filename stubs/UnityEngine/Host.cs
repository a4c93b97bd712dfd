// Stand-in for the Unity engine: the world and its frame loop. Host exists only in this stand-in; it
// is what the player program (example/) drives in place of the Unity player.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static string pendingScene;
        internal static double time;
        static HashSet<KeyCode> queuedDown = new HashSet<KeyCode>(), queuedUp = new HashSet<KeyCode>();

        /// <summary>
        /// Every object in the world, in the order it was made.
        /// </summary>
        public static IEnumerable<GameObject> Objects => objects;

        public static string SceneName { get; private set; }

        /// <summary>
        /// The length of each frame in seconds: Time.deltaTime.
        /// </summary>
        public static double frameTime = 1.0 / 60;

        /// <summary>
        /// True once Application.Quit has been called.
        /// </summary>
        public static bool HasQuit { get; internal set; }

        /// <summary>
        /// The builder makes the scene's objects, as the scene file would hold them.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// The key's GetKeyDown (or GetKeyUp) is true during the next frame alone.
        /// </summary>
        public static void QueueKey(KeyCode key, bool down)
        {
            (down ? queuedDown : queuedUp).Add(key);
        }

        /// <summary>
        /// Runs one frame of frameTime: Start, Update, one step of each coroutine, then a pending scene load.
        /// </summary>
        public static void Frame()
        {
            time += frameTime;
            (keysDown, queuedDown) = (queuedDown, new HashSet<KeyCode>());
            (keysUp, queuedUp) = (queuedUp, new HashSet<KeyCode>());

            var scripts = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var script in scripts.Where(s => s.isActiveAndEnabled && !s.started)) {
                script.started = true;
                script.Send("Start");
            }
            foreach (var script in scripts.Where(s => s.started && s.isActiveAndEnabled)) {
                script.Send("Update");
            }
            foreach (var coroutine in coroutines.ToList()) {
                if (coroutines.Contains(coroutine) && !coroutine.routine.MoveNext()) {
                    coroutines.Remove(coroutine);
                }
            }

            if (pendingScene != null) {
                var kept = objects.Where(o => o.kept).ToList();
                objects.RemoveAll(o => !kept.Any(o.IsUnder));
                SceneName = pendingScene;
                pendingScene = null;
                scenes[SceneName]();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame; the name must have a registered builder, as a scene must be
        /// in the build's scene list.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!Host.scenes.ContainsKey(sceneName)) {
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            }
            Host.pendingScene = sceneName;
        }
    }
}
