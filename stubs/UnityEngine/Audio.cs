// Stand-in for the Unity engine: AudioSource, AudioClip and UnityEngine.Audio's AudioMixer (play state and values; no sound).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A sound clip named like its file; length in seconds (0 for a blank file).</summary>
    public class AudioClip : Object
    {
        public AudioClip()
        {
            frequency = 44100;
            channels = 2;
        }

        public float length { get; internal set; }
        public int frequency { get; internal set; }
        public int channels { get; internal set; }

        /// <summary>A clip read from a file: the length comes from a WAV header when there is one, else 0.</summary>
        internal static AudioClip FromFile(string path)
        {
            AudioClip clip = new AudioClip();
            clip.name = Path.GetFileNameWithoutExtension(path);
            try
            {
                byte[] data = File.ReadAllBytes(path);
                if (data.Length >= 44 && data[0] == 'R' && data[1] == 'I' && data[2] == 'F' && data[3] == 'F')
                {
                    int pos = 12;
                    int byteRate = 0;
                    while (pos + 8 <= data.Length)
                    {
                        string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
                        int size = BitConverter.ToInt32(data, pos + 4);
                        if (id == "fmt " && pos + 20 <= data.Length)
                        {
                            clip.channels = BitConverter.ToInt16(data, pos + 10);
                            clip.frequency = BitConverter.ToInt32(data, pos + 12);
                            byteRate = BitConverter.ToInt32(data, pos + 16);
                        }
                        else if (id == "data" && byteRate > 0)
                        {
                            clip.length = (float)size / byteRate;
                            break;
                        }
                        pos += 8 + Math.Max(0, size) + (size & 1);
                    }
                }
            }
            catch (IOException)
            {
            }
            return clip;
        }
    }

    /// <summary>Plays a clip for its length in real time (times pitch); a looping source keeps playing until stopped.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1.0f;
        [SerializeField] private float _pitch = 1.0f;
        [SerializeField] private bool _loop;
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private AudioMixerGroup _outputAudioMixerGroup;
        private bool _playing;
        private bool _paused;
        private float _time;
        private float _delay;
        private int _startFrame = -1;

        public AudioClip clip { get { return _clip; } set { _clip = value; } }
        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        public bool loop { get { return _loop; } set { _loop = value; } }
        public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return _outputAudioMixerGroup; } set { _outputAudioMixerGroup = value; } }
        public bool isPlaying { get { return _playing; } }

        public void Play()
        {
            PlayDelayed(0.0f);
        }

        public void PlayDelayed(float delay)
        {
            if (Object.IsDead(_clip))
            {
                _playing = false;
                return;
            }
            _playing = true;
            _paused = false;
            _time = 0.0f;
            _delay = Math.Max(0.0f, delay);
            _startFrame = Engine._frameCount;
        }

        /// <summary>Plays clip once over whatever this source plays; it does not change clip or isPlaying.</summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _time = 0.0f;
        }

        public void Pause()
        {
            if (_playing)
            {
                _playing = false;
                _paused = true;
            }
        }

        internal override bool Ticks { get { return true; } }

        internal override void EngineEnable()
        {
            if (_playOnAwake && !Object.IsDead(_clip))
            {
                Play();
            }
        }

        internal override void EngineDisable()
        {
            Stop();
        }

        internal override void EngineTick()
        {
            if (!_playing || _startFrame >= Engine._frameCount)
            {
                return;
            }
            if (Object.IsDead(_clip))
            {
                _playing = false;
                return;
            }
            float dt = Time.unscaledDeltaTime;
            if (_delay > 0.0f)
            {
                _delay -= dt;
                return;
            }
            _time += dt * Math.Abs(_pitch);
            float length = _clip.length;
            if (_time >= length)
            {
                if (_loop)
                {
                    _time = length > 0.0f ? _time % length : 0.0f;
                }
                else
                {
                    _playing = false;
                    _time = 0.0f;
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer named like its file; exposed parameters keep the values set (0 dB until set).</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>(StringComparer.Ordinal);
        private readonly Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>(StringComparer.Ordinal);

        /// <summary>The group at this path: one group named like the path's last part (the same object for the same path).</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string key = subPath ?? string.Empty;
            AudioMixerGroup group;
            // Any path yields one group here, created on first use. Unity returns an empty array
            // when no group of the mixer matches.
            if (!_groups.TryGetValue(key, out group))
            {
                string trimmed = key.TrimEnd('/');
                int slash = trimmed.LastIndexOf('/');
                group = new AudioMixerGroup(this, slash >= 0 ? trimmed.Substring(slash + 1) : trimmed);
                _groups[key] = group;
            }
            return new[] { group };
        }

        public bool SetFloat(string name, float value)
        {
            // Any name is accepted and true is returned. Unity returns false when the mixer
            // exposes no parameter of that name.
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            // A name that was never set reads as 0 and still returns true. Unity returns false for
            // a parameter that is not exposed.
            if (!_values.TryGetValue(name, out value))
            {
                value = 0.0f;
            }
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup()
        {
        }

        internal AudioMixerGroup(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; private set; }
    }
}
