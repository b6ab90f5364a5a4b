/*
 * A Unity singleton owns background music and sound effects. Awake loads the two audio mixers and
 * their named groups from Resources, then indexes effect and music clips by matching upper-cased
 * asset names against the AUDIOCLIP and BGMCLIP enum names. Mute switches and coroutine fades
 * write the mixers' exposed "BGM" and "Effect" parameters in decibels, from -80 (silent) to 0
 * (full). Music plays on this object's own AudioSource, cross-fading when something is already
 * playing, with an optional end-of-track callback. Effects go through a child "DefaultAudioSource"
 * or a caller's source, routed to the chosen mixer group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Audio;


public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    #region Properties
    /// <summary>
    /// Indexed by AUDIOMIXER values, and the groups by AUDIOMIXERGROUP values, both filled in
    /// Awake.
    /// </summary>
    private AudioMixer[] _audioMixer = null;
    private AudioMixerGroup[] mixerGroup;
    private AudioSource _audioSource = null;         // BGM전용
    private AudioSource _defaultAudioSource = null;  // 효과 사운드전용

    // 코루틴 사운드
    private bool _isVolumeMoving = false;
    /// <summary>
    /// True while VolumeDownToValue runs; the enumerator is kept so a newer percent fade can stop
    /// it.
    /// </summary>
    private bool _isVolumePercent = false;
    private IEnumerator _volumePercentEnumerator = null;
    /// <summary>
    /// A zero _noteTime means no note run is in progress, so GetNoteClip restarts at NOTE_1.
    /// </summary>
    private float _noteTime = 0f;
    private int _noteIndex = 0;

    /// <summary>
    /// These hold the settings of the latest PlayBGM call and are read later by SoundFadeSwitch and
    /// NotiEndBgm, so a newer call replaces an earlier callback.
    /// </summary>
    private bool _noticeBgmEnd = false;
    private bool _bgmLoop = false;
    private Action<bool> _action = null;

    private Dictionary<BGMCLIP, AudioClip> _BgmDictionary = new Dictionary<BGMCLIP, AudioClip>();
    private Dictionary<AUDIOCLIP, AudioClip> _clipDictionary = new Dictionary<AUDIOCLIP, AudioClip>();

    /// <summary>
    /// The running NotiEndBgm coroutine, kept so it can be stopped, or null when none is watching.
    /// </summary>
    private IEnumerator _noticeBgmEndProc = null;

    public void InitNoteClip() { _noteTime = 0f; }
    #endregion

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();

        // 음원 모드
        _audioSource = transform.GetComponent<AudioSource>();
        
        // Requires a child object named "DefaultAudioSource" with an AudioSource; without it this
        // line throws.
        _defaultAudioSource = transform.Find("DefaultAudioSource").GetComponent<AudioSource>();

        _audioMixer = new AudioMixer[(int)AUDIOMIXER.SIZE]; // AudioMixer 디폴트 할당( BGM, Effect )

        mixerGroup = new AudioMixerGroup[(int)AUDIOMIXERGROUP.SIZE];
        // 리소스에 있는 오디오믹서 가져오기
		var tempMixer = Resources.LoadAll<AudioMixer>("AudioMixer/");
		// Two mixers are expected under AudioMixer/ in either load order: if the first is named
		// "BGM" it becomes the music mixer and the second the effect mixer, otherwise the roles
		// swap.
		if (tempMixer != null)
		{
			if(tempMixer[0].name.Equals("BGM"))
			{
                _audioMixer[(int)AUDIOMIXER.BGM] = tempMixer[0];
                _audioMixer[(int)AUDIOMIXER.EFFECT] = tempMixer[1];

				// FindMatchingGroups(...)[0] takes the first matching group, so the effect mixer
				// must contain groups matching "convince" and "fireworks".
				mixerGroup[(int)AUDIOMIXERGROUP.BGM_MASTER] = _audioMixer[(int)AUDIOMIXER.BGM].FindMatchingGroups("Master")[0];
                mixerGroup[(int)AUDIOMIXERGROUP.EFFECT_MASTER] = _audioMixer[(int)AUDIOMIXER.EFFECT].FindMatchingGroups("Master")[0];
                mixerGroup[(int)AUDIOMIXERGROUP.EFFECT_CONVICECHILD] = _audioMixer[(int)AUDIOMIXER.EFFECT].FindMatchingGroups("convince")[0];
                mixerGroup[(int)AUDIOMIXERGROUP.EFFECT_FIREWORKS] = _audioMixer[(int)AUDIOMIXER.EFFECT].FindMatchingGroups("fireworks")[0];
            }
			else
			{
                _audioMixer[(int)AUDIOMIXER.BGM] = tempMixer[1];
                _audioMixer[(int)AUDIOMIXER.EFFECT] = tempMixer[0];

                mixerGroup[(int)AUDIOMIXERGROUP.BGM_MASTER] = _audioMixer[(int)AUDIOMIXER.BGM].FindMatchingGroups("Master")[0];
                mixerGroup[(int)AUDIOMIXERGROUP.EFFECT_MASTER] = _audioMixer[(int)AUDIOMIXER.EFFECT].FindMatchingGroups("Master")[0];
                mixerGroup[(int)AUDIOMIXERGROUP.EFFECT_CONVICECHILD] = _audioMixer[(int)AUDIOMIXER.EFFECT].FindMatchingGroups("convince")[0];
                mixerGroup[(int)AUDIOMIXERGROUP.EFFECT_FIREWORKS] = _audioMixer[(int)AUDIOMIXER.EFFECT].FindMatchingGroups("fireworks")[0];
            }
		}            

		// 사운드 초기화
		AudioClip[] audios = Resources.LoadAll<AudioClip>("Sound/Effect/");
		// Each effect asset is matched by upper-cased name, e.g. "note_1" becomes "NOTE_1" and
		// maps to AUDIOCLIP.NOTE_1; unmatched assets are skipped.
		string[] clipNames = Enum.GetNames(typeof(AUDIOCLIP));
		if (audios != null)
		{
			for (int i = 0; i < audios.Length; i++)
			{
				for (int j = 0; j < clipNames.Length; j++)
				{
					if (audios[i].name.ToUpper().Equals(clipNames[j]))
					{
						// The cast treats a name's position in GetNames as its enum value, which
						// holds when the values run 0, 1, 2 in order; two assets with the same
						// upper-cased name make Add throw.
						_clipDictionary.Add((AUDIOCLIP)j, audios[i]);
						break;
					}
				}
			}
		}

		// Music clips are indexed the same way against BGMCLIP.
		audios = Resources.LoadAll<AudioClip>("Sound/BGM/");
		clipNames = Enum.GetNames(typeof(BGMCLIP));
		if (audios != null)
		{
			for (int i = 0; i < audios.Length; i++)
			{
				for (int j = 0; j < clipNames.Length; j++)
				{
					if (audios[i].name.ToUpper().Equals(clipNames[j]))
					{
						_BgmDictionary.Add((BGMCLIP)j, audios[i]);
						break;
					}
				}
			}
		}
	}
    #endregion
    /// <summary>
    /// Successive calls step through NOTE_1 to NOTE_8 while each comes within 2 seconds of the
    /// previous one, wrapping back to NOTE_1 after NOTE_8; a longer gap restarts at NOTE_1.
    /// Example: calls at t, t+1 and t+2.5 give NOTE_1, NOTE_2 and NOTE_3, then a call at t+5 gives
    /// NOTE_1.
    /// </summary>
    public AUDIOCLIP GetNoteClip()
    {
        AUDIOCLIP _noteAudio = AUDIOCLIP.NOTE_1;
        if (_noteTime == 0f)
        {
            _noteTime = Time.time;
            _noteAudio = AUDIOCLIP.NOTE_1;
            _noteIndex = AUDIOCLIP.NOTE_2.ToInt32();
        }
        else if (Time.time - _noteTime <= 2f)
        {
            // Incrementing _noteIndex relies on NOTE_1 to NOTE_8 having consecutive enum values.
            _noteAudio = (AUDIOCLIP)_noteIndex;
            _noteIndex++;
            if (_noteAudio == AUDIOCLIP.NOTE_8)
            {
                _noteIndex = AUDIOCLIP.NOTE_1.ToInt32();
            }

            _noteTime = Time.time;
        }
        else
        {
            _noteTime = Time.time;
            _noteAudio = AUDIOCLIP.NOTE_1;
            _noteIndex = AUDIOCLIP.NOTE_2.ToInt32();
        }

        return _noteAudio;
    }
    #region Sound Control Method

    public void SwitchBgm(bool value)
    {
        // 마스터
        if (value)
        {
            // 0 dB is full level and -80 dB is silent; only the mixer parameter changes, not
            // GameManager's isBgm flag.
            _audioMixer[(int)AUDIOMIXER.BGM].SetFloat("BGM", 0f);
        }
        else
        {
            _audioMixer[(int)AUDIOMIXER.BGM].SetFloat("BGM", -80f);
        }
    }

    public void SwitchEffect(bool value)
    {
        // 마스터
        if (value)
        {
            _audioMixer[(int)AUDIOMIXER.EFFECT].SetFloat("Effect", 0f);
        }
        else
        {
            _audioMixer[(int)AUDIOMIXER.EFFECT].SetFloat("Effect", -80f);
        }
    }

    /// <summary>
    /// 음악 볼륨 줄이기(보간)
    /// </summary>
    public bool VolumeControlLerp(AUDIOMIXER mixer, float time, bool isUp)
    {
        // Only one VolumeDownProc runs at a time: this returns false while it does, and true
        // otherwise, including when no fade is needed.
        if (_isVolumeMoving) { return false; }

        float nowVolume = 0;
        switch (mixer)
        {
            case AUDIOMIXER.BGM:         // BGM
                if (!GameManager.Instance.isBgm) { return true; }
                _audioMixer[(int)mixer].GetFloat("BGM", out nowVolume);               // 현재 볼륨 가져옴
                // Already at the target (0 dB for up, -80 dB for down) or the setting is off:
                // report true without starting a fade.
                if (isUp && nowVolume >= 0f) { return true; }
                else if (!isUp && nowVolume <= -80f) { return true; }
                break;
            case AUDIOMIXER.EFFECT:      // 효과음
                if (!GameManager.Instance.isEffect) { return true; }
                _audioMixer[(int)mixer].GetFloat("Effect", out nowVolume);            // 현재 볼륨 가져옴

                if (isUp && nowVolume >= 0f) { return true; }
                else if (!isUp && nowVolume <= -80f) { return true; }
                break;
        }

        StartCoroutine(VolumeDownProc(mixer, time, isUp));


        return true;
    }

    /// <summary>
    /// 음악 볼륨 비율로 조절(보간)
    /// </summary>
    public bool VolumeControlPercent(AUDIOMIXER mixer, float time, float percent)
    {
        switch (mixer)
        {
            case AUDIOMIXER.BGM:         // BGM
                if (!GameManager.Instance.isBgm) { return false; }
                break;
            case AUDIOMIXER.EFFECT:      // 효과음
                if (!GameManager.Instance.isEffect) { return false; }
                break;
        }

        // A running percent fade is stopped, so the new one starts from whatever volume the mixer
        // holds now.
        if (_isVolumePercent)
        {
            _isVolumePercent = false;
            StopCoroutine(_volumePercentEnumerator);
        }

        _volumePercentEnumerator = VolumeDownToValue(mixer, time, percent);
        StartCoroutine(_volumePercentEnumerator);

        return true;
    }

    private IEnumerator VolumeDownToValue(AUDIOMIXER mixer, float time, float percent)
    {
        _isVolumePercent = true;
        float fs = 0.0f;
        // fs rises by unscaled frame time times 1/time, so the fade lasts about time seconds
        // regardless of Time.timeScale.
        float speed = 1 / time;
        AudioMixer audiomixer = _audioMixer[(int)mixer];
        float OrigianlVolume = 0f;
        // percent is a fraction, not 0 to 100: 1 gives 0 dB, 0.5 gives -40 dB, and 0 gives -80 dB.
        float descVolume = -(80f * (1f - percent));
        switch (mixer)
        {
            case AUDIOMIXER.BGM:
                audiomixer.GetFloat("BGM", out OrigianlVolume);
                break;
            case AUDIOMIXER.EFFECT:
                audiomixer.GetFloat("Effect", out OrigianlVolume);
                break;
            default:
                break;
        }
        // Lerp uses fs before it grows, so the first frame writes the starting volume; the last
        // frame may stop short of 1, hence the exact write after the loop.
        while (fs < 1)
        {
            switch (mixer)
            {
                case AUDIOMIXER.BGM:
                    audiomixer.SetFloat("BGM", Mathf.Lerp(OrigianlVolume, descVolume, fs));
                    break;
                case AUDIOMIXER.EFFECT:
                    audiomixer.SetFloat("Effect", Mathf.Lerp(OrigianlVolume, descVolume, fs));
                    break;
                default:
                    break;
            }
            fs += Time.unscaledDeltaTime * speed;
            yield return null;
        }
        switch (mixer)
        {
            case AUDIOMIXER.BGM:
                audiomixer.SetFloat("BGM", descVolume);
                break;
            case AUDIOMIXER.EFFECT:
                audiomixer.SetFloat("Effect", descVolume);
                break;
            default:
                break;
        }
        _isVolumePercent = false;
    }

    private IEnumerator VolumeDownProc(AUDIOMIXER mixer, float time, bool isUp)
    {
        _isVolumeMoving = true;

        float fs = 0.0f;
        float speed = 1 / time;

        AudioMixer audiomixer = _audioMixer[(int)mixer];
        float volume = 0f;

        while (fs < 1)
        {
            // The fade always spans the full -80 to 0 range rather than starting from the current
            // volume, so a fade up begins at silence.
            if (isUp)
                volume = Mathf.Lerp(-80f, 0f, fs);
            else
                volume = Mathf.Lerp(0f, -80f, fs);

            switch (mixer)
            {
                case AUDIOMIXER.BGM:
                    audiomixer.SetFloat("BGM", volume); break;
                case AUDIOMIXER.EFFECT:
                    audiomixer.SetFloat("Effect", volume); break;
                default:
                    break;
            }

            fs += Time.unscaledDeltaTime * speed;
            yield return null;
        }

        if (isUp)
            volume = 0f;
        else
            volume = -80f;

        switch (mixer)
        {
            case AUDIOMIXER.BGM:
                audiomixer.SetFloat("BGM", volume);
                break;
            case AUDIOMIXER.EFFECT:
                audiomixer.SetFloat("Effect", volume);
                break;
            default:
                break;
        }

        // Clearing the flag lets the next VolumeControlLerp call start a new fade.
        _isVolumeMoving = false;
    }

    /// <summary>
    /// BGM 정지
    /// </summary>
    public void StopBgm()
    {
        _audioSource.Stop();
    }

    /// <summary>
    /// BGM 재생
    /// </summary>
    public void PlayBGM(BGMCLIP clip, bool bgmLoop = false, bool noticeBgmEnd = false, Action<bool> action = null)
    {

        // Asking for the clip already assigned returns at once, even when the source has stopped;
        // a clip not indexed in Awake makes the lookup throw KeyNotFoundException.
        if (_audioSource.clip != null && _audioSource.clip.Equals(_BgmDictionary[clip])) { return; }

        // Stored before branching because SoundFadeSwitch reads them after its fade-out.
        _noticeBgmEnd = noticeBgmEnd;
        _bgmLoop = bgmLoop;
        _action = action;

        // 비교할 인덱스의 오디오 클립이 비어있지 않다면
        if (_audioSource.isPlaying)
        {
            // The fade coroutine finishes the switch, including the end-of-track setup.
            StartCoroutine(SoundFadeSwitch(clip));
            return;
        }

        // 비교할 인덱스의 오디오 클립이 비어있다면
        _audioSource.clip = _BgmDictionary[clip];      // 리소스에서 지정한 오디오파일 가리키게 함
        _audioSource.loop = _bgmLoop;                     // 루프여부 결정
        _audioSource.Play();                               // 재생

        if (_noticeBgmEnd)
        {
            // Any older watcher is stopped first, so only one watches the current track.
            if (_noticeBgmEndProc != null) { StopCoroutine(_noticeBgmEndProc); }
            _noticeBgmEndProc = NotiEndBgm();
            StartCoroutine(_noticeBgmEndProc);
        }
        else
        {
            if (_noticeBgmEndProc != null) { StopCoroutine(_noticeBgmEndProc); }
            _noticeBgmEndProc = null;
        }
    }

    public void SetBgmSpeed(float speed = 1f) { }


private IEnumerator SoundFadeSwitch(BGMCLIP clip)
    {
        float fs = 0.0f;

        while (fs < 1f)
        {
            // At a rate of 2 per second each half takes about 0.5 s, using the source's own volume
            // so the mixer mute settings stay untouched.
            fs += Time.unscaledDeltaTime * 2f;
            _audioSource.volume = Mathf.Lerp(1.0f, 0.0f, fs);
            yield return null;
        }

        // Volume is pinned to exactly 0 because the last Lerp step may not land there.
        _audioSource.volume = 0f;
        _audioSource.Stop();
        _audioSource.clip = _BgmDictionary[clip];      // 리소스에서 지정한 오디오파일 가리키게 함
        _audioSource.loop = _bgmLoop;                     // 루프여부 결정
        _audioSource.Play();                               // 재생
        fs = 0f;
        while (fs < 1f)
        {
            fs += Time.unscaledDeltaTime * 2f;
            _audioSource.volume = Mathf.Lerp(0.0f, 1.0f, fs);
            yield return null;
        }
        // Pinned to full volume for the same reason.
        _audioSource.volume = 1f;

        if (_noticeBgmEnd)
        {
            if (_noticeBgmEndProc != null) { StopCoroutine(_noticeBgmEndProc); }
            _noticeBgmEndProc = NotiEndBgm();
            StartCoroutine(_noticeBgmEndProc);
        }
        else
        {
            if (_noticeBgmEndProc != null) { StopCoroutine(_noticeBgmEndProc); }
            _noticeBgmEndProc = null;
        }
    }

    private IEnumerator NotiEndBgm()
    {
        // Polls once per frame until the source stops; a looping track stays playing, so the
        // callback waits until something such as StopBgm stops it.
        while (_audioSource.isPlaying)
        {
            yield return null;
        }

        if (_action != null)
        {
            // The callback always receives true, and it is the one from the latest PlayBGM call.
            _action(true);
        }

        _noticeBgmEndProc = null;
    }

    public float PlayOneShotDefaultSource(AUDIOMIXERGROUP group, AUDIOCLIP clip)
    {
        _defaultAudioSource.outputAudioMixerGroup = mixerGroup[(int)group];
        _defaultAudioSource.PlayOneShot(_clipDictionary[clip]);
        // Returns the clip length in seconds so callers can wait for the sound to finish.
        return _clipDictionary[clip].length;
    }

    public float PlayOneshot(AUDIOMIXERGROUP group, AudioSource source, AUDIOCLIP clip)
    {
        source.outputAudioMixerGroup = mixerGroup[(int)group];
        source.PlayOneShot(_clipDictionary[clip]);
        return _clipDictionary[clip].length;
    }

    public void PlayLoop(AUDIOMIXERGROUP group, AudioSource source, AUDIOCLIP clip)
    {
        // Routes the caller's source to the group and loops the clip on it until StopLoop.
        source.outputAudioMixerGroup = mixerGroup[(int)group];
        source.clip = _clipDictionary[clip];
        source.loop = true;
        source.Play();
    }

    public void StopLoop(AudioSource source)
    {
        // An already stopped source returns early and keeps its loop flag.
        if (!source.isPlaying) return;
        source.loop = false;
        source.Stop();
    }

    #endregion

    #region Override Methods
    protected override void OnDestroy()
    {
        // Only forwards to the base singleton's cleanup.
        base.OnDestroy();
    }
    #endregion
}
