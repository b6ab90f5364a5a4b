/*
 * Drives one age panel of the village view. It lays out up to nine level sprites from a list of
 * per-level data records and shows a locked, coming-soon or built state by comparing its id with
 * the player's current age kind. The play data on GameManager (_ageKind, _ageLevel,
 * _ageLevelAddedPoint) is shared state: StartBuilding, SetPoint and SetLevelupAge move it forward,
 * while IsLastLevel and CheckAgeComplete read it to detect completion of the ninth level. Init
 * must run before the other public methods, since they index _dataList. A pooled CBuilding marks
 * the level under construction, and the completion coroutines reveal the finished sprite with
 * god-ray effects before notifying IngameUIController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class CAge : MonoBehaviour
{
    public UISprite _ground;
    /// <summary>
    /// One sprite per level slot, indexed by level; InitAge and SwitchParticle assume at least nine
    /// entries.
    /// </summary>
    public UISprite[] _levelObjs;
    /// <summary>
    /// Per-level anchor for effects and the building marker, indexed like _levelObjs.
    /// </summary>
    public Transform[] _effectPos;
    public GameObject _object;
    public GameObject _comingSoonObj;
    public UILabel _title;
    public UILabel _lock;
    public UISprite _lockIcon;

    StringBuilder _sb = new StringBuilder();
    List<AGE_INFO> _dataList;
    int _index;
    AudioSource _audioSource;

    public MoveCloud[] _clounds;

    /// <summary>
    /// Pooled particle objects for each of the nine level slots. A null row means that level has no
    /// particle pool names, and every loop skips it.
    /// </summary>
    CObject[][] _objectParticle = new CObject[9][];

    Color _darkColor = new Color(0.7f, 0.7f, 0.7f, 1);
    Color _brightColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Lets SetDarkColor skip repeated calls; SetBrightColor and AgeCompleteProc clear it.
    /// </summary>
    bool _isDark;

    public Transform _transform { get; private set; }

    public CBuilding _building { get; private set; }
    public int _id { get; private set; }
    public AGE_KIND _ageKind { get; private set; }
    public string _ageName { get; private set; }
    public string _ageName_eng { get; private set; }
    public string _ageName_jpn { get; private set; }

    void Awake()
    {
        _transform = transform;

        _audioSource = _transform.GetComponent<AudioSource>();
    }

	public void MoveCloud(){
		// One direction is shared by all clouds. Each cloud gets its own speed of 0.003, 0.006 or
		// 0.009, because the integer overload of Random.Range excludes its upper bound.
		bool moveDir = Random.Range (0, 2) == 0;
		for(int i = 0; i < _clounds.Length; ++i){
			_clounds[i].StartMove(moveDir, Random.Range(1, 4) * 0.003f);
		}
	}

    public void StopCloud()
    {
        for (int i = 0; i < _clounds.Length; ++i)
        {
            _clounds[i].Stop();
        }
    }

	/// <summary>
	/// Rewrites only the labels that are currently shown, in the current language, using the
	/// Korean, English or Japanese name field with English as the fallback. The coming-soon title
	/// puts a line of box-drawing dashes under the name.
	/// </summary>
	public void LanguageChangeLabel()
	{
		if(_comingSoonObj.activeSelf){
			if(_dataList[0]._comingSoon) {
				_sb.Length = 0;
				switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
				{
				case LANGUAGE.KOR:				_sb.AppendFormat("{0}\n─────", _dataList[0]._name);			break;
				case LANGUAGE.ENG:				_sb.AppendFormat("{0}\n─────", _dataList[0]._name_eng);		break;
				case LANGUAGE.JPN:				_sb.AppendFormat("{0}\n─────", _dataList[0]._name_jpn);		break;
				default:						_sb.AppendFormat("{0}\n─────", _dataList[0]._name_eng);		break;
				}
				_title.text = _sb.ToString();
				// Also calls Refresh on the first ReplaceWordForLanguage component found under the
				// coming-soon object.
				_comingSoonObj.transform.GetComponentInChildren<ReplaceWordForLanguage>().Refresh();
			}
		}
		if (_lock.enabled) {
			_sb.Length = 0;
			switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
			{
			case LANGUAGE.KOR:				_sb.Append (_dataList [0]._name);			break;
			case LANGUAGE.ENG:				_sb.Append (_dataList [0]._name_eng);		break;
			case LANGUAGE.JPN:				_sb.Append (_dataList [0]._name_jpn);		break;
			default:						_sb.Append (_dataList [0]._name_eng);		break;
			}
			_lock.text = _sb.ToString ();
		}
	}

    /// <summary>
    /// Entry 0 of data supplies the age-wide values (names, id, ground atlas, coming-soon flag),
    /// and entry i configures slot i, so data.Count must not exceed the number of slots. Particle
    /// rows left by an earlier Init are switched off with ObjectOff and dropped before new ones are
    /// taken from the pool.
    /// </summary>
    public void Init(List<AGE_INFO> data, int index)
    {
        for(int i = 0; i < _objectParticle.Length; ++i)
        {
            if (_objectParticle[i] != null)
            {
                for(int j = 0; j < _objectParticle[i].Length; ++j)
                {
                    _objectParticle[i][j].ObjectOff();
                }
                _objectParticle[i] = null;
            }
        }

        _dataList = data;
        _index = index;

        _ageName = _dataList[0]._name;
        _ageName_eng = _dataList[0]._name_eng;
        _ageName_jpn = _dataList[0]._name_jpn;
        _id = _dataList[0]._id;
        // The id is cast straight to AGE_KIND, so data ids must match the enum values.
        _ageKind = (AGE_KIND)_id;

        _ground.atlas = SingletonMonoBehaviour<UIVillage>.Instance._atlases[_dataList[0]._atlasIndex];
        _ground.MakePixelPerfect();

        for (int i = 0; i < _dataList.Count; ++i)
        {
            _levelObjs[i].atlas = SingletonMonoBehaviour<UIVillage>.Instance._atlases[_dataList[i]._atlasIndex];
            _levelObjs[i].spriteName = _dataList[i]._index.ToString();
            _levelObjs[i].depth = _dataList[i]._depth;
            _levelObjs[i].MakePixelPerfect();
            _levelObjs[i].transform.localPosition = _dataList[i]._localPosition;
            // The first effect position is the resting place. The completion coroutines step
            // through all of the positions and then return here.
            _effectPos[i].transform.localPosition = _dataList[i]._effectLocalPos[0];

            // A null or an empty name array both leave the row null.
            if (_dataList[i]._particlePoolName != null)
            {
                if (_dataList[i]._particlePoolName.Length > 0)
                {
                    _objectParticle[i] = new CObject[_dataList[i]._particlePoolName.Length];
                    for (int j = 0; j < _objectParticle[i].Length; ++j)
                    {
                        _objectParticle[i][j] = (CObject)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(_dataList[i]._particlePoolName[j]);
                    }
                }
            }
        }

		// Ages after the player's current one are locked. The built object is hidden, and either
		// the coming-soon title or the lock label and icon is shown, never both. For example, with
		// the player at age kind 2, a panel with id 3 is locked, while ids 2 and below show their
		// object and run InitAge.
		if(_id > FastEnumConvert.ToInt32<AGE_KIND>(SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)) {
			_object.SetActive(false);

			if(_dataList[0]._comingSoon){
				_sb.Length = 0;
				switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
				{
				case LANGUAGE.KOR:				_sb.AppendFormat("{0}\n─────", _dataList[0]._name);			break;
				case LANGUAGE.ENG:				_sb.AppendFormat("{0}\n─────", _dataList[0]._name_eng);		break;
				case LANGUAGE.JPN:				_sb.AppendFormat("{0}\n─────", _dataList[0]._name_jpn);		break;
				default:						_sb.AppendFormat("{0}\n─────", _dataList[0]._name_eng);		break;
				}
				_title.text = _sb.ToString();
				_comingSoonObj.SetActive(true);
				_lock.enabled = false;
				_lockIcon.enabled = false;
			}
			else{
				_comingSoonObj.SetActive(false);
				_lock.enabled = true;
				_lockIcon.enabled = true;

				_sb.Length = 0;
				switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
				{
				case LANGUAGE.KOR:				_sb.Append (_dataList [0]._name);			break;
				case LANGUAGE.ENG:				_sb.Append (_dataList [0]._name_eng);		break;
				case LANGUAGE.JPN:				_sb.Append (_dataList [0]._name_jpn);		break;
				default:						_sb.Append (_dataList [0]._name_eng);		break;
				}
				_lock.text = _sb.ToString ();
			}
        }
        else {
            _object.SetActive(true);
			_comingSoonObj.SetActive(false);
			_lock.enabled = false;
			_lockIcon.enabled = false;
			InitAge();
        }
    }

    /// <summary>
    /// Releases any existing building marker, then enables sprites. A past age shows all nine. The
    /// current age shows all nine once cleared, and otherwise only the levels below _ageLevel.
    /// Later ages get no sprite changes here.
    /// </summary>
    public void InitAge()
    {
        if(null != _building){
            _building.ObjectOff ();
            _building = null;
        }

        if (_id < FastEnumConvert.ToInt32<AGE_KIND>(SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind))
        {
            for (int i = 0; i < 9; ++i)
            {
                _levelObjs[i].enabled = true;
                if (_objectParticle[i] != null)
                {
                    for (int j = 0; j < _objectParticle[i].Length; ++j)
                    {
                        _objectParticle[i][j].SetPosition(_levelObjs[i].transform);
                    }
                }
            }
        }
        else if (_id == FastEnumConvert.ToInt32<AGE_KIND>(SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind))
        {
            if(SingletonMonoBehaviour<UIVillage>.Instance.IsClearAge(_id))
            {
                for (int i = 0; i < 9; ++i)
                {
                    _levelObjs[i].enabled = true;
                    if (_objectParticle[i] != null)
                    {
                        for (int j = 0; j < _objectParticle[i].Length; ++j)
                        {
                            _objectParticle[i][j].SetPosition(_levelObjs[i].transform);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < 9; ++i)
                {
                    // For example, _ageLevel 3 shows slots 0 to 2 and hides slots 3 to 8.
                    // Particles for hidden slots are not positioned.
                    if (i < SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel)
                    {
                        _levelObjs[i].enabled = true;
                        if (_objectParticle[i] != null)
                        {
                            for (int j = 0; j < _objectParticle[i].Length; ++j)
                            {
                                _objectParticle[i][j].SetPosition(_levelObjs[i].transform);
                            }
                        }
                    }
                    else
                    {
                        _levelObjs[i].enabled = false;
                    }
                }
            }
        }


        // A marker is placed only on the current, uncleared age with a non-negative level. Its
        // progress is added points divided by the level's required points, so 30 of 120 gives
        // 0.25.
        if (!SingletonMonoBehaviour<UIVillage>.Instance.IsClearAge(_id) && SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel >= 0 && _ageKind == SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)
        {
            int requirePoint = _dataList[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint;

            _building = (CBuilding)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.BUILDING);
            _building.SetBuilding(_effectPos[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel].transform, (float)SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint / (float)requirePoint);
            _building.SetScale(false);
        }
    }

    /// <summary>
    /// Toggles every particle object in every non-null row.
    /// </summary>
    public void SwitchParticle(bool value)
    {
        for (int i = 0; i < 9; ++i)
        {
            if (_objectParticle[i] != null)
            {
                for (int j = 0; j < _objectParticle[i].Length; ++j)
                {
                    _objectParticle[i][j].SwitchActive(value);
                }
            }
        }
    }

    /// <summary>
    /// Repeats Init's sprite layout without touching particles or the building marker. The locked
    /// branch always shows the lock label and never the coming-soon title; the unlocked branch
    /// fades the ground in.
    /// </summary>
    public void CheckOnOffObj()
    {
        for (int i = 0; i < _dataList.Count; ++i)
        {
            _levelObjs[i].atlas = SingletonMonoBehaviour<UIVillage>.Instance._atlases[_dataList[i]._atlasIndex];
            _levelObjs[i].spriteName = _dataList[i]._index.ToString();
            _levelObjs[i].depth = _dataList[i]._depth;
            _levelObjs[i].MakePixelPerfect();
            _levelObjs[i].transform.localPosition = _dataList[i]._localPosition;
            _effectPos[i].transform.localPosition = _dataList[i]._effectLocalPos[0];
        }

		if(_id > FastEnumConvert.ToInt32<AGE_KIND>(SingletonMonoBehaviour<GameManager>.Instance._playData._ageKind)) {
			_object.SetActive(false);
			_comingSoonObj.SetActive(false);
			_lock.enabled = true;
			_lockIcon.enabled = true;

			_sb.Length = 0;
			switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
			{
			case LANGUAGE.KOR:				_sb.Append (_dataList [0]._name);			break;
			case LANGUAGE.ENG:				_sb.Append (_dataList [0]._name_eng);		break;
			case LANGUAGE.JPN:				_sb.Append (_dataList [0]._name_jpn);		break;
			default:						_sb.Append (_dataList [0]._name_eng);		break;
			}
			_lock.text = _sb.ToString ();
        }
        else
        {
            _object.SetActive(true);
            _comingSoonObj.SetActive(false);
			_lock.enabled = false;
			_lockIcon.enabled = false;
            StartCoroutine("VisableGround");
        }


    }

    /// <summary>
    /// Fades the ground from transparent to opaque over about two seconds, because time gains half
    /// a frame's delta each frame. The final assignment guarantees it ends fully opaque.
    /// </summary>
    protected IEnumerator VisableGround()
    {
        _ground.alpha = 0;
        float time = 0;

        while(time < 1)
        {
            time += Time.deltaTime * 0.5f;
            _ground.alpha = Mathf.Lerp(0, 1, time);
            yield return null;
        }

        _ground.alpha = 1;
    }

    /// <summary>
    /// If no points have been added to the current level yet, starting a build advances _ageLevel
    /// by one. It then creates the marker if none exists, at zero progress with SetScale(true). It
    /// returns the points still required. For example, requirement 100 with 40 added returns 60 and
    /// leaves the level unchanged. Zero added at level 2 moves to level 3 and returns level 3's
    /// full requirement.
    /// </summary>
    public int StartBuilding()
    {
        if(SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint == 0)
        {
            SingletonMonoBehaviour<GameManager>.Instance._playData.SetAgeLevel(SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel + 1);
            SingletonMonoBehaviour<UIVillage>.Instance.SetAgeTitle(true);

            if (null == _building)
            {
                _building = (CBuilding)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.BUILDING);
                _building.SetBuilding(_effectPos[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel].transform, 0);
                _building.SetScale(true);
            }
        }

        int requirePoint = _dataList[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint;
        return requirePoint - SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint;
    }

    public bool IsLastLevel(int point)
    {
        // Index 8 is the last of the nine levels.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel == 8)
        {
            int remainPoint = _dataList[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint - SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint;

            // For example, requirement 200 with 150 added: a point value of 50 or more returns
            // true.
            if (point >= remainPoint)
                return true;
        }

        return false;
    }

    public bool CheckAgeComplete()
    {
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel == 8)
        {
            // This is an exact comparison, so added points above the requirement return false.
            if (_dataList[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint == SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Expects a building marker to exist. The marker is released before the completion sequence
    /// starts.
    /// </summary>
    public void AgeCompleteEnable()
    {
        _building.ObjectOff();
        _building = null;
        StartCoroutine("AgeCompleteProc");
    }

    /// <summary>
    /// Runs the final-level reveal in this order: completion sound, then message 61 formatted with
    /// slot 8's structure name, then god rays, a two-second wait, the text shown, a one-second
    /// sprite fade-in, particle placement, another two-second wait, the panel brightened, fireworks
    /// and the success sound, and finally an analytics event.
    /// </summary>
    IEnumerator AgeCompleteProc()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.BUILDCOMPLETE);
        _sb.Length = 0;
        int index = 8;
        switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
        {
            case LANGUAGE.KOR:      _sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(61), _dataList[index]._structure);        break;
            case LANGUAGE.ENG:      _sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(61), _dataList[index]._structure_eng);    break;
            case LANGUAGE.JPN:      _sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(61), _dataList[index]._structure_jpn);    break;
            default:                _sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(61), _dataList[index]._structure_eng);    break;
        }

        _levelObjs[index].color = _brightColor;
        // The sprite is enabled fully transparent so the fade-in below can reveal it.
        _levelObjs[index].alpha = 0;
        _levelObjs[index].enabled = true;

        // One god-ray effect is created for each effect position of the finished level.
        CObject[] godsObjs = new CObject[_dataList[index]._effectLocalPos.Length];
        for (int i = 0; i < godsObjs.Length; ++i)
        {
            godsObjs[i] = (CObject)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.GODSRAY);
        }
        SingletonMonoBehaviour<IngameUIController>.Instance.SetGodsRay(godsObjs);

        // The anchor is moved to each effect position in turn so its world position can be read
        // for each ray. It is then reset to the first position.
        for (int i = 0; i < godsObjs.Length; ++i)
        {
            _effectPos[index].transform.localPosition = _dataList[index]._effectLocalPos[i];
            godsObjs[i].SetEffectPosition(_effectPos[index].transform.position);
        }
        _effectPos[index].transform.localPosition = _dataList[index]._effectLocalPos[0];

        float time = 0;

        while (time < 2)
        {
            time += Time.deltaTime;
            yield return null;
        }

        SingletonMonoBehaviour<IngameUIController>.Instance.SetBuildCompleteText(_sb.ToString());
        SingletonMonoBehaviour<UIVillage>.Instance.SetAgeTitle(false);

        time = 0;
        while (time < 1)
        {
            time += Time.deltaTime;
            _levelObjs[index].alpha = Mathf.Lerp(0, 1, time);
            yield return null;
        }

        _levelObjs[index].alpha = 1;
        if (_objectParticle[index] != null)
        {
            for (int j = 0; j < _objectParticle[index].Length; ++j)
            {
                _objectParticle[index][j].SetPosition(_levelObjs[index].transform);
            }
        }

        time = 0;

        while (time < 2)
        {
            time += Time.deltaTime;
            yield return null;
        }

        _isDark = false;
        _ground.color = _brightColor;
        // Restores the bright color on the slots before the finished one, which was already set
        // bright above.
        for (int i = 0; i < index; ++i)
        {
            _levelObjs[i].color = _brightColor;
        }

        int point = _dataList[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint;

        SingletonMonoBehaviour<IngameUIController>.Instance._fireWorksSoundManager.Play();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.AGESUCCESS);
        SingletonMonoBehaviour<IngameUIController>.Instance.SetBuildStructureComplete();

        // The analytics event value is cast directly from the age id.
        SingletonMonoBehaviour<AdjustManager>.Instance.SendEvent((ADJUST_EVENT)_dataList[0]._id, 0d, null);
    }

    /// <summary>
    /// Advances the level and resets its added points to zero, so the return value is the full
    /// requirement of the new level.
    /// </summary>
    public int SetLevelupAge()
    {
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetAgeLevel(SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel + 1);
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetAgeLevelAddedPoint(0);

        int requirePoint = _dataList[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint;
        return requirePoint - SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint;
    }

    public void EnableObjectForBuildClick()
    {
        StartCoroutine("StructureCompleteProc");
    }

    /// <summary>
    /// Dims the ground and every level sprite, for example while another panel is in focus. The
    /// flag makes repeated calls do nothing.
    /// </summary>
    public void SetDarkColor()
    {
        if (_isDark) return;

        _isDark = true;

        _ground.color = _darkColor;
        for(int i = 0; i < _levelObjs.Length; ++i)
        {
            _levelObjs[i].color = _darkColor;
        }
    }
    public void SetBrightColor()
    {
        _isDark = false;

        _ground.color = _brightColor;
        for (int i = 0; i < _levelObjs.Length; ++i)
        {
            _levelObjs[i].color = _brightColor;
        }
    }

    /// <summary>
    /// Reveals a non-final level. The level has already been advanced, so the finished slot is
    /// _ageLevel minus one. The marker is hidden during the sequence, then moved to the next
    /// level's anchor with that level's progress and shown again.
    /// </summary>
    IEnumerator StructureCompleteProc()
    {

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.BUILDCOMPLETE);
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchGoodjob(true);
        _building.EnableObject(false);
        _sb.Length = 0;

        // For example, _ageLevel 4 reveals slot 3.
        int index = SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel - 1;
        switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
        {
            case LANGUAGE.KOR:      _sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(61), _dataList[index]._structure);        break;
            case LANGUAGE.ENG:      _sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(61), _dataList[index]._structure_eng);    break;
            case LANGUAGE.JPN:      _sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(61), _dataList[index]._structure_jpn);    break;
            default:                _sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(61), _dataList[index]._structure_eng);    break;
        }

        _levelObjs[index].color = _brightColor;
        _levelObjs[index].alpha = 0;
        _levelObjs[index].enabled = true;

        CObject[] godsObjs = new CObject[_dataList[index]._effectLocalPos.Length];
        for (int i = 0; i < godsObjs.Length; ++i)
        {
            godsObjs[i] = (CObject)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.GODSRAY);
        }
        SingletonMonoBehaviour<IngameUIController>.Instance.SetGodsRay(godsObjs);

        for (int i = 0; i < godsObjs.Length; ++i)
        {
            _effectPos[index].transform.localPosition = _dataList[index]._effectLocalPos[i];
            godsObjs[i].SetEffectPosition(_effectPos[index].transform.position);
        }
        _effectPos[index].transform.localPosition = _dataList[index]._effectLocalPos[0];

        float time = 0;

        while (time < 2)
        {
            time += Time.deltaTime;
            yield return null;
        }

        SingletonMonoBehaviour<IngameUIController>.Instance.SetBuildCompleteText(_sb.ToString());
        SingletonMonoBehaviour<UIVillage>.Instance.SetAgeTitle(false);

        time = 0;
        while(time < 1)
        {
            time += Time.deltaTime;
            _levelObjs[index].alpha = Mathf.Lerp(0, 1, time);
            yield return null;
        }

        _levelObjs[index].alpha = 1;
        if (_objectParticle[index] != null)
        {
            for (int j = 0; j < _objectParticle[index].Length; ++j)
            {
                _objectParticle[index][j].SetPosition(_levelObjs[index].transform);
            }
        }

        time = 0;

        while (time < 2)
        {
            time += Time.deltaTime;
            yield return null;
        }

        int point = _dataList[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint;

        // Progress is added points over the new level's requirement, usually zero right after a
        // level-up.
        _building.SetBuilding(_effectPos[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel].transform, (float)SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint / (float)point);
        _building.EnableObject(true);
        SingletonMonoBehaviour<IngameUIController>.Instance.SetBuildStructureComplete();
    }

    void EnableObject()
    {
        _levelObjs[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel].enabled = true;
    }

    /// <summary>
    /// Stores the total added points, not an increment, then updates the marker's percentage. Needs
    /// a building marker to exist.
    /// </summary>
    public void SetPoint(int point)
    {
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetAgeLevelAddedPoint(point);

        int requirePoint = _dataList[SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel]._requirePoint;
        _building.SetPercent((float)SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint / (float)requirePoint);
    }
}
