// Stand-in for the Unity engine: ParticleSystem (play state, time, duration; no particles are drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays for startDelay + duration + startLifetime (the last particles dying out) and then stops, unless it loops.
    /// Time advances each frame from the frame after Play (scaled time unless main.useUnscaledTime).
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] internal float _duration = 5.0f;
        [SerializeField] internal bool _loop = true;
        [SerializeField] internal MinMaxCurve _startLifetime = new MinMaxCurve(5.0f);
        [SerializeField] internal MinMaxCurve _startDelay = new MinMaxCurve(0.0f);
        [SerializeField] internal bool _playOnAwake = true;
        [SerializeField] internal float _simulationSpeed = 1.0f;
        [SerializeField] internal bool _useUnscaledTime;

        private bool _playing;
        private bool _paused;
        private float _time;
        private int _startFrame = -1;
        private int _extraParticles;

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return _playing; } }

        private float TotalLength { get { return _startDelay.constant + _duration + _startLifetime.constant; } }

        private List<ParticleSystem> Systems(bool withChildren)
        {
            List<ParticleSystem> result = new List<ParticleSystem>();
            if (withChildren && !ReferenceEquals(_engineGameObject, null))
            {
                result.AddRange(GetComponentsInChildren<ParticleSystem>(true));
            }
            if (!result.Contains(this))
            {
                result.Insert(0, this);
            }
            return result;
        }

        public void Play()
        {
            Play(true);
        }

        /// <summary>Starts playing (from the start when stopped; goes on when paused).</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.PlaySelf();
            }
        }

        private void PlaySelf()
        {
            if (_playing)
            {
                return;
            }
            if (!_paused)
            {
                _time = 0.0f;
                _extraParticles = 0;
            }
            _playing = true;
            _paused = false;
            _startFrame = Engine._frameCount;
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps._playing = false;
                ps._paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    ps._extraParticles = 0;
                }
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps._playing)
                {
                    ps._playing = false;
                    ps._paused = true;
                }
            }
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            Simulate(t, withChildren, restart, true);
        }

        /// <summary>Advances the system by t seconds (from the start when restart) and leaves it paused there.</summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            // fixedTimeStep is ignored, and t times simulationSpeed is added in one step; in Unity
            // that argument decides whether the simulation advances in fixed time steps.
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (restart)
                {
                    ps._time = 0.0f;
                    ps._extraParticles = 0;
                }
                ps._time += t * ps._simulationSpeed;
                ps._playing = false;
                ps._paused = true;
            }
        }

        internal override bool Ticks { get { return true; } }

        internal override void EngineEnable()
        {
            if (_playOnAwake)
            {
                PlaySelf();
            }
        }

        internal override void EngineDisable()
        {
            _playing = false;
            _paused = false;
            _extraParticles = 0;
        }

        internal override void EngineTick()
        {
            if (!_playing || _startFrame >= Engine._frameCount)
            {
                return;
            }
            float dt = _useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            _time += dt * _simulationSpeed;
            if (!_loop && _time >= TotalLength)
            {
                _time = TotalLength;
                _playing = false;
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode _mode;
            [SerializeField] private float _constantMin;
            [SerializeField] private float _constantMax;
            [SerializeField] private float _curveMultiplier;

            public MinMaxCurve(float constant)
            {
                _mode = ParticleSystemCurveMode.Constant;
                _constantMin = constant;
                _constantMax = constant;
                _curveMultiplier = constant;
            }

            public float constant
            {
                get { return _constantMax; }
                set
                {
                    _constantMax = value;
                    _constantMin = value;
                }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>The main settings; a view of the system, so setting a property changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public float duration { get { return _ps._duration; } set { _ps._duration = value; } }
            public bool loop { get { return _ps._loop; } set { _ps._loop = value; } }
            public MinMaxCurve startLifetime { get { return _ps._startLifetime; } set { _ps._startLifetime = value; } }
            public bool playOnAwake { get { return _ps._playOnAwake; } set { _ps._playOnAwake = value; } }
        }
    }
}
