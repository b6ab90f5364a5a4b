/*
 * Drives the village screen, a horizontally scrolled list of ages built from game-data rows. The
 * centered age becomes the selected one, and also the current one if the player has unlocked it.
 * Init reads each age's building rows into _ageList, taking required points from
 * FireBaseDatabaseManager's build-level data when it has that age. It then wires the list view,
 * promotes the player if the current age is cleared, and centers on the saved selected age.
 * Drag-centering, arrow clicks and NextAge all end in the same swap: stop the old cloud, start the
 * new one, save the selection, play the age's music, and refresh the title and arrows. _canScroll
 * blocks arrow input while a scroll runs, and WaitScrollComplteProc polls it before recentering on
 * the current age.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Text;

public class UIVillage : SingletonMonoBehaviour<UIVillage>
{
    public CUIListView _listView; //좌우 버튼 스크롤
    /// <summary>
    /// 35 after Awake. NextAge sets it to 8 only around its SetFocusOnCenter call and then back to
    /// 35.
    /// </summary>
    public float _strength // 힘
    {
        get;
        private set;
    }
    /// <summary>
    /// Changes only to an age whose id is at most the play data's _ageKind. NextAge sets it to null
    /// while the next age is being focused.
    /// </summary>
    public CAge _currentAge //현재 플레이 하고 있는 시대
    {
        get;
        private set;
    }
    public CAge _selectedAge //현재 선택가능, 현재 시대보다는 같거나 낮은 시대
    {
        get;
        private set;
    }
    /// <summary>
    /// Indexed as [age id][building row]. Each inner list holds that age's rows in query order, and
    /// SetAgeTitle reads the age name from row 0.
    /// </summary>
    private List<AGE_INFO>[] _ageList;
    public UIAtlas[] _atlases;
    public BGMCLIP _currentBgm
    {
        get;
        private set;
    }
    public UICenterOnChild _centerOnChild;
    public UIScrollView _scroll;
    public UIPanel _scrollPanel;
    private CAge _tempAge;
    /// <summary>
    /// Cleared on drag start or arrow click, and set again when the scroll or the focus callback
    /// finishes. Arrow clicks and WaitScrollComplteProc wait on it.
    /// </summary>
    private bool _canScroll;
    private int ageCount;

    /// <summary>
    /// One-shot callback from SetCurrentSelectedAge, invoked with true and then cleared.
    /// </summary>
    private Action<bool> _action;

    private int _focusIndex;

    /// <summary>
    /// Last centered age id handled by OnCenterScrol, so repeated centering on the same age does
    /// not repeat the swap and save.
    /// </summary>
    private int _preId;

    public UILabel _ageTitle;
    private StringBuilder _sb = new StringBuilder();
    /// <summary>
    /// Indexed 0 to 2 by PlayBgm for the stone, middle and industrial ages only.
    /// </summary>
    private Color[] _cardBoardBackColor = new Color[]{
        new Color(0.04f, 0.619f, 0.545f, 1.0f),
        new Color(0.0f, 0.619f, 0.631f, 1.0f),
        new Color(0.149f, 0.549f, 0.756f, 1.0f)
    };
    public UISprite _bgSpr;
    public UISprite _cardBoardBackSpr;

    /// <summary>
    /// Buildings per age. Level indices run from 0 to 8, so a level of 8 means the last building.
    /// </summary>
    private const int _wholeBuildCount = 9;

    private int _selectedId;
    private int _currentId;
    
    protected override void Awake()
    {
        base.Awake();

        // Scroll callbacks are wired here, so they are live before Init builds the list.
        _centerOnChild.onFinished = OnFinishedScroll;
        _centerOnChild.onCenter = OnCenterScrol;
        _scroll.onDragStarted = OnDragStartScroll;
        _canScroll = true;

        _strength = 35f;
    }

    /// <summary>
    /// Only the first three age kinds switch the background atlas and board color. The other three
    /// play the stone-age track and leave both sprites as they were.
    /// </summary>
    private void PlayBgm()
    {
        switch (SingletonMonoBehaviour<GameManager>.Instance._playData._selectedAgeKind)
        {
            case AGE_KIND.STONE_AGE:
                _currentBgm = BGMCLIP.STONEAGE;
                SoundManager.Instance.PlayBGM(_currentBgm, true);
                _bgSpr.atlas = _atlases[0];
                _cardBoardBackSpr.color = _cardBoardBackColor[0];
                break;
            case AGE_KIND.MIDDLE_AGE:
                _currentBgm = BGMCLIP.MIDDLEAGE;
                SoundManager.Instance.PlayBGM(_currentBgm, true);
                _bgSpr.atlas = _atlases[1];
                _cardBoardBackSpr.color = _cardBoardBackColor[1];
                break;
            case AGE_KIND.INDUSTRIAL_AGE:
                _currentBgm = BGMCLIP.INDUSTRIALAGE;
                _bgSpr.atlas = _atlases[2];
                SoundManager.Instance.PlayBGM(_currentBgm, true);
                _cardBoardBackSpr.color = _cardBoardBackColor[2];
                break;
            case AGE_KIND.CHINESE_AGE:
                SoundManager.Instance.PlayBGM(BGMCLIP.STONEAGE, true);
                break;
            case AGE_KIND.JAPANESE_AGE:
                SoundManager.Instance.PlayBGM(BGMCLIP.STONEAGE, true);
                break;
            case AGE_KIND.KOREAN_AGE:
                SoundManager.Instance.PlayBGM(BGMCLIP.STONEAGE, true);
                break;
            default:
                break;
        }

		CardManager.Instance.SetFixedCardSpr();
	}

    /// <summary>
    /// An age earlier than the player's _ageKind counts as cleared. The current age counts as
    /// cleared only at level 8 with added points equal to that building's requirement. Example:
    /// with _ageKind 2, id 1 returns true, id 2 returns true only at level 8 with full points, and
    /// id 3 returns false.
    /// </summary>
    public bool IsClearAge(int id)
    {
        if(id < (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
        {
            return true;
        }
        else
        {
            if(id == (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
            {
                if(SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel == _wholeBuildCount - 1 &&
                SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint == GetAgePoint())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Applies the same rule as IsClearAge(int) to _currentAge, and returns false when no current
    /// age is set.
    /// </summary>
    public bool IsClearAge()
    {
        if(null == _currentAge)
        {
            return false;
        }

        if(_currentAge._id < (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
        {
            return true;
        }
        else
        {
            if(_currentAge._id == (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
            {
                if(SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel == _wholeBuildCount - 1 &&
                SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint == GetAgePoint())
                {
                    return true;
                }
            }
        }

        return false;
    }

    private int GetAgePoint()
    {
        // Reached only after the level check in IsClearAge passes through short-circuit
        // evaluation, so the level index here is always the last building.
        return _ageList[(int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind][SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint;
    }

    /// <summary>
    /// Handles a drag settling on an item. The _preId check skips re-centering on the same age, so
    /// saves and music restarts happen only when the age changes.
    /// </summary>
    private void OnCenterScrol(GameObject go)
    {
        if(null == go)
        {
            return;
        }

        _tempAge = go.gameObject.GetComponent<CAge>();
        if(null != _tempAge)
        {
			if (_tempAge._id != _preId)
			{
				_preId = _tempAge._id;
				_selectedAge = _tempAge;
				_selectedId = _selectedAge._id;
				// Locked ages become selected but not current, so the cloud, saved selection and
				// music stay on the last unlocked age.
				if (_tempAge._id <= (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
				{
					if (null != _currentAge)
					{
						_currentAge.StopCloud();
					}
					_currentAge = _tempAge;
					_currentId = _currentAge._id;
					_currentAge.MoveCloud();
					SingletonMonoBehaviour<GameManager>.Instance._playData.SetSelectedAge(_currentAge._ageKind);
					SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
					PlayBgm();
				}
				_tempAge = null;
				ArrowCheck();
				SetAgeTitle();
			}
        }

    }

    /// <summary>
    /// Builds _ageList from the game data, sets up the list view, then restores the saved
    /// selection. checkUpdate decides whether a promotion also moves the saved selection.
    /// </summary>
    public void Init(bool checkUpdate)
    {
        List<Hashtable> list = SingletonMonoBehaviour<GameData>.Instance.GetGameData("select * from system where name = agecount");
        // The system table's agecount row sets how many ages and list items exist.
        ageCount = Convert.ToInt32(list[0]["value"].ToString());
        _ageList = new List<AGE_INFO>[ageCount];
        List<Hashtable> ageDataList = null;
        string[] effectPositions;

        string[] pos;

        List<int> levelList = null;

        for (int i = 0; i < ageCount; ++i)
        {
            ageDataList = SingletonMonoBehaviour<GameData>.Instance.GetGameData("select * from age where id = '" + i + "'");
            _ageList[i] = new List<AGE_INFO>();

            // When present, the remote list replaces the table's point column, indexed by building
            // row j.
            if(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._buildLevelData.ContainsKey(i))
            {
                levelList = SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._buildLevelData[i];
            }

            for (int j = 0; j < ageDataList.Count; ++j)
            {
                AGE_INFO age = new AGE_INFO();

                // The shared StringBuilder is cleared before each column key is built.
                _sb.Length = 0;
                _sb.Append("id");
                age._id = Convert.ToInt32(ageDataList[j][_sb.ToString()].ToString());

                _sb.Length = 0;
                _sb.Append("name");
                age._name = ageDataList[j][_sb.ToString()].ToString();

                _sb.Length = 0;
                _sb.Append("name_eng");
                age._name_eng = ageDataList[j][_sb.ToString()].ToString();

                _sb.Length = 0;
                _sb.Append("name_jpn");
                age._name_jpn = ageDataList[j][_sb.ToString()].ToString();

                _sb.Length = 0;
                _sb.Append("structure");
                age._structure = ageDataList[j][_sb.ToString()].ToString();

                _sb.Length = 0;
                _sb.Append("structure_eng");
                age._structure_eng = ageDataList[j][_sb.ToString()].ToString();

                _sb.Length = 0;
                _sb.Append("structure_jpn");
                age._structure_jpn = ageDataList[j][_sb.ToString()].ToString();

                _sb.Length = 0;
                // Slash-separated pool indices: "3/5" gives two POOL_NAME entries. A null column
                // sets the array to null, and an empty string leaves it unassigned.
                _sb.Append("particleindex");
                if(ageDataList[j][_sb.ToString()] != null)
                {
                    string particleIndexString = ageDataList[j][_sb.ToString()].ToString();
                    if(!string.IsNullOrEmpty(particleIndexString))
                    {
                        string[] indexArray = particleIndexString.Split('/');
                        age._particlePoolName = new POOL_NAME[indexArray.Length];
                        for(int k = 0; k < indexArray.Length; ++k)
                        {
                            age._particlePoolName[k] = (POOL_NAME)Convert.ToInt32(indexArray[k]);
                        }
                    }
                }
                else
                {
                    age._particlePoolName = null;
                }

                _sb.Length = 0;
                _sb.Append("buildindex");
                age._index = Convert.ToInt32(ageDataList[j][_sb.ToString()].ToString());

                if(null == levelList)
                {
                    _sb.Length = 0;
                    _sb.Append("point");
                    age._requirePoint = Convert.ToInt32(ageDataList[j][_sb.ToString()].ToString());
                }
                else
                {
                    age._requirePoint = levelList[j];
                }

                _sb.Length = 0;
                _sb.Append("localpos");
                // Format is "x/y", with z always 0. For example, "10/-20" gives (10, -20, 0).
                pos = ageDataList[j][_sb.ToString()].ToString().Split('/');
                age._localPosition = new Vector3(Convert.ToSingle(pos[0]), Convert.ToSingle(pos[1]), 0);

                _sb.Length = 0;
                _sb.Append("pointpos");
                // Ampersand-separated "x/y" pairs: "1/2&3/4" gives two effect positions.
                effectPositions = ageDataList[j][_sb.ToString()].ToString().Split('&');
                age._effectLocalPos = new Vector3[effectPositions.Length];
                for (int k = 0; k < effectPositions.Length; ++k)
                {
                    pos = effectPositions[k].Split('/');
                    age._effectLocalPos[k] = new Vector3(Convert.ToSingle(pos[0]), Convert.ToSingle(pos[1]), 0);
                }

                _sb.Length = 0;
                _sb.Append("atlas");
                age._atlasIndex = Convert.ToInt32(ageDataList[j][_sb.ToString()].ToString());

                _sb.Length = 0;
                _sb.Append("comingsoon");
                // A column value of 1 means the age is available. Any other number marks it as
                // coming soon, which IsNextAgeExist checks on row 0.
                age._comingSoon = Convert.ToInt32(ageDataList[j][_sb.ToString()].ToString()) != 1;

                _sb.Length = 0;
                _sb.Append("depth");
                age._depth = Convert.ToInt32(ageDataList[j][_sb.ToString()].ToString());

                _ageList[i].Add(age);
            }
        }

        // Callbacks are assigned before _listView.Init so the list can query the count and fill
        // each item.
        _listView.OnUpdateItem = OnUpdateItem;
        _listView.OnGetItemCount = OnGetItemCount;
        _listView.Init();
        
        // Runs before the selected age is read, so a promotion with checkUpdate makes the new age
        // the one focused below.
        CheckUpdateAge(checkUpdate);
        
        _selectedAge = _currentAge = _listView.GetItem((int)SingletonMonoBehaviour<GameManager>.Instance._playData._selectedAgeKind).GetComponent<CAge>();
        _selectedId = _currentId = _currentAge._id;
        _currentAge.MoveCloud();
        // Matching _preId to the focused age keeps the centering that follows from redoing the
        // swap in OnCenterScrol.
        _preId = _currentAge._id;
        _listView.SetFocusOnCenter((int)SingletonMonoBehaviour<GameManager>.Instance._playData._selectedAgeKind);
        PlayBgm();
        SetAgeTitle();
        ArrowCheck();
    }

    /// <summary>
    /// Promotes the player when the current age is cleared and a playable next age exists. The
    /// level is reset to -1, which SetAgeTitle shows as 0, and the points to 0, then the new age's
    /// list item is rebuilt and the play data is saved.
    /// </summary>
    private bool CheckUpdateAge(bool checkUpdate)
    {
        if (IsClearAge((int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
            && IsNextAgeExist())
        {
            SingletonMonoBehaviour<GameManager>.Instance._playData.SetAge(SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind + 1);
            SingletonMonoBehaviour<GameManager>.Instance._playData.SetAgeLevel(-1);
            SingletonMonoBehaviour<GameManager>.Instance._playData.SetAgeLevelAddedPoint(0);
            int curAgeIndex = (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind;

            _listView.GetItem(curAgeIndex).GetComponent<CAge>().Init(_ageList[curAgeIndex], curAgeIndex);
            if(checkUpdate)
            {
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetSelectedAge(SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind);
            }
            SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
            return true;
        }

        return false;
    }

    /// <summary>
    /// During PLAY, RESULT and END the arrows are left untouched. Otherwise the left arrow is
    /// hidden at age 0 and the right arrow at the last age, which keeps arrow clicks inside the
    /// list.
    /// </summary>
    public void ArrowCheck()
    {
        switch(StageManager.Instance._gameStatus)
        {
            case GAME_STATUS.PLAY:
            case GAME_STATUS.RESULT:
            case GAME_STATUS.END:
                break;
            default:
                if(_selectedAge._id <= 0)
                {
                    IngameUIController.Instance.SwitchLeftArrow(false);
                }
                else
                {
                    IngameUIController.Instance.SwitchLeftArrow(true);
                }

                if(_selectedAge._id >= (ageCount - 1))
                {
                    IngameUIController.Instance.SwitchRightArrow(false);
                }
                else
                {
                    IngameUIController.Instance.SwitchRightArrow(true);
                }
                break;
        }
    }

    private void OnDragStartScroll()
    {
        _canScroll = false;
    }

    private void OnFinishedScroll()
    {
        _canScroll = true;
    }

    /// <summary>
    /// Completion of an arrow or NextAge focus. It performs the same swap as OnCenterScrol without
    /// the _preId check, then always re-enables scrolling.
    /// </summary>
    private void OnFinishedSetFocus()
    {
        _tempAge = _listView.GetItem(_focusIndex).GetComponent<CAge>();
        if (null != _tempAge)
        {
            _preId = _tempAge._id;
            _selectedAge = _tempAge;
            _selectedId = _selectedAge._id;
            if (_tempAge._id <= (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
            {
                if (null != _currentAge)
                {
                    _currentAge.StopCloud();
                }
                _currentAge = _tempAge;
                _currentId = _currentAge._id;
                _currentAge.MoveCloud();
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetSelectedAge(_currentAge._ageKind);
                SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
                PlayBgm();
            }
            _tempAge = null;
        }
        SetAgeTitle();
		ArrowCheck();
        _canScroll = true;
    }

    private void OnUpdateItem(int index, GameObject go)
    {
        go.GetComponent<CAge>().Init(_ageList[index], index);
    }

    private int OnGetItemCount()
    {
        return _ageList.Length;
    }

    /// <summary>
    /// Waits in a coroutine for any scroll to finish, then recenters on the current age if another
    /// age is selected. The action receives true in both cases.
    /// </summary>
    public void SetCurrentSelectedAge(Action<bool> action)
    {
        _action = action;

        StartCoroutine("WaitScrollComplteProc");
    }

    /// <summary>
    /// Ignored when GameManager disallows dragging or a scroll is already running. Otherwise it
    /// focuses the previous age and locks input until OnFinishedSetFocus runs.
    /// </summary>
    private void ClickLeftArrow(string param)
    {
        if(!SingletonMonoBehaviour<GameManager>.Instance.CAN_SCROLL_DRAG)
        {
            return;
        }

        if(!_canScroll)
        {
            return;
        }

        _canScroll = false;
        _focusIndex = _selectedAge._id - 1;
        _listView.SetFocusOnCenter(_focusIndex, OnFinishedSetFocus);
    }

    private void ClickRightArrow(string param)
    {
        if(!SingletonMonoBehaviour<GameManager>.Instance.CAN_SCROLL_DRAG)
        {
            return;
        }

        if(!_canScroll)
        {
            return;
        }

        _canScroll = false;
        _focusIndex = _selectedAge._id + 1;
        _listView.SetFocusOnCenter(_focusIndex, OnFinishedSetFocus);
    }

    /// <summary>
    /// Relabels every item the list view returns, skipping null slots, then rebuilds the title in
    /// the new language.
    /// </summary>
    public void ChangeVillageLanguage()
    {
        int count = _listView.GetList().Count;
        GameObject go = null;

        for(int i = 0; i < count; ++i)
        {
            go = _listView.GetItem(i);
            if(null != go)
            {
                go.GetComponent<CAge>().LanguageChangeLabel();
            }
        }

        SetAgeTitle();
    }

    /// <summary>
    /// Runs after the recenter from WaitScrollComplteProc. It resets all three ids to the saved
    /// selected age, so _preId also blocks a repeat swap from OnCenterScrol.
    /// </summary>
    private void SetCurrentSelectAgeFinished()
    {
        _selectedAge = _currentAge = _listView.GetItem((int)SingletonMonoBehaviour<GameManager>.Instance._playData._selectedAgeKind).GetComponent<CAge>();
        _preId = _selectedId = _currentId = _currentAge._id;
        PlayBgm();

        SetAgeTitle();

        IngameUIController.Instance.OffBestScore();
        if (null != _action)
        {
            _action(true);
            _action = null;
        }
        _canScroll = true;
    }

    private IEnumerator WaitScrollComplteProc()
    {
        // Polls once per frame until drag or focus scrolling has ended.
        while(!_canScroll)
        {
            yield return null;
        }

        if(_selectedId != _currentId)
        {
            _listView.SetFocusOnCenter(_currentId, SetCurrentSelectAgeFinished);
        }
        else
        {
            if (null != _action)
            {
                _action(true);
                _action = null;
            }
        }
    }

    /// <summary>
    /// The title is shown only when the selected age is unlocked. An earlier age shows 9 / 9, and
    /// the current age shows level + 1, so level 4 gives "name 5 / 9", with the total wrapped in an
    /// NGUI color tag. The name comes from _currentAge's first row. Best score is on for earlier
    /// ages, and for the current age only when value is true and the age is cleared.
    /// </summary>
    public void SetAgeTitle(bool value = true)
    {
        if (_selectedAge._id <= (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
        {
            _ageTitle.enabled = true;
            _sb.Length = 0;

            int lv = SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel + 1;
            if(_selectedAge._id < (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
            {
                lv = _wholeBuildCount;
            }

            switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
            {
                case LANGUAGE.KOR:
                    _sb.AppendFormat("{0} {1} / [CBCACA]{2}[-]", _ageList[_currentAge._id][0]._name, lv, _wholeBuildCount);
                    break;
                case LANGUAGE.ENG:
                    _sb.AppendFormat("{0} {1} / [CBCACA]{2}[-]", _ageList[_currentAge._id][0]._name_eng, lv, _wholeBuildCount);
                    break;
                case LANGUAGE.JPN:
                    _sb.AppendFormat("{0} {1} / [CBCACA]{2}[-]", _ageList[_currentAge._id][0]._name_jpn, lv, _wholeBuildCount);
                    break;
                default:
                    _sb.AppendFormat("{0} {1} / [CBCACA]{2}[-]", _ageList[_currentAge._id][0]._name_eng, lv, _wholeBuildCount);
                    break;
            }
            _ageTitle.text = _sb.ToString();

            if (_selectedAge._id < (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
            {
                IngameUIController.Instance.SwitchBestScore(true);
            }
            else if(value && IsClearAge(_selectedAge._id))
            {
                IngameUIController.Instance.SwitchBestScore(true);
            }
            else
            {
                IngameUIController.Instance.SwitchBestScore(false);
            }
        }
        else
        {
            _ageTitle.enabled = false;
            IngameUIController.Instance.OffAdsPointButton();
        }
        
    }

    public void SwitchAgeTitle(bool value)
    {
        _ageTitle.enabled = value;
    }

    /// <summary>
    /// Returns false at the last age or when the next age's first row is marked coming soon, and
    /// hides the ads point button in both cases.
    /// </summary>
    public bool IsNextAgeExist()
    {
        if ((int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind + 1 >= _ageList.Length)
        {
            IngameUIController.Instance.OffAdsPointButton();
            return false;
        }
        if (_ageList[(int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind + 1][0]._comingSoon)
        {
            IngameUIController.Instance.OffAdsPointButton();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Advances the player's age, resets level and points, and saves. It then centers on the new
    /// age, letting OnFinishedSetFocus make it current and re-enable scrolling.
    /// </summary>
    public void NextAge()
    {
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetAge(SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind + 1);
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetAgeLevel(-1);
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetAgeLevelAddedPoint(0);
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
        _canScroll = false;
        if (null != _currentAge)
        {
            _currentAge.StopCloud();
        }
        // With _currentAge null, OnFinishedSetFocus skips StopCloud, since the cloud was already
        // stopped just above.
        _currentAge = null;
        _focusIndex = (int)SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind;
        _strength = 8f;
        _listView.SetFocusOnCenter(_focusIndex, OnFinishedSetFocus);
        _strength = 35f;
    }

    public void SwitchVillageScrollPanel(bool value)
    {
        _scrollPanel.enabled = value;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
