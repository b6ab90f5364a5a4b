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
        [SerializeField] internal MinMaxCurve _startSpeed = new MinMaxCurve(5.0f);
        [SerializeField] internal MinMaxCurve _startSize = new MinMaxCurve(1.0f);
        [SerializeField] internal MinMaxCurve _startRotation = new MinMaxCurve(0.0f);
        [SerializeField] internal MinMaxCurve _gravityModifier = new MinMaxCurve(0.0f);
        [SerializeField] internal MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        [SerializeField] internal bool _playOnAwake = true;
        [SerializeField] internal float _simulationSpeed = 1.0f;
        [SerializeField] internal bool _useUnscaledTime;
        [SerializeField] internal int _maxParticles = 1000;
        [SerializeField] internal ParticleSystemSimulationSpace _simulationSpace = ParticleSystemSimulationSpace.Local;
        [SerializeField] internal bool _emissionEnabled = true;
        [SerializeField] internal MinMaxCurve _rateOverTime = new MinMaxCurve(10.0f);

        private bool _playing;
        private bool _paused;
        private float _time;
        private int _startFrame = -1;
        private int _extraParticles;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPlaying { get { return _playing; } }
        public bool isPaused { get { return _paused; } }
        public bool isStopped { get { return !_playing && !_paused; } }
        public bool isEmitting { get { return _playing && (_loop || _time < _startDelay.constant + _duration); } }

        public float time
        {
            get { return _time; }
            set { _time = Math.Max(0.0f, value); }
        }

        public float duration { get { return _duration; } }

        private float TotalLength { get { return _startDelay.constant + _duration + _startLifetime.constant; } }

        public int particleCount
        {
            get
            {
                if (isStopped)
                {
                    return 0;
                }
                if (!_emissionEnabled)
                {
                    return Math.Min(_maxParticles, _extraParticles);
                }
                float emitting = Math.Min(_time, Math.Min(_duration, _startLifetime.constant));
                int n = (int)(emitting * _rateOverTime.constant) + _extraParticles;
                return Math.Max(0, Math.Min(_maxParticles, n));
            }
        }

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

        public void Stop(bool withChildren)
        {
            Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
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

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps._extraParticles = 0;
            }
        }

        public void Simulate(float t)
        {
            Simulate(t, true, true, true);
        }

        public void Simulate(float t, bool withChildren)
        {
            Simulate(t, withChildren, true, true);
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            Simulate(t, withChildren, restart, true);
        }

        /// <summary>Advances the system by t seconds (from the start when restart) and leaves it paused there.</summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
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

        public void Emit(int count)
        {
            _extraParticles += Math.Max(0, count);
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps._playing || (ps._paused && (ps._loop || ps._time < ps.TotalLength)))
                {
                    return true;
                }
            }
            return false;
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

            public MinMaxCurve(float min, float max)
            {
                _mode = ParticleSystemCurveMode.TwoConstants;
                _constantMin = min;
                _constantMax = max;
                _curveMultiplier = max;
            }

            public ParticleSystemCurveMode mode
            {
                get { return _mode; }
                set { _mode = value; }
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

            public float constantMin
            {
                get { return _constantMin; }
                set { _constantMin = value; }
            }

            public float constantMax
            {
                get { return _constantMax; }
                set { _constantMax = value; }
            }

            public float curveMultiplier
            {
                get { return _curveMultiplier; }
                set { _curveMultiplier = value; }
            }

            public float Evaluate(float time)
            {
                return _mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(_constantMin, _constantMax, 0.5f) : _constantMax;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private Color _colorMin;
            [SerializeField] private Color _colorMax;

            public MinMaxGradient(Color color)
            {
                _colorMin = color;
                _colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                _colorMin = min;
                _colorMax = max;
            }

            public Color color
            {
                get { return _colorMax; }
                set
                {
                    _colorMax = value;
                    _colorMin = value;
                }
            }

            public Color colorMin
            {
                get { return _colorMin; }
                set { _colorMin = value; }
            }

            public Color colorMax
            {
                get { return _colorMax; }
                set { _colorMax = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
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
            public MinMaxCurve startDelay { get { return _ps._startDelay; } set { _ps._startDelay = value; } }
            public MinMaxCurve startSpeed { get { return _ps._startSpeed; } set { _ps._startSpeed = value; } }
            public MinMaxCurve startSize { get { return _ps._startSize; } set { _ps._startSize = value; } }
            public MinMaxCurve startRotation { get { return _ps._startRotation; } set { _ps._startRotation = value; } }
            public MinMaxCurve gravityModifier { get { return _ps._gravityModifier; } set { _ps._gravityModifier = value; } }
            public MinMaxGradient startColor { get { return _ps._startColor; } set { _ps._startColor = value; } }
            public bool playOnAwake { get { return _ps._playOnAwake; } set { _ps._playOnAwake = value; } }
            public float simulationSpeed { get { return _ps._simulationSpeed; } set { _ps._simulationSpeed = value; } }
            public bool useUnscaledTime { get { return _ps._useUnscaledTime; } set { _ps._useUnscaledTime = value; } }
            public int maxParticles { get { return _ps._maxParticles; } set { _ps._maxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return _ps._simulationSpace; } set { _ps._simulationSpace = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;

            internal EmissionModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public bool enabled { get { return _ps._emissionEnabled; } set { _ps._emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return _ps._rateOverTime; } set { _ps._rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return _ps._rateOverTime.constant; } set { _ps._rateOverTime = value; } }
        }
    }

    public class ParticleSystemRenderer : Component
    {
        public Material material { get; set; }
        public Material sharedMaterial { get; set; }
        public int sortingOrder { get; set; }
        public bool enabled { get; set; } = true;
    }
}
