/*
 * Runs the title scene. On Awake it loads the Init scene when no object named GameManager exists;
 * otherwise Start plays the emblem animation, waits 0.8 seconds, and fades out through GameManager
 * with CheckNetworkForTitle as the callback. LoadLobby, public, swaps in the title texture and
 * version text for the current language and fades in. When that fade ends, TitleProc waits two
 * seconds of game time and fades out again, then loads the Stage scene. Japanese uses fade color 0
 * and title texture 1, and every other language uses color 1 and texture 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleManager : SingletonMonoBehaviour<TitleManager>
{
    public Animation _emblemAni;
    public UISprite _emblem;
    public GameObject _title;

    public UILabel _version;
    public UITexture _titleTexture;
    public Texture2D[] _texture;
    /// <summary>
    /// Cached once, so every run of the coroutine reuses the same 0.8-second wait object.
    /// </summary>
    private WaitForSeconds _wait = new WaitForSeconds(0.8f);

    protected override void Awake()
    {
        base.Awake();

        // The object is found by name, so the check passes only for an active object called
        // exactly GameManager; the GameManager.Instance calls below depend on it.
        if (null == GameObject.Find("GameManager"))
        {
            SceneManager.LoadScene("Init");
            return;
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Started by string name, so the string must match the coroutine method's name.
        StartCoroutine("EmblemAniProc");
    }

    private IEnumerator EmblemAniProc()
    {
        _title.SetActive(false);
        _emblem.enabled = true;
        _emblemAni.Play();
        // Polls once per frame until the emblem animation has finished.
        while (_emblemAni.isPlaying)
        {
            yield return null;
        }

        yield return _wait;

        // Japanese takes fade color 0; every other language takes color 1.
        switch (MessageManager.Instance._language)
        {
            case LANGUAGE.JPN:
                GameManager.Instance.FadeOut(1.0f, GameManager.Instance._fadeColor[0], GameManager.Instance.CheckNetworkForTitle);
                break;
            default:
                GameManager.Instance.FadeOut(1.0f, GameManager.Instance._fadeColor[1], GameManager.Instance.CheckNetworkForTitle);
                break;
        }
    }

    public void LoadLobby()
    {
        switch (MessageManager.Instance._language)
        {
            case LANGUAGE.JPN:
                _titleTexture.mainTexture = _texture[1];
                break;
            default:
                _titleTexture.mainTexture = _texture[0];
                break;
        }
        // Shows V followed by the game version, for example 1.2 becomes V1.2.
        _version.text = string.Format("V{0}", GameManager.Instance._gameVersion);
        _emblem.enabled = false;
        _title.SetActive(true);

        switch (MessageManager.Instance._language)
        {
            case LANGUAGE.JPN:
                GameManager.Instance.FadeIn(1.0f, GameManager.Instance._fadeColor[0], TitleEnd);
                break;
            default:
                GameManager.Instance.FadeIn(1.0f, GameManager.Instance._fadeColor[1], TitleEnd);
                break;
        }
    }

    private void TitleEnd()
    {
        StartCoroutine("TitleProc");
    }

    private IEnumerator TitleProc()
    {
        // Adds each frame's deltaTime until two seconds pass, so the wait follows scaled game
        // time.
        float fs = 0;
        while (fs < 2.0f)
        {
            fs += Time.deltaTime;
            yield return null;
        }
        switch (MessageManager.Instance._language)
        {
            case LANGUAGE.JPN:
                GameManager.Instance.FadeOut(1.0f, GameManager.Instance._fadeColor[0], GoStage);
                break;
            default:
                GameManager.Instance.FadeOut(1.0f, GameManager.Instance._fadeColor[1], GoStage);
                break;
        }
    }

    private void GoStage()
    {
        GameManager.Instance.LoadLevel("Stage");
    }    

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
