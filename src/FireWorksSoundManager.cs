/*
 * Plays a fireworks particle system and, while it is playing, plays a random firework clip once
 * per particle duration.
 */
using UnityEngine;
using System.Collections;

public class FireWorksSoundManager : MonoBehaviour
{
    public ParticleSystem _particle;
    public AudioSource _audioSource;

    /// <summary>
    /// The particle duration is read once in Awake; later changes to it are not seen.
    /// </summary>
    float _lenth;

    void Awake()
    {
        _lenth = _particle.main.duration;
    }

    public void Play()
    {
        _particle.Play();
        StartCoroutine("PlaySoundProc");
    }

    IEnumerator PlaySoundProc()
    {
        float time = 0;
        while(_particle.isPlaying)
        {
            time += Time.deltaTime;
            if(time >= _lenth)
            {
                // Picks one of the clips FIRE1 to FIRE6; the upper bound is exclusive.
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_FIREWORKS, (AUDIOCLIP)Random.Range((int)AUDIOCLIP.FIRE1, (int)AUDIOCLIP.FIRE6 + 1));
                // Carries the leftover time over instead of resetting to zero, which keeps the
                // clips evenly spaced.
                time = time - _lenth;
            }
            yield return null;
        }
    }

    public void Stop()
    {
        if (_particle.isPlaying)
        {
            _particle.Stop();
        }
        // Stopped by name because it was started by name.
        StopCoroutine("PlaySoundProc");
    }
}
