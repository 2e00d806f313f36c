// Stand-in for the Unity engine's sound, microphones, renderers, animators, particles and UI text, not the engine:
// microphones are WAV files given by the host; the rest only keep their state, for the host's `show` and for tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Microphone
    {
        static readonly Dictionary<string, string> files = new Dictionary<string, string>();
        static readonly Dictionary<string, AudioClip> started = new Dictionary<string, AudioClip>();

        public static string[] devices { get; private set; } = new string[0];

        /// <summary>Each WAV file is one device, named as the file without its extension.</summary>
        internal static void Use(string[] wavFiles)
        {
            files.Clear();
            started.Clear();
            foreach (var path in wavFiles) files[Path.GetFileNameWithoutExtension(path)] = path;
            devices = files.Keys.ToArray();
        }

        /// <summary>
        /// The clip records the device's sound, looped, in step with game time from now on. A device whose file
        /// can't be read fails to start: null, and it isn't recording.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            AudioClip sound;
            try { sound = Read(files[deviceName]); }
            catch (Exception e) { Debug.Log("Starting microphone " + deviceName + " failed: " + e.Message); return null; }
            return started[deviceName] = new AudioClip { name = deviceName, samples = sound.samples, rate = sound.rate, start = Host.frame };
        }

        public static bool IsRecording(string deviceName) => started.ContainsKey(deviceName);

        /// <summary>The sample the recording has reached in its loop, counting from 1.</summary>
        public static int GetPosition(string deviceName) =>
            started.TryGetValue(deviceName, out var clip) ? clip.Recorded % clip.samples.Length + 1 : 0;

        /// <summary>Reads the first channel of a 16-bit PCM WAV file.</summary>
        static AudioClip Read(string path)
        {
            var bytes = File.ReadAllBytes(path);
            int channels = 1, rate = 44100;
            for (int at = 12; at + 8 <= bytes.Length;)
            {
                string chunk = Encoding.ASCII.GetString(bytes, at, 4);
                int length = Math.Min(BitConverter.ToInt32(bytes, at + 4), bytes.Length - at - 8);
                if (chunk == "fmt ") { channels = BitConverter.ToInt16(bytes, at + 10); rate = BitConverter.ToInt32(bytes, at + 12); }
                if (chunk == "data")
                {
                    var samples = new float[Math.Max(1, length / 2 / channels)];
                    for (int i = 0; i < length / 2 / channels; i++) samples[i] = BitConverter.ToInt16(bytes, at + 8 + i * 2 * channels) / 32768f;
                    return new AudioClip { samples = samples, rate = rate };
                }
                at += 8 + length + (length & 1);
            }
            throw new InvalidDataException(path + " has no WAV data");
        }
    }

    public class AudioClip : Object
    {
        internal float[] samples;
        internal int rate, start;
        /// <summary>How many samples the device has given since the clip started.</summary>
        internal int Recorded => (int)((Host.frame - start) * (long)rate / 60);
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        /// <summary>The last samples.Length samples up to now, times the volume; zeros when stopped or without clip.</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (!isPlaying || clip == null) return;
            int length = clip.samples.Length, end = clip.Recorded;
            for (int i = 0; i < samples.Length; i++)
                samples[i] = clip.samples[((end - samples.Length + i) % length + length) % length] * volume;
        }
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer { }

    public class Sprite : Object { }

    public class Animator : Component
    {
        public string trigger;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) => trigger = name;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Font : Object
    {
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font { name = fontname };
    }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Font font;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }
}
