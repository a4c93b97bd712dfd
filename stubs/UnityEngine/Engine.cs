// Stand-in for the Unity engine: time, keys, sound, cameras, the application and the attributes.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => (float)Host.frameTime;

        public static float time => (float)Host.time;
    }

    public enum KeyCode { W, A, S, D, T, Y, Space }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);

        public static bool GetKeyUp(KeyCode key) => Host.keysUp.Contains(key);
    }

    public static class Application
    {
        public static void Quit()
        {
            Host.HasQuit = true;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Has no speaker: each sound is a line of the console.
    /// </summary>
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Unity plays the source's assigned clip; this stub prints the object's name instead, and
        /// PlayOneShot prints the clip's name.
        /// </summary>
        public void Play()
        {
            Console.WriteLine("sound: " + gameObject.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Camera : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class TextArea : PropertyAttribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
