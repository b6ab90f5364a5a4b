// Stand-in for the Unity engine: legacy Animation, AnimationState and AnimationClip (play state and time; nothing is animated).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A named clip; views set its length (default 0, so playing it ends the next frame).</summary>
    public class AnimationClip : Object
    {
        public AnimationClip()
        {
            frameRate = 60.0f;
            // legacy starts true here, so a clip made in code can play in an Animation straight
            // away; in Unity a new AnimationClip is not legacy until this is set.
            legacy = true;
        }

        /// <summary>
        /// Unity's AnimationClip has no constructor taking a name and a length, and its length is
        /// read-only, coming from the clip's curves; here the view gives the length directly.
        /// </summary>
        public AnimationClip(string name, float length) : this()
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; set; }
        public float frameRate { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
    }

    /// <summary>The play state of one clip in an Animation: time, speed, wrap mode, whether it plays.</summary>
    [Serializable]
    public class AnimationState
    {
        [SerializeField] internal string _engineName;
        [SerializeField] internal AnimationClip _clip;
        [SerializeField] internal float _speed = 1.0f;
        [SerializeField] internal float _time;
        [SerializeField] internal bool _engineEnabled;
        [SerializeField] internal WrapMode _wrapMode = WrapMode.Default;
        [SerializeField] internal int _layer;
        [SerializeField] internal int _startFrame = -1;

        public float length { get { return Object.IsDead(_clip) ? 0.0f : _clip.length; } }

        /// <summary>time / length (0 for a clip of length 0).</summary>
        public float normalizedTime
        {
            get
            {
                float l = length;
                return l > 0.0f ? _time / l : 0.0f;
            }
            set
            {
                float t = value * length;
                _time = float.IsNaN(t) || float.IsInfinity(t) ? 0.0f : t;
            }
        }

        public bool enabled
        {
            get { return _engineEnabled; }
            set
            {
                _engineEnabled = value;
                if (value)
                {
                    _startFrame = Engine._frameCount;
                }
            }
        }

        public WrapMode wrapMode
        {
            get { return _wrapMode; }
            set { _wrapMode = value; }
        }
    }

    /// <summary>
    /// Plays clips by name. A playing state's time advances by Time.deltaTime x speed each frame (from the frame after
    /// Play); a clip that is not looping stops when its time reaches its length.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] private AnimationClip _clip;
        [SerializeField] private List<AnimationState> _states = new List<AnimationState>();
        [SerializeField] private bool _playAutomatically = true;
        [SerializeField] private WrapMode _wrapMode = WrapMode.Default;

        public AnimationClip clip
        {
            get { return _clip; }
            set
            {
                _clip = value;
                if (!Object.IsDead(value) && Find(value.name) == null)
                {
                    AddClip(value, value.name);
                }
            }
        }

        public bool playAutomatically
        {
            get { return _playAutomatically; }
            set { _playAutomatically = value; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in _states)
                {
                    if (s._engineEnabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public AnimationState this[string name] { get { return Find(name); } }

        private AnimationState Find(string name)
        {
            foreach (AnimationState s in _states)
            {
                if (s._engineName == name)
                {
                    return s;
                }
            }
            return null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (Object.IsDead(clip))
            {
                return;
            }
            AnimationState existing = Find(newName);
            if (existing != null)
            {
                existing._clip = clip;
                return;
            }
            _states.Add(new AnimationState { _engineName = newName, _clip = clip });
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (Object.IsDead(_clip))
            {
                return false;
            }
            return Play(_clip.name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        /// <summary>Plays the named clip from its current time (0 unless set), stopping the others; false when there is no such clip.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                Debug.LogWarning(string.Format("The animation state {0} could not be played because it couldn't be found!", animation));
                return false;
            }
            foreach (AnimationState s in _states)
            {
                if (!ReferenceEquals(s, state) && (mode == PlayMode.StopAll || s._layer == state._layer))
                {
                    s._engineEnabled = false;
                    s._time = 0.0f;
                }
            }
            if (!state._engineEnabled)
            {
                state.enabled = true;
            }
            return true;
        }

        /// <summary>Stops every clip and rewinds it.</summary>
        public void Stop()
        {
            foreach (AnimationState s in _states)
            {
                s._engineEnabled = false;
                s._time = 0.0f;
            }
        }

        /// <summary>Nothing is posed.</summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return _states.ToArray().GetEnumerator();
        }

        internal override bool Ticks { get { return true; } }

        internal override void EngineEnable()
        {
            if (_playAutomatically && !Object.IsDead(_clip))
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
            if (!_engineEnabled)
            {
                return;
            }
            foreach (AnimationState s in _states.ToArray())
            {
                if (!s._engineEnabled || s._startFrame >= Engine._frameCount)
                {
                    continue;
                }
                s._time += Time.deltaTime * s._speed;
                float length = s.length;
                WrapMode mode = s._wrapMode != WrapMode.Default ? s._wrapMode : _wrapMode != WrapMode.Default ? _wrapMode : (Object.IsDead(s._clip) ? WrapMode.Default : s._clip.wrapMode);
                switch (mode)
                {
                    case WrapMode.Loop:
                    case WrapMode.PingPong:
                        if (length > 0.0f && s._time >= length)
                        {
                            s._time %= length;
                        }
                        break;
                    case WrapMode.ClampForever:
                        if (s._time > length)
                        {
                            s._time = length;
                        }
                        break;
                    default:
                        if ((s._speed >= 0.0f && s._time >= length) || (s._speed < 0.0f && s._time <= 0.0f))
                        {
                            s._engineEnabled = false;
                            s._time = 0.0f;
                        }
                        break;
                }
            }
        }
    }
}
