using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using System;
using System.Text;
using System.Threading.Tasks;
using SimpleJSON;

public class FireBaseDatabaseManager : SingletonMonoBehaviour<FireBaseDatabaseManager>
{
    private DatabaseReference _reference;
    private StringBuilder _sb = new StringBuilder();

    private const string _gameInfo = "GameInfo";
    private const string _cardDeck = "CardDeck";
    private const string _dataVersion = "DataVersion";
    private const string _ios = "Ios";
    private const string _aos = "Aos";
    private const string _notice = "Notice";
    private const string _notiCount = "Count";
    private const string _admobDelay = "AdmobDelay";
    private const string _version = "Version";
    private const string _marketUrl = "MarketUrl";
    private const string _shareCoin = "ShareCoin";
    private const string _facebookLike = "FacebookLikeCoin";
    private const string _focusAdmobDelay = "FocusAdmobDelay";
    private const string _focuseAdmobNewDelay = "FocusAdmobNewDelay";
    private const string _adsOrder = "AdsOrder";
    private const string _buildLevelCount = "BuildLevelCount";
    private const string _buildLevel = "BuildLevel";
    private const string _gameLevel = "GameLevel";
    private const string _freePoint = "FreePointTime";
    private const string _freePointValue = "FreePoint";
    private const string _dailyHint1 = "DailyHint1";
    private const string _dailyHint2 = "DailyHint2";
    private const string _dailyUndo1 = "DailyUndo1";
    private const string _dailyUndo2 = "DailyUndo2";
    private const string _dailyShuffle = "DailyShuffle";
    private const string _hint5 = "Hint5";
    private const string _hint25 = "Hint25";
    private const string _undo5 = "Undo5";
    private const string _undo25 = "Undo25";
    private const string _shuffle5 = "Shuffle5";
    private const string _shuffle25 = "Shuffle25";
    private const string _fullBannerCheck = "FullBannerCount";
    private const string _aPercent = "APercent";
    private const string _bPercent = "BPercent";
    private const string _cPercent = "CPercent";
    private const string _dPercent = "DPercent";
    private const string _oneCard = "OneCard";
    private const string _threeCard = "ThreeCard";
    private const string _saveDeck = "SaveDeck";
    private const string _completeOneCard = "CompleteOneCard";
    private const string _completeThreeCard = "CompleteThreeCard";
    private const string _winningBonus = "WinningBonus";
    private const string _balloonDelay = "BalloonDelay";

    private string _os;

    public bool _getGameInfo { get; private set; }
    public int _admobDelayCount { get; private set; }
    public int _shareCoinCount { get; private set; }
    public int _facebookLikeCoin { get; private set; }
    public int _freePointTime { get; private set; }
    public int _freePointCountValue { get; private set; }
    public int _focusAdmobDelayCount { get; private set; }
    public float _focusAdmobNewDelayCount { get; private set; }
    public float _balloonDelayValue { get; private set; }
    public int _adsOrderIndex { get; private set; }
    public int _buildLevelCountIndex { get; private set; }
    public Dictionary<int,List<int>> _buildLevelData { get; private set; }
    public List<int[]> _gameLevelData { get; private set; }
    public int _dailyHint1Count { get; private set; }
    public int _dailyHint2Count { get; private set; }
    public int _dailyUndo1Count { get; private set; }
    public int _dailyUndo2Count { get; private set; }
    public int _dailyShuffleCount { get; private set; }

    public int _hint5Count { get; private set; }
    public int _hint25Count { get; private set; }
    public int _undo5Count { get; private set; }
    public int _undo25Count { get; private set; }
    public int _shuffle5Count { get; private set; }
    public int _shuffle25Count { get; private set; }
    public int _fullBannerCheckCount { get; private set; }
    public int _aPercentCount { get; private set; }
    public int _bPercentCount { get; private set; }
    public int _cPercentCount { get; private set; }
    public int _dPercentCount { get; private set; }
    
    public int _saveDeckCount { get; private set; }
    public int _completeOneCardCount { get; private set; }
    public int _completeThreeCardCount { get; private set; }
    public int _winningBonusCount { get; private set; }

    private Action<object, bool> _action;
    DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    private Dictionary<string, object> _updateData = new Dictionary<string, object>();
    private bool _isEventAdded;
    protected override void Awake()
    {
        base.Awake();
#if UNITY_IOS
        _os = _ios;
#else
        _os = _aos;
#endif
        _buildLevelData = new Dictionary<int, List<int>>();
        _gameLevelData = new List<int[]>();
    }

    public void Init()
    {
        _admobDelayCount = 3;
        _shareCoinCount = 100;
        _facebookLikeCoin = 1000;
        _focusAdmobDelayCount = 0;
        _focusAdmobNewDelayCount = 0.5f;
        _freePointCountValue = 2000;
        _freePointTime = 60;
        _adsOrderIndex = 0;


        _buildLevelCountIndex = 6;

        _dailyHint1Count = 2;
        _dailyHint2Count = 1;
        _dailyUndo1Count = 2;
        _dailyUndo2Count = 1;
        _dailyShuffleCount = 2;

        _hint5Count = 5;
        _hint25Count = 25;
        _undo5Count = 5;
        _undo25Count = 25;
        _shuffle5Count = 5;
        _shuffle25Count = 25;

        _fullBannerCheckCount = 3;

        _saveDeckCount = 0;
        _completeOneCardCount = 5;
        _completeThreeCardCount = 5;
        _winningBonusCount = 10;
        _balloonDelayValue = 120f;

        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-database.example/");
        dependencyStatus = FirebaseApp.CheckDependencies();

        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
            });
        }
        else
        {
            InitializeFirebase();
        }

    }

    private void InitializeFirebase()
    {
        if (null == _reference)
            _reference = FirebaseDatabase.DefaultInstance.RootReference;

        _reference.ChildChanged += ChildChanged;
        _isEventAdded = true;
    }

    private void ChildChanged(object sender, ChildChangedEventArgs e)
    {
        _updateData.Clear();
    }

    public void GetGameInfo()
    {

        _getGameInfo = false;

        // A value that fails to parse ends OnGameInfo early; the start goes on with what was read.
        _reference.Child(_gameInfo).GetValueAsync().ContinueWith(OnGameInfo).ContinueWith(task =>
        {
            if (task.IsFaulted)
                Debug.LogException(task.Exception.InnerException);
            _getGameInfo = true;
        });
    }

    private void OnGameInfo(Task<DataSnapshot> task)
    {
        if (task.IsFaulted)
        {
            SingletonMonoBehaviour<GameManager>.Instance._isUpdate = false;
        }
        else
        {
            string[] localVersion = SingletonMonoBehaviour<GameManager>.Instance._gameVersion.Split('.');

            _sb.Length = 0;
            _sb.AppendFormat("{0}/{1}", _os, _version);
            string[] serverVersion = task.Result.Child(_sb.ToString()).Value.ToString().Split('.');

            string localStr = string.Empty;
            string serverStr = string.Empty;

            if (localVersion[localVersion.Length - 1].Length == 1)
                localStr = string.Format("{0}{1}0{2}", localVersion[0], localVersion[1].PadLeft(2, '0'), localVersion[2]);
            else
            {
                for (int i = 0; i < localVersion.Length; i++)
                {
                    localStr = string.Format("{0}{1}", localStr, i == 0 ? localVersion[i] : localVersion[i].PadLeft(2, '0'));
                }
            }

            if (serverVersion[serverVersion.Length - 1].Length == 1)
                serverStr = string.Format("{0}{1}0{2}", serverVersion[0], serverVersion[1].PadLeft(2, '0'), serverVersion[2]);
            else
            {
                for (int i = 0; i < serverVersion.Length; i++)
                {
                    serverStr = string.Format("{0}{1}", serverStr, i == 0 ? serverVersion[i] : serverVersion[i].PadLeft(2, '0'));
                }
            }

            int localValue = int.Parse(localStr);
            int serverValue = int.Parse(serverStr);

            if (localValue < serverValue)
                SingletonMonoBehaviour<GameManager>.Instance._isUpdate = true;

            _sb.Length = 0;
            _sb.AppendFormat("{0}/{1}", _os, _notice);

            JSONNode noticeNode = JSON.Parse(task.Result.Child(_sb.ToString()).GetRawJsonValue());
            int count = noticeNode[_notiCount].AsInt;

            SingletonMonoBehaviour<GameManager>.Instance._noticeUrl = new string[count];
            SingletonMonoBehaviour<GameManager>.Instance._noticeLink = new string[count];
            SingletonMonoBehaviour<GameManager>.Instance._noticeIndex = new int[count];

            for (int i = 0; i < count; i++)
            {
                SingletonMonoBehaviour<GameManager>.Instance._noticeUrl[i] = noticeNode[string.Format("Url_{0}", i + 1)].Value;
                SingletonMonoBehaviour<GameManager>.Instance._noticeLink[i] = noticeNode[string.Format("Link_{0}", i + 1)].Value;
                SingletonMonoBehaviour<GameManager>.Instance._noticeIndex[i] = i +1 ;
            }

            _admobDelayCount = Convert.ToInt32(task.Result.Child(_admobDelay).Value.ToString());
            SingletonMonoBehaviour<GameManager>.Instance.SetMarketUrl(task.Result.Child(string.Format("{0}/{1}", _os, _marketUrl)).Value.ToString());
            _shareCoinCount = Convert.ToInt32(task.Result.Child(_shareCoin).Value.ToString());
            _facebookLikeCoin = Convert.ToInt32(task.Result.Child(_facebookLike).Value.ToString());

            _sb.Length = 0;
            _sb.AppendFormat("{0}/{1}", _os, _focusAdmobDelay);
            _focusAdmobDelayCount = Convert.ToInt32(task.Result.Child(_sb.ToString()).Value.ToString());

            _sb.Length = 0;
            _sb.AppendFormat("{0}/{1}", _os, _focuseAdmobNewDelay);
            _focusAdmobNewDelayCount = Convert.ToSingle(task.Result.Child(_sb.ToString()).Value.ToString());

            _sb.Length = 0;
            _sb.AppendFormat("{0}/{1}", _os, _adsOrder);
            _adsOrderIndex = Convert.ToInt32(task.Result.Child(_sb.ToString()).Value.ToString());

            _buildLevelCountIndex = Convert.ToInt32(task.Result.Child(_buildLevelCount).Value.ToString());

            for (int i = 0; i < _buildLevelCountIndex; ++i)
            {
                _buildLevelData.Add(i,new List<int>());
                _sb.Length = 0;
                _sb.AppendFormat("{0}/{1}", _buildLevel,i);
                string[] levels = task.Result.Child(_sb.ToString()).Value.ToString().Split(',');

                for(int j = 0; j <levels.Length; j++)
                {
                    _buildLevelData[i].Add(Convert.ToInt32(levels[j]));
                }
            }

            for (int i = 0; i < 9; ++i)
            {
                _sb.Length = 0;
                _sb.AppendFormat("{0}/{1}", _gameLevel,i + 1);
                string[] levels = task.Result.Child(_sb.ToString()).Value.ToString().Split(',');
                int[] intData = new int[levels.Length];
                for (int j = 0; j < levels.Length; j++)
                {
                    intData[j] = Convert.ToInt32(levels[j]);
                }
                _gameLevelData.Add(intData);
            }

            _freePointTime = Convert.ToInt32(task.Result.Child(_freePoint).Value.ToString());
            _freePointCountValue = Convert.ToInt32(task.Result.Child(_freePointValue).Value.ToString());

            _dailyHint1Count = Convert.ToInt32(task.Result.Child(_dailyHint1).Value.ToString());
            _dailyHint2Count = Convert.ToInt32(task.Result.Child(_dailyHint2).Value.ToString());
            _dailyUndo1Count = Convert.ToInt32(task.Result.Child(_dailyUndo1).Value.ToString());
            _dailyUndo2Count = Convert.ToInt32(task.Result.Child(_dailyUndo2).Value.ToString());
            _dailyShuffleCount = Convert.ToInt32(task.Result.Child(_dailyShuffle).Value.ToString());

            _hint5Count = Convert.ToInt32(task.Result.Child(_hint5).Value.ToString());
            _hint25Count = Convert.ToInt32(task.Result.Child(_hint25).Value.ToString());
            _undo5Count = Convert.ToInt32(task.Result.Child(_undo5).Value.ToString());
            _undo25Count = Convert.ToInt32(task.Result.Child(_undo25).Value.ToString());
            _shuffle5Count = Convert.ToInt32(task.Result.Child(_shuffle5).Value.ToString());
            _shuffle25Count = Convert.ToInt32(task.Result.Child(_shuffle25).Value.ToString());

            _fullBannerCheckCount = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _os, _fullBannerCheck)).Value.ToString());

            _aPercentCount = Convert.ToInt32(task.Result.Child(_aPercent).Value.ToString());
            _bPercentCount = Convert.ToInt32(task.Result.Child(_bPercent).Value.ToString());
            _cPercentCount = Convert.ToInt32(task.Result.Child(_cPercent).Value.ToString());
            _dPercentCount = Convert.ToInt32(task.Result.Child(_dPercent).Value.ToString());
            _saveDeckCount = Convert.ToInt32(task.Result.Child(_saveDeck).Value.ToString());

            _completeOneCardCount = Convert.ToInt32(task.Result.Child(_completeOneCard).Value.ToString());
            _completeThreeCardCount = Convert.ToInt32(task.Result.Child(_completeThreeCard).Value.ToString());
            _winningBonusCount = Convert.ToInt32(task.Result.Child(_winningBonus).Value.ToString());

            _balloonDelayValue = Convert.ToSingle(task.Result.Child(_balloonDelay).Value.ToString());
        }

        _getGameInfo = true;
    }
    
    public void SetDeckData(string value)
    {
        DateTime utc = SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime();

        switch(SingletonMonoBehaviour<StageManager>.Instance._gameKind)
        {
            case GAME_KIND.ONE:
                _updateData[string.Format("{0}/{1}/{2}/{3}",
                    _cardDeck,_oneCard,
                    string.Concat(utc.Year, string.Format("{0:00}", utc.Month), string.Format("{0:00}", utc.Day)),
                    string.Concat(string.Format("{0:00}", utc.Hour), string.Format("{0:00}", utc.Minute), string.Format("{0:00}", utc.Second)))] = value;
                    break;
            case GAME_KIND.THREE:
                _updateData[string.Format("{0}/{1}/{2}/{3}",
                    _cardDeck, _threeCard,
                    string.Concat(utc.Year, string.Format("{0:00}", utc.Month), string.Format("{0:00}", utc.Day)),
                    string.Concat(string.Format("{0:00}", utc.Hour), string.Format("{0:00}", utc.Minute), string.Format("{0:00}", utc.Second)))] = value;
                    break;

        }
         
        UpdateData();
    }

    private void UpdateData()
    {
        _reference.UpdateChildrenAsync(_updateData);
    }

    protected override void OnDestroy()
    {
        if (_isEventAdded)
        {
            _reference.ChildChanged -= ChildChanged;
        }
        base.OnDestroy();
    }

}
