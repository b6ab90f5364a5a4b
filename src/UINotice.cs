/*
 * Shows notice images before the daily popup. OpenPopup decides from _isNoticeShow, the saved
 * next-notice time and the notice index list whether to open UIDaily directly or to open the
 * notice popup and start GetInfomation. GetInfomation walks the notice URLs and shows either one
 * random notice, when the first index is -1, or each notice whose 1-based number is listed. Each
 * image loads from a PNG in the temp cache or is downloaded and saved there. The loop then waits
 * until CloseFunc or ClosePopup sets _isClose. When the walk ends the popup hides, village
 * particles resume and UIDaily opens.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class UINotice : SingletonMonoBehaviour<UINotice>
{
    public GameObject _popup;
    public UITexture _texture;
    public UIButtonClick _click;
    public GameObject _closeButton;

    /// <summary>
    /// Set by CloseFunc or ClosePopup; GetInfomation waits on it before moving to the next notice.
    /// </summary>
    private bool _isClose = false;
    private bool _isLoadComplete = false;
    /// <summary>
    /// Copied from GameManager._noticeIndex: a lone 0 shows nothing, -1 first means random, and any
    /// other values are 1-based URL numbers.
    /// </summary>
    private int[] _popupIndex;
    // Use this for initialization
    protected override void Awake () 
	{
        base.Awake();

        // Hidden until an image loads; GetInfomation shows it after a successful load.
        _closeButton.SetActive(false);
	}

    /// <summary>
    /// Returns false when UIDaily is opened directly, with no notice listed or none due. Returns true
    /// when the notice popup opens or when the index list is exactly {0}.
    /// </summary>
    public bool OpenPopup()
    {
        // Once _isNoticeShow is set, this skips notices and goes straight to the daily popup.
        if (GameManager.Instance._isNoticeShow)
        {
            UIDaily.Instance.Open();
            return false;
        }

        // isCheck is true when _noticeTime is 0, when _noticeTime falls on today's UTC
        // day-of-month, or when _noticeTime (the next notice time) has passed.
        bool isCheck = false;
        if (GameManager.Instance._playData._noticeTime == 0)
        {
            isCheck = true;
        }
        else
        {
            // _noticeTime holds DateTime ticks, the same form SetNoticeTime is given below.
            DateTime dt = new DateTime(GameManager.Instance._playData._noticeTime);
            // Compares day-of-month only, so a saved 5th matches the 5th of any month.
            if (dt.Day == GameManager.Instance.GetUtcTime().Day)
            {
                isCheck = true;
            }
            else
            {
                if((GameManager.Instance.GetUtcTime().Ticks - dt.Ticks) > 0)
                {
                    isCheck = true;
                }
            }
        }

        // Runs on every path that gets past the _isNoticeShow check, whether or not a notice is
        // shown.
        GameManager.Instance.SetNoticeView(true);

        _popupIndex = GameManager.Instance._noticeIndex;
        // A lone 0 sets _isNoticeShow and returns true without opening either popup.
        if(_popupIndex.Length == 1 && _popupIndex[0] == 0)
        {
            GameManager.Instance._isNoticeShow = true;
            return true;
        }
        else
        {
            // An empty list marks notices as handled and opens UIDaily.
            if(_popupIndex.Length == 0)
            {
                GameManager.Instance._isNoticeShow = true;
                UIDaily.Instance.Open();
                return false;
            }
            else
            {
                if (isCheck == true)
                {
                    // Saves now plus one day in ticks: with now at 10:00 on the 5th it stores
                    // 10:00 on the 6th, and on the 6th the day-of-month check passes even before
                    // 10:00.
                    GameManager.Instance._playData.SetNoticeTime(GameManager.Instance.GetUtcTime().AddDays(1).Ticks);
                    GameManager.Instance.SavePlayInfo();
                    _popup.SetActive(true);
                    _closeButton.SetActive(false);
                    StartCoroutine("GetInfomation");
                    return true;
                }
            }
        }

        // Reached when indices are listed but isCheck is false; _isNoticeShow stays unset, so the
        // next call checks again.
        UIDaily.Instance.Open();
        return false;

    }

    private IEnumerator GetInfomation()
    {
        // Village particles are paused while the notice is up and switched back on after the loop.
        if(null != UIVillage.Instance._currentAge)
        {
            UIVillage.Instance._currentAge.SwitchParticle(false);
        }

        // The loop is bounded by the URL count; _noticeLink is read with the same curIndex, so it
        // needs at least as many entries.
        int destindex = GameManager.Instance._noticeUrl.Length;
        int curIndex = 0;
        bool _isActive = false;

        bool _isRandom = (_popupIndex[0] == -1);

        while(curIndex < destindex)
        {
            if (_isRandom)
            {
                // Range(int, int) excludes its upper bound, so this picks an index from 0 to
                // destindex - 1.
                curIndex = UnityEngine.Random.Range(0, destindex);
            }
            else
            {
                _isActive = false;
                // Listed numbers are 1-based: a value of 3 selects URL index 2.
                for (int i = 0; i < _popupIndex.Length; ++i)
                {
                    if (_popupIndex[i] == (curIndex + 1))
                    {
                        _isActive = true;
                        break;
                    }
                }

                if (!_isActive)
                {
                    ++curIndex;
                    continue;
                }
            }

            // Turns the loading indicator on, then waits until GameManager._isOnLoading reports
            // true.
            GameManager.Instance.OnLoading();
            while (!GameManager._isOnLoading)
            {
                yield return null;
            }

            // Waits for Unity's asset cache before calling LoadFromCacheOrDownload.
            while(!Caching.ready)
            {
                yield return null;
            }

            // Registers CloseFunc so that closing through the message popup also ends the wait,
            // and resets _isClose for this notice.
            MessagePopupManager.Instance.AddCloseFunc(CloseFunc);
            _isClose = false;
            bool _isLocalLoad = false;

            string url = GameManager.Instance._noticeUrl[curIndex];
            // The cache file name is the URL's last 10 characters plus .png under the temp cache
            // path; a URL shorter than 10 characters makes Substring throw.
            string localUrl = string.Format("{0}/{1}.png", Application.temporaryCachePath, url.Substring(url.Length - 10, 10));
            // Tries the saved copy first with version 1; any error falls through to the download
            // below.
            using (WWW asset = WWW.LoadFromCacheOrDownload(localUrl, 1))
            {
                yield return asset;

                if (asset.error == null)
                {
                    _texture.mainTexture = asset.texture;
                    _closeButton.SetActive(true);

                    _isLocalLoad = true;
                    // The button's _param becomes this notice's link, which the button sends with
                    // SendMessage.
                    _click._param = GameManager.Instance._noticeLink[curIndex];

                }
                else
                {
                    _isLocalLoad = false;
                }
            }

            if (!_isLocalLoad)
            {
                // Downloads from the original URL when the cached load did not succeed.
                WWW www = new WWW(url);
                yield return www;
                _click._param = GameManager.Instance._noticeLink[curIndex];
                if(www.error == null)
                {
                    // Copies the pixels into a new ARGB32 texture, which is encoded to PNG and
                    // written under the same name the cache load looks for.
                    Texture2D tex = new Texture2D(www.texture.width, www.texture.height, TextureFormat.ARGB32, false);
                    tex.SetPixels(0, 0, www.texture.width, www.texture.height, www.texture.GetPixels());
                    tex.Apply();

                    _texture.mainTexture = tex;
                    _closeButton.SetActive(true);
                    byte[] bytes = tex.EncodeToPNG();

                    File.WriteAllBytes(string.Format("{0}/{1}.png", Application.temporaryCachePath, url.Substring(url.Length - 10, 10)), bytes);
                }
                else
                {
                    // A failed download closes this notice at once, so the wait below ends and the
                    // loop moves on.
                    ClosePopup(string.Empty);
                }
                www.Dispose();
            }
            // Waits one frame before hiding the loading indicator.
            yield return null;
            GameManager.Instance.OffLoading();
            // Holds here until the user closes the notice.
            while (!_isClose)
            {
                yield return null;
            }

            if (_isRandom)
            {
                // Random mode jumps to destindex, so the increment below ends the loop after one
                // notice.
                curIndex = destindex;
            }

            ++curIndex;
        }

        _popup.SetActive(false);

        if (null != UIVillage.Instance._currentAge)
        {
            UIVillage.Instance._currentAge.SwitchParticle(true);
        }

        UIDaily.Instance.Open();
    }
    /// <summary>
    /// Close callback registered with MessagePopupManager; its bool argument is ignored.
    /// </summary>
    private void CloseFunc(bool value)
    {
        _isClose = true;
    }

    /// <summary>
    /// Removes the registered close callback, then flags the notice closed; the string argument is
    /// unused.
    /// </summary>
    private void ClosePopup(string param)
    {
        MessagePopupManager.Instance.DeleteCloseFunc();
        _isClose = true;

    }

    /// <summary>
    /// Opens the link passed in; a null or empty link does nothing.
    /// </summary>
    private void ClickLink(string param)
    {
        if(string.IsNullOrEmpty(param))
        {
            return;
        }
        Application.OpenURL(param);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
