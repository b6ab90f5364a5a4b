/*
 * Deals and runs a seven-line solitaire game of 52 cards: 28 in a triangle across seven bottom
 * lines and 24 in a face-down draw pile turned one or three at a time. Every card sits in several
 * parallel lists at once (all cards, pile, bottom, top, per line, per result pile), and
 * MoveCardList and MoveCheckCardList keep them in step after each move. A new deal runs GameStart,
 * an ad wait, the deal, a first-move check, a retry snapshot and a deal animation. Undo, hint,
 * shuffle and auto-complete all read these lists, and undo, hint and shuffle are refused while
 * _isCardProcessing is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// All per-game card state lives on this one component. GameStartCallBack and RetryCallBack reset
/// it and LoadPreSavedGame rebuilds it, so a list or flag added here needs handling in all three or
/// it will carry over from one game into the next.
/// </summary>
public class CardManager : SingletonMonoBehaviour<CardManager>
{

    #region inspector
    public Transform _cardStartTr;
    public Transform _backCardPos;              // 카드 쌓여있는 곳
    public Transform _appearCardPos;
    /// <summary>
    /// Index 0 is the playable face-up draw slot (_appear1Card), 1 the next slot (_appear2Card) and
    /// 2 the stacked slot shared by every card in _appear3Card. AddAppearCard numbers the same
    /// slots 1, 2 and 3, so slot n sits at index n - 1.
    /// </summary>
    public Transform[] _appearCardPoses;        // 카드 나오는 곳 1장, 3장씩 나올때의 카드 위치
    public Transform[] _upCardBasePoses;        // 위쪽의 카드 베이스들의 위치
    /// <summary>
    /// One anchor per bottom line, indexed like _lineCardList; each dealt card takes its local
    /// position from the anchor of its line before the deal animation runs.
    /// </summary>
    public Transform[] _cardBasePoses;          // 아래쪽 카드 베이스들의 위치
    /// <summary>
    /// Four result bases, index i matching _resultCardList[i]. A rank-1 card is sent to the first
    /// base whose result list is empty, and the same index names the RESULT_n undo targets.
    /// </summary>
    public CardBasePos[] _upBase;               // 위쪽 카드 베이스
    /// <summary>
    /// Seven bottom bases, index i matching _lineCardList[i]. Their colliders are on only while a
    /// line is empty (see CardLineCalc), which is how an emptied line becomes a target again.
    /// </summary>
    public CardBasePos[] _botBase;              // 아래쪽 카드 베이스
    public AudioSource _audioSource;
    public GameObject _winningObj;
    public UIWidget _winningWidge;
    public UILabel _winningLabel;
    #endregion

    #region 상수
    /// <summary>
    /// 52 cards split as _firstBottomCardCount (1 + 2 + ... + 7 = 28) plus _appearCardCount (24).
    /// RetryCallBack and GameClearProc rely on this split: snapshot entries 0..27 are the bottom
    /// lines and 28..51 the draw pile.
    /// </summary>
    private const int _cardCount = 52;
    private const int _appearCardCount = 24;
    private const int _firstBottomCardCount = 28;
    /// <summary>
    /// Ranks per suit. Ranks run 1..13; rank 1 is the card sent to empty result piles and rank 13
    /// the one sent to empty lines. Also used as id / 13 to pick a suit and as the size that marks
    /// a result pile full.
    /// </summary>
    private const int _oneKindCardCount = 13;
    /// <summary>
    /// Capacity of each bottom-line list and the bound for random draw-pile slots in GetRandomInfo:
    /// Range(0, 19) picks slots 0..18 for the rank-13 cards and Range(20, 24) picks 20..23 for the
    /// B card, so the two never share a slot.
    /// </summary>
    private const int _maxOneLineCount = 20;
    #endregion

    /// <summary>
    /// Scratch buffer shared by several methods. Each use sets Length = 0 first, so no caller may
    /// rely on its contents across a call into another method that also writes to it.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();
    private StringBuilder _diaSb = new StringBuilder();
    private StringBuilder _spadeSb = new StringBuilder();
    private StringBuilder _heartSb = new StringBuilder();
    private StringBuilder _cloverSb = new StringBuilder();

    private float _clickUndoTime;
    /// <summary>
    /// Scratch position filled by the lookups in MoveCardList and MoveCheckCardList; it only means
    /// something inside the call that set it.
    /// </summary>
    private int _moveCardIndex;

    #region 보여주는 카드 데이터들
    /// <summary>
    /// Snapshot of the deal taken by SaveRetryInfo: 28 bottom entries in deal order, then 24 draw
    /// pile entries. ReTry replays it, GameClearProc turns it into a deck string, and
    /// GameStartCallBack clears it before each new deal.
    /// </summary>
    public List<RETRY_INFO> RetryCardInfo { get { return _reTryCardInfo; } }
    private List<RETRY_INFO> _reTryCardInfo = new List<RETRY_INFO>();

    /// <summary>
    /// The draw pile: face-down cards plus those already turned. Turning counts back from the end,
    /// so the last entry is turned first. A card leaves this list only when played to a line or
    /// result pile (MoveCardList), and a card undone back into it is re-sorted with
    /// CompareAppearCardIndex.
    /// </summary>
    public List<CCard> AppearCardList { get { return _appearCardList; } }               // 카드를 생성해서 쌓이는 곳
    private List<CCard> _appearCardList = new List<CCard>(_appearCardCount);       // 쌓여있는 카드

    private List<CCard> _bottomLineCardList = new List<CCard>(7);
    private List<CCard> _upLineCardList = new List<CCard>(4);
    /// <summary>
    /// Every card currently on any result pile, in arrival order; the order within each pile lives
    /// in _resultCardList.
    /// </summary>
    public List<CCard> UpCardBaseList { get { return _upCardBaseList; } }        // 맨 위에 올라간 카드들
    private List<CCard> _upCardBaseList = new List<CCard>(_cardCount);    // 맨 위쪽 카드 베이스

    /// <summary>
    /// Every card currently in any bottom line. Right after a deal its order is the triangle deal
    /// order, row by row, which SaveRetryInfo, the parent indexing and the deal animation depend
    /// on; later moves append to the end.
    /// </summary>
    public List<CCard> CardBaseList { get { return _cardBaseList; } }            // 밑에 배치된 카드
    private List<CCard> _cardBaseList = new List<CCard>(_cardCount);      // 밑바닥에 배치된 카드
    #endregion

    /// <summary>
    /// All 52 card objects in creation order. Undo, save loading and retry find cards by their
    /// _index with a linear search over this list.
    /// </summary>
    public List<CCard> WholeCardList { get { return _wholeCardList; } }             // 생성된 카드들
    private List<CCard> _wholeCardList = new List<CCard>(_cardCount);



    #region 섞기
    /// <summary>
    /// Pool of unused positions 0..n-1. Drawing one at random and removing it each time fills
    /// _shuffleList with a permutation; e.g. n = 3 with draws 1, then 0, then the last left gives
    /// [1, 0, 2].
    /// </summary>
    private List<int> _shuffleRandomList = new List<int>(_cardCount);               // 밑바닥을 섞을때 랜덤을 돌리는 용도 리스트
    private List<int> _shuffleList = new List<int>(_cardCount);                     // 밑바닥 섞기
    /// <summary>
    /// Slot snapshots of every shuffled card, all taken before any card is handed a new one, so
    /// every reassignment reads pre-shuffle values.
    /// </summary>
    private List<SHUFFLE_BOTTOM_CARD_INDEX> _shuffleBottomCardIndexList = new List<SHUFFLE_BOTTOM_CARD_INDEX>();    // 밑바닥 섞기
    #endregion

    #region 카드의 정보
    public int[] CardLineCount { get { return _cardLineCount; } }
    /// <summary>
    /// Cards per bottom line, 1..7 after a deal. CardLineCalc adds signed deltas and switches the
    /// base collider at zero; the array is kept apart from _lineCardList and saved with the game.
    /// </summary>
    private int[] _cardLineCount;                 // 현재 일렬에 있는 카드수
    #endregion

    #region 현재 상태
    /// <summary>
    /// How many pile cards have been turned, counted back from the end of _appearCardList. E.g.
    /// with 24 cards and 3 turned, the next card to turn is at 24 - 1 - 3 = 20.
    /// </summary>
    public int _currentAppearIndex { get; private set; }                           // 다음에 나올 카드 인덱스
    public int _currentClickCardIndex { get; private set; }                        // 밑바닥 43개를 클릭실패하기위한 인덱스
    #endregion

    /// <summary>
    /// Card ids 0..51 not yet dealt. Only id / 13 is read, giving the suit group (0 heart, 1 spade,
    /// 2 diamond, 3 clover); the rank comes from that suit's own list. E.g. id 30 gives 30 / 13 =
    /// 2, diamond. One id is removed per dealt card, so each group's size stays equal to its suit
    /// list's length.
    /// </summary>
    private List<int> _randomList = new List<int>(_cardCount);                     // 무라 패턴 카드 생성 리스트

    /// <summary>
    /// Rank slots 0..12 still free for one suit; a dealt card gets slot + 1, so slot 0 becomes rank
    /// 1 and slot 12 rank 13. GetRandomInfo takes from the ends: the last entry for a rank-13 card,
    /// the first for a rank-1 card.
    /// </summary>
    private List<int> _heartList = new List<int>(_oneKindCardCount);               // 무라 패턴 카드 생성 리스트
    private List<int> _diamondList = new List<int>(_oneKindCardCount);             // 무라 패턴 카드 생성 리스트
    private List<int> _spadeList = new List<int>(_oneKindCardCount);               // 무라 패턴 카드 생성 리스트
    private List<int> _cloverList = new List<int>(_oneKindCardCount);              // 무라 패턴 카드 생성 리스트

    #region 실행 취소
    public Stack<MOVE_INFO> MoveInfoStack { get { return _moveInfoStack; } }
    /// <summary>
    /// Undo records, newest on top. ClickUndo pops one per press, or two or three for a multi-card
    /// draw-three turn; a shuffle, a new game and a retry clear it.
    /// </summary>
    private Stack<MOVE_INFO> _moveInfoStack = new Stack<MOVE_INFO>();            // 움직임 정보
    #endregion

    #region 이동하는 카드 위치 리스트, 밑바닥 7줄, 맨 윗줄 4줄
    public List<CCard>[] LineCardList { get { return _lineCardList; } }
    /// <summary>
    /// One list per bottom line, deepest card at index 0 and the exposed card last; hint, auto-move
    /// and auto-complete all read the last entry as the playable card.
    /// </summary>
    private List<CCard>[] _lineCardList = new List<CCard>[7];                      // 밑바닥 카드 리스트

    public List<CCard>[] ResultCardList { get { return _resultCardList; } }
    /// <summary>
    /// One list per result pile, bottom first; a pile is full at 13 entries, which GameClearProc
    /// waits for on all four.
    /// </summary>
    private List<CCard>[] _resultCardList = new List<CCard>[4];                    // 맨 위줄 카드 리스트
    #endregion

    #region Appear3
    /// <summary>
    /// Draw slot 1: the only turned card set active and so playable; null when the slot is empty.
    /// </summary>
    public CCard _appear1Card { get; private set; }                                // 나온후 대기카드
    public CCard _appear2Card { get; private set; }
    public Stack<CCard> Appear3Card { get { return _appear3Card; } }
    /// <summary>
    /// Cards stacked in slot 3, most recent on top. The pull methods pop from here to refill slots
    /// 1 and 2 when a card is played or undone.
    /// </summary>
    private Stack<CCard> _appear3Card = new Stack<CCard>();                      // 쌓여있는 세번째 카드
    /// <summary>
    /// Scratch stack ClickUndo uses to reverse card order when a pile reset is undone.
    /// </summary>
    private Stack<CCard> _appear3CardRevers = new Stack<CCard>();
    #endregion

    #region 현재의 게임의 상황
    /// <summary>
    /// Debounce for CheckAutoMove: it clears this on each tap and AutoCheckComplte sets it again,
    /// so a second tap before that is ignored.
    /// </summary>
    public bool _canAutoCheckClick { get; private set; }                           //  따닥따닥 체크
    /// <summary>
    /// Set once the auto-complete condition is met so its popup shows only once; a new game, retry
    /// or load clears it.
    /// </summary>
    public bool _gameClear { get; private set; }                                   //  자동 완료시 이전 카드들로 완료 확인
    public bool _canAppearCard;                                                      //  다음카드 열기 연속 방지
    public int _appearThreeCardCount { get; private set; }                          //  Appear3에서 쓰는 카드 개수
    /// <summary>
    /// Undo animations still running. ClickUndo adds one per card it sends back (the whole pile
    /// count when undoing a reset) and UndoCompleteThree takes one off. While above zero, undo and
    /// hint are refused and MoveCardList skips the +100 and -100 scores of bottom and result moves.
    /// </summary>
    public int _canUndoCount { get; private set; }                                  //  한번의 다음 카드 열기로 얻은 실행 취소 남은 개수
    public int _autoCompleteCount { get; private set; }                             //  자동 완료 할때의 카운트
    public bool _isHIntPlay { get; private set; }                                   //  힌트 중인지 체크
    public int _clickCardIndex { get; private set; }                                //  카드클릭시 클릭한 카드 인덱스
    public bool _isCardProcessing { get; private set; }                             //  카드들이 이동중임을 체크해줌
    /// <summary>
    /// A counter, not a flag: each SetCardPushPull(true) must be matched by a false. GameClearProc
    /// waits until it is back to zero before its next move.
    /// </summary>
    public int _isCardPushPullCount { get; private set; }                           //  카드들이 드로우 중임을 체크해줌
    public List<int> IsMoveOneMoreCard { get { return _isMoveOneMoreCard; } }
    /// <summary>
    /// One counter per pass through the draw pile; the last entry counts cards played from the pile
    /// in the current pass. A reset with that counter still at 0 costs 40 points, then a new 0 is
    /// added. Starts as [0], and undoing a reset removes the last entry.
    /// </summary>
    private List<int> _isMoveOneMoreCard = new List<int>();                        //  다음 카드를 n개 움직였는지 체크
    /// <summary>
    /// True while a deal or retry is being laid out and animated; the deal animations clear it at
    /// their end.
    /// </summary>
    public bool _isCardShuffle { get; private set; }                                //  내가 한게 아닌 카드 셔플
    /// <summary>
    /// Shuffles used this game; any shuffle stops GameClearProc from sending the deal as a deck
    /// string.
    /// </summary>
    public int _clickShuffleCount { get; private set; }
    #endregion





    #region 카드들
    /// <summary>
    /// GetRandomInfo tries at most four rank-13 cards for the draw pile, one roll each, taking
    /// suits in the order heart, spade, diamond, clover as rolls succeed.
    /// </summary>
    private const int _maxCreateThreeCardCount = 4;                    // (24 / 3)장에서 만들 카드의 개수

    /// <summary>
    /// Parallel lists with one entry per rank-13 card from GetRandomInfo: the card object, its suit
    /// and its draw pile slot; entry j of each belongs together.
    /// </summary>
    private List<CCard> _cCard = new List<CCard>();
    private List<POOL_NAME> _cCardPoolName = new List<POOL_NAME>();
    private List<int> _xC = new List<int>();

    /// <summary>
    /// Level rows of three percentages: [0] chance of the A card, [1] of the B card and [2] of each
    /// rank-13 card, read by GetRandomInfo.
    /// </summary>
    private List<int[]> _gameLevel = new List<int[]>();
    private int[] _cardCreateRandomInfo;                                           // _gameLevel에서 json에서 받은 값
    /// <summary>
    /// Cards already used as a source in SetCardLevel's first pass; GetChangeCard_UpNumber skips
    /// them as targets.
    /// </summary>
    private List<int> _changeIndex = new List<int>();

    /// <summary>
    /// Rank-1 card made by GetRandomInfo for bottom line _xA at row _yA; null when its roll failed,
    /// in which case that spot gets a random card.
    /// </summary>
    private CCard _aCard;                                                          // A를 만들 카드
    private POOL_NAME _aCardPoolName;                                              // _aCard 의 무늬 이름
    private int _xA;                                                               // A카드를 포함 시킬 줄
    private int _yA;                                                               // A카드를 포함 시킬 열

    /// <summary>
    /// Rank-1 card made by GetRandomInfo for draw pile slot _xB, in a suit group other than the A
    /// card's.
    /// </summary>
    private CCard _bCard;                                                          // 밑쪽 줄의 X를 만들 카드
    private POOL_NAME _bCardPoolName;                                              // 밑쪽 _bCard 의 무늬 이름
    private int _xB;
    private int _yB;

    private CCard _tempAppear3Card;                                                //  Appear3를 체크할 임시 카드
    private CCard _tempCheckCard;                                                  //  현재 이동 가능을 체크할 임시 카드

    private CCard _tempHintBase;                                                   //  힌트를 체크할 밑줄의 임시 카드
    private CCard _tempHintCheck;                                                  //  힌트를 체크할 _tempHintBase에 연결가능한 카드

    private CCard _tempCompleteCard;                                               //  완료 직전 맨윗줄 올리기 용
    private CCard _tempCompleteCheckCard;                                          //  완료 직전 맨 윗줄 올리기 용

    /// <summary>
    /// Scratch pair shared by SetCardLevel, the GetChangeCard helpers and CardShuffleProc. The
    /// helpers overwrite _shuffleDesc while scanning, so its value is only meaningful right after a
    /// helper returns non-null.
    /// </summary>
    private CCard _shuffleSrc;                                                     //  카드 섞기 바꾸려는 타겟 카드
    private CCard _shuffleDesc;                                                    //  카드 섞기 타겟 카드가 가질 카드

    private CCard _undoCard;                                                       //  이전 상태로 움직일 카드


    #endregion


    #region 카드 UI
    public UISprite _refreshSpr;
    public UISprite[] _aSpr;
    public UISprite[] _kSpr;
    #endregion

    /// <summary>
    /// Set by GameStart; when true the deal animation skips the first-win popup.
    /// </summary>
    private bool _isRestart;

    /// <summary>
    /// Local positions applied by SwitchCardPos: entry 0 the face-down pile, 1 to 4 the result
    /// bases, 5 the draw area, 6 to 8 the three draw slots. _rightPos mirrors it: the pile goes
    /// from x -300 to 300 and the slots fan the other way (70, 35, 0 against 0, -35, -70).
    /// </summary>
    Vector3[] _leftPos = new Vector3[9]
                    {
                            new Vector3(-300.0f, 156.0f,0.0f),
                            new Vector3(0.0f, 156.0f,0.0f),
                            new Vector3(100.0f, 156.0f,0.0f),
                            new Vector3(200.0f, 156.0f,0.0f),
                            new Vector3(300.0f, 156.0f,0.0f),
                            new Vector3(-200.0f, 156.0f,0.0f),

                            new Vector3(70, 0, 0),
                            new Vector3(35, 0, 0),
                            new Vector3(0, 0, 0)
                    };
    Vector3[] _rightPos = new Vector3[9]
                    {
                            new Vector3(300, 156.0f,0.0f),
                            new Vector3(-300.0f, 156.0f,0.0f),
                            new Vector3(-200.0f, 156.0f,0.0f),
                            new Vector3(-100.0f, 156.0f,0.0f),
                            new Vector3(0.0f, 156.0f,0.0f),
                            new Vector3(200.0f, 156.0f,0.0f),

                            new Vector3(0, 0, 0),
                            new Vector3(-35, 0, 0),
                            new Vector3(-70, 0, 0)
                    };

    #region Enumerator
    /// <summary>
    /// Handle of the running PlayHintProc, null when none; the loop itself ends when _isHIntPlay is
    /// cleared.
    /// </summary>
    private IEnumerator _playHintProc;                      //  힌트 제어 코루틴
    private CObject _hintCard;
    #endregion

    /// <summary>
    /// Shows or hides the win-streak widget. Only when showing does it place the widget and refresh
    /// the label; hiding leaves the old text in place.
    /// </summary>
    public void SwitchWinningCount(bool value, bool isUp)
    {
        if (value)
        {
            UpDownWinningWidget(isUp);

            _sb.Length = 0;
            // Group-separator pattern with no decimals: a streak of 1234 shows as "1,234" under
            // the current culture's separator.
            _sb.AppendFormat("{0:#,##0}", SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint);
            _winningLabel.text = _sb.ToString();
        }

        _winningObj.SetActive(value);
    }
    /// <summary>
    /// Both layouts keep the bottom anchor at -20 and move only the top: 280 when up, 80 otherwise;
    /// ResetAnchors is needed for the new offsets to take effect.
    /// </summary>
    private void UpDownWinningWidget(bool value)
    {
        if (value)
        {
            _winningWidge.bottomAnchor.absolute = -20;
            _winningWidge.topAnchor.absolute = 280;
            _winningWidge.ResetAnchors();
        }
        else
        {
            _winningWidge.bottomAnchor.absolute = -20;
            _winningWidge.topAnchor.absolute = 80;
            _winningWidge.ResetAnchors();
        }
    }

    /// <summary>
    /// Allocates the seven line lists and four result lists before anything indexes them, loads the
    /// preset decks and level data, then applies the saved left or right layout. With no cards yet,
    /// SwitchCardPos only moves anchors and saves the play data.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            _lineCardList[i] = new List<CCard>(_maxOneLineCount);
        }
        for (int i = 0; i < _resultCardList.Length; i++)
        {
            _resultCardList[i] = new List<CCard>(_oneKindCardCount);
        }

        LoadCompleteDeck();

        _clickUndoTime = Time.time;
        SetClickCardIndex();

        SetGameLevel();

        SwitchCardPos(SingletonMonoBehaviour<GameManager>.Instance._playData._cardPos);
    }

    #region 자동완성 카드
    private List<CompleteCardDeckList> _oneCompleteDeckList = new List<CompleteCardDeckList>();
    private List<CompleteCardDeckList> _threeCompleteDeckList = new List<CompleteCardDeckList>();
    /// <summary>
    /// Fills the two preset deck lists from text resources where decks are separated by '@'. Line
    /// breaks are stripped from each chunk before CompleteCardDeckList parses it, so one deck may
    /// span several lines. GameStartCallBack removes a preset when it deals it, so each is dealt at
    /// most once per session.
    /// </summary>
    private void LoadCompleteDeck()
    {
        _sb.Length = 0;
        _sb.Append("Deck/OneCardDeck");
        TextAsset datasheetOne = Resources.Load(_sb.ToString(), typeof(TextAsset)) as TextAsset;

        // Each '@'-separated chunk becomes one deck entry.
        string[] line = datasheetOne.ToString().Split('@');

        CompleteCardDeckList list = new CompleteCardDeckList();
        for (int i = 0; i < line.Length; i++)
        {
            _sb.Length = 0;
            _sb.Append(line[i].Replace("\n", string.Empty).Replace("\r", string.Empty));
            list = new CompleteCardDeckList(_sb);
            _oneCompleteDeckList.Add(list);
        }

        _sb.Length = 0;
        _sb.Append("Deck/ThreeCardDeck");
        TextAsset datasheetThree = Resources.Load(_sb.ToString(), typeof(TextAsset)) as TextAsset;

        line = datasheetThree.ToString().Split('@');

        for (int i = 0; i < line.Length; i++)
        {
            _sb.Length = 0;
            _sb.Append(line[i].Replace("\n", string.Empty).Replace("\r", string.Empty));
            list = new CompleteCardDeckList(_sb);
            _threeCompleteDeckList.Add(list);
        }

    }
    #endregion

    #region 게임 레벨 불러오기
    /// <summary>
    /// Uses the remote level table when it has rows; otherwise reads the local table. Each row
    /// becomes an int[3] of the A, B and C percentages.
    /// </summary>
    private void SetGameLevel()
    {
        if (SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._gameLevelData.Count > 0)
        {
            _gameLevel = SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._gameLevelData;
        }
        else 
        {
            // Queries level ageLevel + 1, never below 0: ageLevel 2 asks for '3', and ageLevel -5
            // asks for '0'.
            List<Hashtable> datas = SingletonMonoBehaviour<GameData>.Instance.GetGameData(string.Format("select * from level where level = '{0}'", Mathf.Max(SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel + 1, 0)));
            for (int i = 0; i < datas.Count; i++)
            {
                int[] levelData = new int[3];

                // Columns A, B and C become indices 0, 1 and 2: the A-card, B-card and
                // rank-13-card chances.
                levelData[0] = Convert.ToInt32(datas[i]["A"].ToString());
                levelData[1] = Convert.ToInt32(datas[i]["B"].ToString());
                levelData[2] = Convert.ToInt32(datas[i]["C"].ToString());

                _gameLevel.Add(levelData);
            }
        }
    }
    #endregion



    #region 카드 연대 바뀌었을때 깔끔하게 밀기
    /// <summary>
    /// Points the refresh, A and K sprites at names built from the selected age kind: kind 2 gives
    /// "2_Refresh", "2_A" and "2_K", and every sprite in _aSpr and _kSpr gets the same name.
    /// </summary>
    public void SetFixedCardSpr() 
    {
        int ageKind = FastEnumConvert.ToInt32(SingletonMonoBehaviour<GameManager>.Instance._playData._selectedAgeKind);

        _sb.Length = 0;
        _sb.AppendFormat("{0}_Refresh", ageKind);
        _refreshSpr.spriteName = _sb.ToString();

        _sb.Length = 0;
        _sb.AppendFormat("{0}_A", ageKind);
        for (int i = 0; i < _aSpr.Length; i++)
        {
            _aSpr[i].spriteName = _sb.ToString();
        }

        _sb.Length = 0;
        _sb.AppendFormat("{0}_K", ageKind);
        for (int i = 0; i < _kSpr.Length; i++)
        {
            _kSpr[i].spriteName = _sb.ToString();
        }
    }
    #endregion

    #region 카드 초기화
    /// <summary>
    /// Hides every card, deletes the saved game and ends any hint. The lists still hold the cards;
    /// they are only dropped when a new game, retry or load clears them.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            _wholeCardList[i].ObjectOff();
        }

        SingletonMonoBehaviour<StageManager>.Instance._gameSaveData.DeleteData();
        SetHintPlay(false);
    }
    #endregion

    #region 카드 불러오기
    /// <summary>
    /// Restores a saved game in passes: first 52 cards from the saved card data, then parent and
    /// base links, then each list by matching saved _index values against the new objects, then
    /// undo records, draw slots and flags. Links wait for the second pass because a parent may come
    /// later in the save order.
    /// </summary>
    public void LoadPreSavedGame()
    {
        SwitchWinningCount(false, false);
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AllClearCloseFunc();
        SingletonMonoBehaviour<SoundManager>.Instance.InitNoteClip();
        SetCardProcessing(false);

        SetClickCardIndex();
        SingletonMonoBehaviour<StageManager>.Instance.SetGameGiveUp(false);
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchGameButtons(true, true);
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchBestScore(false);
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchBottomButtons(false);

        GameSaveData gamedata = SingletonMonoBehaviour<StageManager>.Instance._gameSaveData;

        _wholeCardList.Clear();
        _appear1Card = null;
        _appear2Card = null;
        _appear3Card.Clear();

        _wholeCardList.Clear();
        _appearCardList.Clear();
        _upCardBaseList.Clear();
        _cardBaseList.Clear();
        _randomList.Clear();
        _heartList.Clear();
        _diamondList.Clear();
        _spadeList.Clear();
        _cloverList.Clear();

        _moveInfoStack.Clear();

        //  카드 기본 정보
        CCard card = null;
        // Exactly _cardCount entries are read, so the save must hold 52 card records.
        for (int i = 0; i < _cardCount; i++)
        {
            SAVE_CARD_INFO savecard = gamedata._wholeCardInfo[i];
            card = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
            card.SetSavedData(savecard);
            _wholeCardList.Add(card);
        }


        //  카드 부모 연결
        for (int i = 0; i < _cardCount; i++)
        {
            SAVE_CARD_INFO savecard = gamedata._wholeCardInfo[i];
            card = _wholeCardList[i];

            // -1 means no parent card. The parent is found by its _index value, since saved parent
            // references are card ids rather than list positions.
            if (savecard._parentCardIndex != -1)
            {
                for (int j = 0; j < _wholeCardList.Count; j++)
                {
                    if (_wholeCardList[j]._index == savecard._parentCardIndex)
                    {
                        card.SetParent(_wholeCardList[j], true);
                        break;
                    }
                }
            }

            // A card can also be attached to a bottom or result base; CARD_LINE.NONE skips it, and
            // any other value is used as the base's array index.
            if (savecard._basePosLine != CARD_LINE.NONE)
            {
                card.SetParent(_botBase[(int)savecard._basePosLine], CARD_POSITION.BOTTOM, true);
            }

            if (savecard._resultPosLine != CARD_LINE.NONE)
            {
                card.SetParent(_upBase[(int)savecard._resultPosLine], CARD_POSITION.RESULT, true);
            }

            _wholeCardList[i] = card;
        }

        //  Appear/Base 리스트들
        for (int i = 0; i < gamedata._appearCardList.Count; i++)
        {
            // Saved lists hold card _index values; each is matched by linear search and added in
            // saved order, which keeps pile order intact.
            for (int j = 0; j < _wholeCardList.Count; j++)
            {
                if (gamedata._appearCardList[i] == _wholeCardList[j]._index)
                {
                    // Pile cards are first snapped to the face-down pile; the turned ones get
                    // their slot positions further down.
                    _wholeCardList[j]._transform.position = _backCardPos.position;
                    _appearCardList.Add(_wholeCardList[j]);
                    break;
                }
            }
        }


        // The result and bottom flat lists are rebuilt the same way from their saved ids.
        for (int i = 0; i < gamedata._upCardBaseList.Count; i++)
        {
            for (int j = 0; j < _wholeCardList.Count; j++)
            {
                if (gamedata._upCardBaseList[i] == _wholeCardList[j]._index)
                {
                    _upCardBaseList.Add(_wholeCardList[j]);
                    break;
                }
            }
        }

        for (int i = 0; i < gamedata._cardBaseList.Count; i++)
        {
            for (int j = 0; j < _wholeCardList.Count; j++)
            {
                if (gamedata._cardBaseList[i] == _wholeCardList[j]._index)
                {
                    _cardBaseList.Add(_wholeCardList[j]);
                    break;
                }
            }
        }

        // 되돌아가기 정보
        for (int i = 0; i < gamedata._moveInfoStack.Count; i++)
        {
            // Pushing in list order leaves the last saved record on top, so the save must list
            // records oldest first.
            _moveInfoStack.Push(gamedata._moveInfoStack[i]);
        }

        // 오픈된 카드
        if (gamedata._appear1Card != -1)
        {
            // -1 marks an empty slot; the match is placed at slot position 0 and becomes the
            // playable card.
            for (int i = 0; i < _wholeCardList.Count; i++)
            {
                if (gamedata._appear1Card == _wholeCardList[i]._index)
                {
                    _wholeCardList[i]._transform.position = _appearCardPoses[0].position;
                    _appear1Card = _wholeCardList[i];
                }
            }
        }
        if (gamedata._appear2Card != -1)
        {
            for (int i = 0; i < _wholeCardList.Count; i++)
            {
                if (gamedata._appear2Card == _wholeCardList[i]._index)
                {
                    _wholeCardList[i]._transform.position = _appearCardPoses[1].position;
                    _appear2Card = _wholeCardList[i];
                }
            }
        }
        // Pushed in saved order, so the last saved id ends on top of the slot-3 stack, next in
        // line for slot 2.
        for (int i = 0; i < gamedata._appear3Card.Count; i++)
        {
            for (int j = 0; j < _wholeCardList.Count; j++)
            {
                if (gamedata._appear3Card[i] == _wholeCardList[j]._index)
                {
                    _wholeCardList[j]._transform.position = _appearCardPoses[2].position;
                    _appear3Card.Push(_wholeCardList[j]);
                    break;
                }
            }
        }

        //  그외 리스트들
        for (int i = 0; i < gamedata._lineCardList.Length; i++)
        {
            // Each line is rebuilt in saved order, deepest card first, since other code reads the
            // last entry as the exposed card.
            for (int j = 0; j < gamedata._lineCardList[i].Count; j++)
            {
                for (int k = 0; k < _wholeCardList.Count; k++)
                {
                    if (_wholeCardList[k]._index == gamedata._lineCardList[i][j])
                    {
                        _lineCardList[i].Add(_wholeCardList[k]);
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < gamedata._resultCardList.Length; i++)
        {
            for (int j = 0; j < gamedata._resultCardList[i].Count; j++)
            {
                for (int k = 0; k < _wholeCardList.Count; k++)
                {
                    if (_wholeCardList[k]._index == gamedata._resultCardList[i][j])
                    {
                        _resultCardList[i].Add(_wholeCardList[k]);
                        break;
                    }
                }
            }
        }

        // These take over the saved list objects themselves, not copies, so later changes to them
        // also show in gamedata.
        _reTryCardInfo = gamedata._retryData;
        _isMoveOneMoreCard = gamedata._isMoveOneMoreCard;

        _cardLineCount = gamedata._cardLineCount;

        _gameClear = false;

        // Transient state is reset rather than restored: after a load no move or undo animation is
        // in progress and no draw-three count is pending.
        _canAutoCheckClick = true;
        _canAppearCard = true;
        _appearThreeCardCount = 0;
        _canUndoCount = 0;
        // Turn progress and the click index come from the save, so the pile carries on where it
        // stopped.
        _currentAppearIndex = gamedata._currentAppearIndex;
        _currentClickCardIndex = gamedata._currentClickCardIndex;

        for (int i = 0; i < _botBase.Length; i++)
        {
            // Restores which bottom bases take clicks; CardLineCalc keeps these on only for empty
            // lines.
            _botBase[i].SwitchCollider(gamedata._botBaseCollider[i]);
        }

        // The saved shuffle count is kept, so a resumed game that used a shuffle still skips the
        // deck upload at clear.
        _clickShuffleCount = gamedata._clickShuffleCount;
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchLobbyUI(false);
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.PLAY);
        _clickUndoTime = Time.time;

        SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(false);
        SingletonMonoBehaviour<StageManager>.Instance.CanSaveGame(true);
        SingletonMonoBehaviour<IngameUIController>.Instance.OffBestScore();

        // The streak widget appears from two wins in a row; a streak of one is not shown.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint >= 2)
        {
            SwitchWinningCount(true, false);
        }
    }
    #endregion

    #region 다시하기
    /// <summary>
    /// A restart deals a fresh layout rather than the same one; ReTry is the path that replays the
    /// previous deal. The true flag only suppresses the first-win popup.
    /// </summary>
    public void ReStart() 
    {
        GameStart(true);
    }
    #endregion

    #region 전체카드 치우기
    /// <summary>
    /// Hides all cards without clearing any list, so the card state remains until the next deal or
    /// load.
    /// </summary>
    public void CardRemove()
    {
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            _wholeCardList[i].ObjectOff();
        }
    }
    #endregion
    
    #region 랜덤 생성 정보
    // 카드 제대로 생산하기
    private void GetRandomInfo()
    {
        // Rolls the special cards for the next random deal using this level's percentages: up to
        // four rank-13 cards for pile slots, an A card of rank 1 for a bottom line and a B card of
        // rank 1 for the pile. Each pick removes its id from _randomList and its rank slot from
        // the suit list, so the deal cannot repeat it; _randomList and the four suit lists must be
        // filled first. The level index is never below 0.
        _cardCreateRandomInfo = _gameLevel[Mathf.Max(SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevel, 0)];

        POOL_NAME kind = POOL_NAME.HEART;

        // a and b hold the chosen suit groups 0..3, or -1 while no card of that kind was made.
        int a = -1;
        int b = -1;
        int index = 0;

        _cCard.Clear();
        _cCardPoolName.Clear();
        _xC.Clear();
        int threemul = 0;
        int aax = 0;
        for (int i = 0; i < _maxCreateThreeCardCount; i++)
        {
            // Random.Range(0, 99) returns 0..98, so a chance of 50 passes for 50 of 99 values and
            // 99 or more always passes.
            if (UnityEngine.Random.Range(0, 99) < _cardCreateRandomInfo[2])
            {
                // Draws again until the slot differs from earlier picks; four picks from 19 slots
                // always leave a free one.
                aax = UnityEngine.Random.Range(0, _maxOneLineCount - 1);

                bool isRandom = false;
                if (_xC.Count > 0)
                {
                    while (!isRandom)
                    {
                        isRandom = true;

                        for (int j = 0; j < _xC.Count; j++)
                        {
                            if (_xC[j] == aax)
                            {
                                isRandom = false;
                                break;
                            }
                        }

                        if (!isRandom)
                        {
                            aax = UnityEngine.Random.Range(0, _maxOneLineCount - 1);
                        }
                    }
                }

                _xC.Add(aax);

                // threemul moves through 0, 13, 26, 39 only on a successful roll, so successes
                // take suits in the order heart, spade, diamond, clover: if only the first and
                // third rolls succeed, the cards are heart and spade.
                switch (threemul / _oneKindCardCount)
                {
                    case 0:
                        kind = POOL_NAME.HEART;
                        // Drops the last rank slot, 12 while the list is full, since this card is
                        // dealt as rank 13.
                        _heartList.RemoveAt(_heartList.Count - 1);
                        break;
                    case 1:
                        kind = POOL_NAME.SPADE;
                        _spadeList.RemoveAt(_spadeList.Count - 1);
                        break;
                    case 2:
                        kind = POOL_NAME.DIAMOND;
                        _diamondList.RemoveAt(_diamondList.Count - 1);
                        break;
                    case 3:
                        kind = POOL_NAME.CLOVER;
                        _cloverList.RemoveAt(_cloverList.Count - 1);
                        break;
                }

                _cCard.Add((CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD));
                _cCardPoolName.Add(kind);
                // Removes id threemul (0, 13, 26 or 39), one per suit group, so group sizes keep
                // matching the shortened suit lists.
                for (int j = 0; j < _randomList.Count; j++)
                {
                    if (_randomList[j] == threemul)
                    {
                        _randomList.RemoveAt(j);
                        break;
                    }
                }

                threemul += _oneKindCardCount;
            }
        }

        if (UnityEngine.Random.Range(0, 99) < _cardCreateRandomInfo[0])
        {
            // Line _xA is 0..6 and row _yA runs from max(0, _xA - 2) to _xA. Line j holds rows
            // 0..j, so the row exists and is the exposed card or one of the two under it: _xA 5
            // gives rows 3..5, _xA 1 gives 0..1.
            _xA = UnityEngine.Random.Range(0, 7);
            _yA = UnityEngine.Random.Range(_xA - 2 < 0 ? 0 : _xA - 2, _xA + 1);
            index = UnityEngine.Random.Range(0, _randomList.Count);
            switch (_randomList[index] / _oneKindCardCount)
            {
                case 0:
                    kind = POOL_NAME.HEART;
                    // Removes slot 0, the rank-1 slot; the rank-13 removals above only took the
                    // end, so slot 0 is still first.
                    _heartList.RemoveAt(0);
                    a = 0;
                    break;
                case 1:
                    kind = POOL_NAME.SPADE;
                    _spadeList.RemoveAt(0);
                    a = 1;
                    break;
                case 2:
                    kind = POOL_NAME.DIAMOND;
                    _diamondList.RemoveAt(0);
                    a = 2;
                    break;
                case 3:
                    kind = POOL_NAME.CLOVER;
                    _cloverList.RemoveAt(0);
                    a = 3;
                    break;
            }
            _aCard = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
            _aCardPoolName = kind;
            _randomList.RemoveAt(index);
        }

        if (UnityEngine.Random.Range(0, 99) < _cardCreateRandomInfo[1])
        {
            // Range(20, 24) gives 20..23, the last four pile entries; turning counts from the end,
            // so the B card is among the first four cards turned.
            _xB = UnityEngine.Random.Range(_maxOneLineCount, _appearCardCount);
            index = UnityEngine.Random.Range(0, _randomList.Count);
            b = _randomList[index] / _oneKindCardCount;
            // Rerolls until the suit group differs from the A card's; a stays -1 when no A card
            // was made, so any group passes at once.
            while (b == a)
            {
                index = UnityEngine.Random.Range(0, _randomList.Count);
                b = _randomList[index] / _oneKindCardCount;
            }
            switch (b)
            {
                case 0:
                    kind = POOL_NAME.HEART;
                    _heartList.RemoveAt(0);
                    break;
                case 1:
                    kind = POOL_NAME.SPADE;
                    _spadeList.RemoveAt(0);
                    break;
                case 2:
                    kind = POOL_NAME.DIAMOND;
                    _diamondList.RemoveAt(0);
                    break;
                case 3:
                    kind = POOL_NAME.CLOVER;
                    _cloverList.RemoveAt(0);
                    break;
            }
            _bCard = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
            _bCardPoolName = kind;
            _randomList.RemoveAt(index);
        }
    }
    #endregion

    #region 카드 정리 시작
    /// <summary>
    /// Keeps the restart flag for CardBotAppearProc, hides the streak, then deals through
    /// FullAdShow so any due ad finishes first.
    /// </summary>
    public void GameStart(bool isRestart = false)
    {
        SingletonMonoBehaviour<StageManager>.Instance.SwitchShareCamera(false);
        SwitchWinningCount(false, false);
        _isRestart = isRestart;
        StartCoroutine(FullAdShow(new EventDelegate.Callback(GameStartCallBack)));
    }

    /// <summary>
    /// Resets every list and flag, picks the game kind, then deals either a preset deck or a random
    /// one, checks that a first move exists, snapshots the deal for ReTry and starts the deal
    /// animation. When no first move exists it calls itself again, clearing and redealing from
    /// scratch.
    /// </summary>
    private void GameStartCallBack() 
    {
        _clickShuffleCount = 0;
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AllClearCloseFunc();
        _isCardShuffle = true;
        SingletonMonoBehaviour<SoundManager>.Instance.InitNoteClip();
        SetCardProcessing(false);

        SetClickCardIndex();
        _isHIntPlay = false;
        SingletonMonoBehaviour<UIVillage>.Instance.SetCurrentSelectedAge((value) => { return; });
        SingletonMonoBehaviour<StageManager>.Instance.InitShareClick();
        SingletonMonoBehaviour<IngameUIController>.Instance.InitScore();
        SingletonMonoBehaviour<IngameUIController>.Instance.InitTime();
        
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchGameButtons(true, true);
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchBestScore(false);
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchBottomButtons(false);

        // Draw three unless the card-switch item or a new-game card change is active, in which
        // case the previous game kind is kept.
        if (!SingletonMonoBehaviour<GameManager>.Instance._playData._isCardSwitchItem && !SingletonMonoBehaviour<UINewGameCardChange>.Instance._isNewGameCardChange)
        {
            SingletonMonoBehaviour<StageManager>.Instance._gameKind = GAME_KIND.THREE;
        }
        else 
        {
            SingletonMonoBehaviour<StageManager>.Instance._gameKind = SingletonMonoBehaviour<GameManager>.Instance._playData._preGameKind;
        }
        SingletonMonoBehaviour<UINewGameCardChange>.Instance.InitIsNewGameChange();

        _gameClear = false;
        _canAutoCheckClick = _canAppearCard = true;
        _currentAppearIndex = _canUndoCount = _appearThreeCardCount = 0;

        // Old cards are hidden before their references are dropped by the clears below.
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            _wholeCardList[i].ObjectOff();
        }

        _appear1Card = null;
        _appear2Card = null;
        _appear3Card.Clear();

        _wholeCardList.Clear();
        _appearCardList.Clear();
        _upCardBaseList.Clear();
        _cardBaseList.Clear();
        _randomList.Clear();
        _heartList.Clear();
        _diamondList.Clear();
        _spadeList.Clear();
        _cloverList.Clear();

        _moveInfoStack.Clear();
        _reTryCardInfo.Clear();
        _isMoveOneMoreCard.Clear();
        // Starts the pass counters with one pass and no pile plays yet.
        _isMoveOneMoreCard.Add(0);

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            _lineCardList[i].Clear();
        }
        for (int i = 0; i < _resultCardList.Length; i++)
        {
            _resultCardList[i].Clear();
        }

        // Result bases take clicks while bottom bases start off; CardLineCalc turns a bottom base
        // on when its line empties.
        for (int i = 0; i < _upBase.Length; i++)
        {
            _upBase[i].SwitchCollider(true);
            _upBase[i].Init();
        }

        for (int i = 0; i < _botBase.Length; i++)
        {
            _botBase[i].SwitchCollider(false);
        }

        bool isComplete = false;
        switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
        {
            case GAME_KIND.ONE:
                // A preset deck is used while the remote count for this game kind is above the
                // player's completed-preset count and a preset is left; otherwise the deal is
                // random.
                if (SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._completeOneCardCount > SingletonMonoBehaviour<GameManager>.Instance._playData._completeOneCard
                    && _oneCompleteDeckList.Count > 0)
                {
                    isComplete = true;
                }

                break;
            case GAME_KIND.THREE:
                if (SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._completeThreeCardCount > SingletonMonoBehaviour<GameManager>.Instance._playData._completeThreeCard
                    && _threeCompleteDeckList.Count > 0)
                {
                    isComplete = true;
                }
               
                break;
        }

        if (isComplete)
        {
            #region 완료 가능 카드 할당
            int randNum = 0;
            CCard card = null;
            int index = 0;
            CompleteCardDeckList deck = new CompleteCardDeckList();

            switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
            {
                case GAME_KIND.ONE:
                    // The preset is removed from the session list so the same deck is not dealt
                    // twice; the player's count is then updated and saved before play begins.
                    randNum = UnityEngine.Random.Range(0, _oneCompleteDeckList.Count);
                    deck = _oneCompleteDeckList[randNum];
                    _oneCompleteDeckList.RemoveAt(randNum);

                    SingletonMonoBehaviour<GameManager>.Instance._playData.SetCompleteOneCard(1);
                    SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
                    break;
                case GAME_KIND.THREE:
                    randNum = UnityEngine.Random.Range(0, _threeCompleteDeckList.Count);
                    deck = _threeCompleteDeckList[randNum];
                    _threeCompleteDeckList.RemoveAt(randNum);

                    SingletonMonoBehaviour<GameManager>.Instance._playData.SetCompleteThreeCard(1);
                    SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
                    break;
            }
           

            // Row i covers lines i..6, so rows get 7, 6, ..., 1 cards and line j ends with j + 1.
            // index runs 0..27 over the deck here and continues 28..51 for the pile.
            _cardLineCount = new int[7];

            for (int i = 0; i < 7; i++)
            {
                for (int j = i; j < 7; j++)
                {
                    _cardLineCount[j]++;
                    card = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                    // Preset ranks are used as stored, with no + 1, unlike the random deal.
                    card.SetPosition(_cardBasePoses[j].localPosition, index, deck._dataList[index]._cardNum, deck._dataList[index]._poolName);
                    _cardBaseList.Add(card);
                    _wholeCardList.Add(card);
                    index++;
                }
            }

            int arrangement = 7;
            randNum = 0;

            for (int i = 0; i < 7; i++)
            {
                for (int j = i; j < 7; j++)
                {
                    card = _cardBaseList[randNum];
                    if (i < _cardLineCount[j] - 1)
                    {
                        card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.BOTTOM, (CARD_LINE)j, false);
                        card.SetActiveCard(false);
                        card.SetDepth(card._depth);
                    }
                    else
                    {
                        card.SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, (CARD_LINE)j, false);
                        card.SetActiveCard(true);
                        card.SetDepth(card._depth);
                    }

                    if (i > 0)
                    {
                        // Row 0 hangs on the line's base, every later row on the card above it.
                        card.SetStartGameParent(_cardBaseList[randNum - arrangement]);
                    }
                    else
                    {
                        card.SetStartGameParent(_botBase[j]);
                    }

                    _lineCardList[j].Add(card);
                    randNum++;
                }
                arrangement -= 1;
            }

            // 24 face-down cards with depth (i + 1) * 4, from 4 to 96, so later entries draw above
            // earlier ones.
            for (int i = 0; i < _appearCardCount; i++)
            {
                card = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                card.SetPosition(_backCardPos.localPosition, index, deck._dataList[index]._cardNum, deck._dataList[index]._poolName);
                card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.TOP, false);
                card.SetActiveCard(false);
                card.SetDepth((i + 1) * 4);

                _appearCardList.Add(card);
                _wholeCardList.Add(card);
                index++;
            }
            #endregion
        }
        else
        {
            // Fresh pools for the random deal: ids 0..51 and rank slots 0..12 for each suit.
            for (int i = 0; i < _cardCount; i++)
            {
                _randomList.Add(i);
            }

            for (int j = 0; j < _oneKindCardCount; j++)
            {
                _heartList.Add(j);
                _diamondList.Add(j);
                _spadeList.Add(j);
                _cloverList.Add(j);
            }

            #region 보여지는 카드 만들기
            {
                int index = 0;
                int cardIndex = 0;
                int cardnum = 0;
                CCard card = null;
                POOL_NAME kind = POOL_NAME.HEART;

                _cardLineCount = new int[7];
                for (int i = 0; i < 7; i++)
                {
                    for (int j = i; j < 7; j++)
                    {
                        _cardLineCount[j]++;
                        // The A card replaces the random pick at its line and row; cardnum 0
                        // becomes rank 1 below.
                        if (_xA == j && _yA == i && null != _aCard)
                        {
                            cardnum = 0;
                            card = _aCard;
                            kind = _aCardPoolName;
                        }
                        else
                        {
                            // A random id picks the suit, then a random free slot of that suit
                            // picks the rank; both are removed so no card repeats.
                            index = UnityEngine.Random.Range(0, _randomList.Count);
                            switch (_randomList[index] / _oneKindCardCount)
                            {
                                case 0:
                                    kind = POOL_NAME.HEART;
                                    int rand2 = UnityEngine.Random.Range(0, _heartList.Count);
                                    cardnum = _heartList[rand2];
                                    _heartList.RemoveAt(rand2);
                                    break;
                                case 1:
                                    kind = POOL_NAME.SPADE;
                                    int rand = UnityEngine.Random.Range(0, _spadeList.Count);
                                    cardnum = _spadeList[rand];
                                    _spadeList.RemoveAt(rand);
                                    break;
                                case 2:
                                    kind = POOL_NAME.DIAMOND;
                                    rand2 = UnityEngine.Random.Range(0, _diamondList.Count);
                                    cardnum = _diamondList[rand2];
                                    _diamondList.RemoveAt(rand2);
                                    break;
                                case 3:
                                    kind = POOL_NAME.CLOVER;
                                    rand = UnityEngine.Random.Range(0, _cloverList.Count);
                                    cardnum = _cloverList[rand];
                                    _cloverList.RemoveAt(rand);
                                    break;
                            }
                            card = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                            _randomList.RemoveAt(index);
                        }

                        // Slot + 1 gives ranks 1..13.
                        card.SetPosition(_cardBasePoses[j].localPosition, cardIndex, cardnum + 1, kind);
                        _cardBaseList.Add(card);
                        _wholeCardList.Add(card);
                        cardIndex++;
                    }
                }

                int arrangefirst = 7;
                index = 0;

                for (int i = 0; i < 7; i++)
                {
                    for (int j = i; j < 7; j++)
                    {
                        card = _cardBaseList[index];

                        switch (card._poolName)
                        {
                            case POOL_NAME.SPADE:
                                _spadeSb.AppendFormat("kind = {0}, cardNum = {1}\n", card._poolName.ToString(), card._cardNum);
                                break;
                            case POOL_NAME.DIAMOND:
                                _diaSb.AppendFormat("kind = {0}, cardNum = {1}\n", card._poolName.ToString(), card._cardNum);
                                break;
                            case POOL_NAME.CLOVER:
                                _cloverSb.AppendFormat("kind = {0}, cardNum = {1}\n", card._poolName.ToString(), card._cardNum);
                                break;
                            case POOL_NAME.HEART:
                                _heartSb.AppendFormat("kind = {0}, cardNum = {1}\n", card._poolName.ToString(), card._cardNum);
                                break;
                        }

                        if (i < _cardLineCount[j] - 1)
                        {
                            card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.BOTTOM, (CARD_LINE)j, false);
                            card.SetActiveCard(false);
                            card.SetDepth(card._depth);
                        }
                        else
                        {
                            card.SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, (CARD_LINE)j, false);
                            card.SetActiveCard(true);
                            card.SetDepth(card._depth);
                        }

                        if (i > 0)
                        {
                            card.SetStartGameParent(_cardBaseList[index - arrangefirst]);
                        }
                        else
                        {
                            card.SetStartGameParent(_botBase[j]);
                        }
                        _lineCardList[j].Add(card);
                        index++;
                    }
                    arrangefirst -= 1;
                }

                bool isCreate = false;

                // Pile slots take rank-13 cards first, then the B card, else a random card. _xC
                // slots are 0..18 and _xB is 20..23, so they never clash.
                for (int i = 0; i < _appearCardCount; i++)
                {
                    isCreate = false;
                    for (int j = 0; j < _xC.Count; j++)
                    {
                        if (i == _xC[j])
                        {
                            // Slot 12 becomes rank 13 after the + 1 below.
                            cardnum = 12;
                            card = _cCard[j];
                            kind = _cCardPoolName[j];
                            isCreate = true;
                            break;
                        }
                    }

                    if (!isCreate)
                    {
                        if ((i == _xB) && null != _bCard)
                        {
                            cardnum = 0;
                            card = _bCard;
                            kind = _bCardPoolName;
                        }
                        else
                        {
                            index = UnityEngine.Random.Range(0, _randomList.Count);
                            switch (_randomList[index] / _oneKindCardCount)
                            {
                                case 0:
                                    kind = POOL_NAME.HEART;
                                    int rand2 = UnityEngine.Random.Range(0, _heartList.Count);
                                    cardnum = _heartList[rand2];
                                    _heartList.RemoveAt(rand2);
                                    break;
                                case 1:
                                    kind = POOL_NAME.SPADE;
                                    int rand = UnityEngine.Random.Range(0, _spadeList.Count);
                                    cardnum = _spadeList[rand];
                                    _spadeList.RemoveAt(rand);
                                    break;
                                case 2:
                                    kind = POOL_NAME.DIAMOND;
                                    rand2 = UnityEngine.Random.Range(0, _diamondList.Count);
                                    cardnum = _diamondList[rand2];
                                    _diamondList.RemoveAt(rand2);
                                    break;
                                case 3:
                                    kind = POOL_NAME.CLOVER;
                                    rand = UnityEngine.Random.Range(0, _cloverList.Count);
                                    cardnum = _cloverList[rand];
                                    _cloverList.RemoveAt(rand);
                                    break;
                            }

                            card = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                            _randomList.RemoveAt(index);
                        }
                    }

                    card.SetPosition(_backCardPos.localPosition, cardIndex, cardnum + 1, kind);
                    card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.TOP, false);
                    card.SetActiveCard(false);
                    card.SetDepth((i + 1) * 4);
                    _appearCardList.Add(card);
                    _wholeCardList.Add(card);
                    cardIndex++;
                }

                // Runs only after all 52 cards exist, since its swaps may take cards from anywhere
                // in the lines or pile.
                SetCardLevel();

            }

            #endregion
        }

        // No first move means a full redeal: the recursive call clears everything again, and on
        // the preset path it takes and counts another preset.
        if (!CardCompletePossible())
        {
            GameStartCallBack();
            return;
        }

        // The snapshot is taken now, before any move, because SaveRetryInfo walks _cardBaseList in
        // deal order.
        SaveRetryInfo();
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchLobbyUI(false);

        // Clears the special-card picks so they cannot carry into a later deal.
        _aCard = null; _xA = _yA = 0; _bCard = null; _xB = _yB = 0;
        _cCard.Clear(); _xC.Clear();

        if (SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint >= 2)
        {
            SwitchWinningCount(true, false);
        }

        StartCoroutine("CardBotAppearProc");
        SingletonMonoBehaviour<IngameUIController>.Instance.OffBestScore();
    }

    /// <summary>
    /// Reports whether a first move exists: an exposed rank-1 card; an exposed card that can take
    /// another line's exposed card (opposite colour, one rank lower); a rank-1 card anywhere in the
    /// pile; or a reachable pile card that fits an exposed card. E.g. a red 9 exposed on one line
    /// and a black 8 on another returns true.
    /// </summary>
    private bool CardCompletePossible()
    {
        CCard cardA = null;
        CCard cardB = null;

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            // Every line holds at least one card right after a deal, so the last entry exists
            // here.
            cardA = _lineCardList[i][_lineCardList[i].Count - 1];
            if (cardA._cardNum == 1)
            {
                return true;
            }

            for (int j = 0; j < _lineCardList.Length; j++)
            {
                if (i == j)
                {
                    continue;
                }

                cardB = _lineCardList[j][_lineCardList[j].Count - 1];

                // Spade and clover count as black, diamond and heart as red; a match needs
                // opposite colours and cardB one rank below cardA, e.g. a clover 9 takes a heart
                // 8.
                switch (cardA._poolName)
                {
                    case POOL_NAME.SPADE:
                    case POOL_NAME.CLOVER:

                        switch (cardB._poolName)
                        {
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                continue;
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:

                                if (cardB._cardNum == cardA._cardNum - 1)
                                {
                                    return true;
                                }
                                break;
                        }
                        break;
                    case POOL_NAME.DIAMOND:
                    case POOL_NAME.HEART:

                        switch (cardB._poolName)
                        {
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                if (cardB._cardNum == cardA._cardNum - 1)
                                {
                                    return true;
                                }
                                break;
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:
                                continue;
                        }

                        break;
                }
            }

            // The pile is scanned from its end, the order in which cards are turned.
            for (int j = _appearCardList.Count - 1; j >= 0; j--)
            {
                cardB = _appearCardList[j];

                // Any rank-1 card in the pile counts wherever it is, since it is checked before
                // the reachability test.
                if (cardB._cardNum == 1)
                {
                    return true;
                }

                bool isCheck = false;
                switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
                {
                    case GAME_KIND.ONE:
                        isCheck = true;
                        break;
                    case GAME_KIND.THREE:
                        // In draw three only every third card is reachable: the first turn takes
                        // 23, 22, 21 and leaves 21 playable, then 18, and so on, all multiples of
                        // three. Draw one can reach every card.
                        if (j % 3 == 0)
                        {
                            isCheck = true;
                        }
                        break;
                }
                if (isCheck)
                {
                    switch (cardA._poolName)
                    {
                        case POOL_NAME.SPADE:
                        case POOL_NAME.CLOVER:

                            switch (cardB._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    continue;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:

                                    if (cardB._cardNum == cardA._cardNum - 1)
                                    {
                                        return true;
                                    }
                                    break;
                            }
                            break;
                        case POOL_NAME.DIAMOND:
                        case POOL_NAME.HEART:

                            switch (cardB._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    if (cardB._cardNum == cardA._cardNum - 1)
                                    {
                                        return true;
                                    }
                                    break;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    continue;
                            }

                            break;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Stores the 28 bottom cards in deal order, then the 24 pile cards, with rank, suit, depth,
    /// status and position. Row 0 records its base line in _parentBase; later rows record the
    /// parent card's _index. RetryCallBack reads entries back with the same row-then-line loops, so
    /// both must keep the same order.
    /// </summary>
    private void SaveRetryInfo() 
    {
        CCard card = null;
        int index = 0;

        for (int i = 0; i < 7; i++)
        {
            for (int j = i; j < 7; j++)
            {
                RETRY_INFO info = new RETRY_INFO();
                card = _cardBaseList[index];

                info._index = card._index;
                info._cardLine = card._cardLine;
                info._cardNum = card._cardNum;
                info._depth = card._depth;
                info._poolName = card._poolName;
                info._position = card._position;
                info._status = card._status;

                if (i > 0)
                {
                    // Rows above 0 already had their parent set during the deal, so its _index can
                    // be read here.
                    info._parent = card._parentCard._index;
                    info._parentBase = -1;
                }
                else
                {
                    info._parentBase = j;
                    info._parent = -1;
                }
                _reTryCardInfo.Add(info);
                index++;
            }
        }

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            card = _appearCardList[i];
            RETRY_INFO info = new RETRY_INFO();

            info._index = card._index;
            info._cardLine = card._cardLine;
            info._cardNum = card._cardNum;
            info._depth = card._depth;
            info._poolName = card._poolName;
            info._position = card._position;
            info._status = card._status;

            _reTryCardInfo.Add(info);
        }
    }

    /// <summary>
    /// Tilts a random deal with four optional passes over the seven exposed cards, each gated by a
    /// remote percentage: lift low cards, balance colours, split ranks seen three or more times,
    /// then put under each exposed card one that fits on it. Each change exchanges two cards'
    /// SHUFFLE_BOTTOM_CARD_INDEX snapshots through SetShuffleInfo; the lists themselves are not
    /// reordered here.
    /// </summary>
    private void SetCardLevel()
    {
        _changeIndex.Clear();
        CCard[] bottomCard = new CCard[7];
        SHUFFLE_BOTTOM_CARD_INDEX[] shuffleBottomInfo = new SHUFFLE_BOTTOM_CARD_INDEX[2];
        // The seven exposed cards as dealt; every pass below works from this array.
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            bottomCard[i] = _lineCardList[i][_lineCardList[i].Count - 1];
        }

        for (int i = 0; i < bottomCard.Length; i++)
        {
            _shuffleSrc = bottomCard[i];
            // Random.Range(0, 100) gives 0..99, so "<= p" passes p + 1 times in 100: p 0 still
            // passes once and 99 or more always. A card below rank 7 is swapped with the first
            // card of rank 7 or more not listed in _changeIndex.
            if (UnityEngine.Random.Range(0, 100) <= SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._aPercentCount && _shuffleSrc._cardNum < 7)
            {
                _shuffleDesc = GetChangeCard_UpNumber(7);
                if (null != _shuffleDesc)
                {
                    shuffleBottomInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleSrc);
                    shuffleBottomInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);

                    _shuffleSrc.SetShuffleInfo(shuffleBottomInfo[1]);
                    _shuffleDesc.SetShuffleInfo(shuffleBottomInfo[0]);
                    // Only the source is recorded, so it is not picked as a target for a later
                    // source.
                    _changeIndex.Add(_shuffleSrc._index);
                }

            }
        }


        // Colour pass: with seven cards the red-black difference is odd, and anything but one
        // either way (e.g. 5 red, 2 black gives 3) triggers a rebalance.
        if (UnityEngine.Random.Range(0, 100) <= SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._bPercentCount)
        {
            int red = 0;
            int black = 0;
            for (int i = 0; i < bottomCard.Length; i++)
            {
                _shuffleSrc = bottomCard[i];
                switch (_shuffleSrc._poolName)
                {
                    case POOL_NAME.SPADE:
                    case POOL_NAME.CLOVER:
                        black++;
                        break;
                    case POOL_NAME.DIAMOND:
                    case POOL_NAME.HEART:
                        red++;
                        break;
                }
            }

            if (red - black != -1 && red - black != 1)
            {
                red = 0;
                black = 0;
                List<POOL_NAME> makeCardKindList = new List<POOL_NAME>(7);

                // Each branch always ends with exactly 4 red and 3 black, or 3 red and 4 black:
                // once a colour hits its cap, every later pick falls to the other.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            if (red < 4)
                            {
                                makeCardKindList.Add(UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.DIAMOND : POOL_NAME.HEART);
                                red++;
                            }
                            else
                            {
                                makeCardKindList.Add(UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.SPADE : POOL_NAME.CLOVER);
                                black++;
                            }
                        }
                        else
                        {
                            if (black < 3)
                            {
                                makeCardKindList.Add(UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.SPADE : POOL_NAME.CLOVER);
                                black++;
                            }
                            else
                            {
                                makeCardKindList.Add(UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.DIAMOND : POOL_NAME.HEART);
                                red++;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 7; i++)
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            if (red < 3)
                            {
                                makeCardKindList.Add(UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.DIAMOND : POOL_NAME.HEART);
                                red++;
                            }
                            else
                            {
                                makeCardKindList.Add(UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.SPADE : POOL_NAME.CLOVER);
                                black++;
                            }
                        }
                        else
                        {
                            if (black < 4)
                            {
                                makeCardKindList.Add(UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.SPADE : POOL_NAME.CLOVER);
                                black++;
                            }
                            else
                            {
                                makeCardKindList.Add(UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.DIAMOND : POOL_NAME.HEART);
                                red++;
                            }
                        }
                    }
                }

                int rand = UnityEngine.Random.Range(0, makeCardKindList.Count);
                for (int i = 0; i < _lineCardList.Length; i++)
                {
                    rand = UnityEngine.Random.Range(0, makeCardKindList.Count);
                    _shuffleSrc = bottomCard[i];

                    // For each line a random remaining suit from the plan is taken, and the card
                    // of the same rank in that suit is looked up to swap in.
                    _shuffleDesc = GetChangeCard_SameCard(_shuffleSrc._cardNum, makeCardKindList[rand]);
                    makeCardKindList.RemoveAt(rand);
                    if (null != _shuffleDesc)
                    {
                        shuffleBottomInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleSrc);
                        shuffleBottomInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);

                        _shuffleSrc.SetShuffleInfo(shuffleBottomInfo[1]);
                        _shuffleDesc.SetShuffleInfo(shuffleBottomInfo[0]);
                    }
                }
            }
        }

        // Counts ranks among the exposed cards; a rank seen three or more times has one of its
        // cards swapped for a same-colour card of another rank drawn from 1..13. E.g. three 5s
        // make cardNum[4] 3, and the new rank is redrawn until it is not 5.
        if (UnityEngine.Random.Range(0, 100) <= SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._cPercentCount)
        {
            int[] cardNum = new int[_oneKindCardCount];
            for (int i = 0; i < bottomCard.Length; i++)
            {
                // Index rank - 1, so ranks 1..13 map to 0..12.
                cardNum[bottomCard[i]._cardNum - 1]++;
            }

            int changeNum = 0;
            for (int i = 0; i < cardNum.Length; i++)
            {
                if (cardNum[i] > 2)
                {
                    changeNum = UnityEngine.Random.Range(1, 14);

                    while (changeNum == i + 1)
                    {
                        changeNum = UnityEngine.Random.Range(1, 14);
                    }

                    for (int j = 0; j < _lineCardList.Length; j++)
                    {
                        _shuffleSrc = bottomCard[j];

                        if (_shuffleSrc._cardNum == i + 1)
                        {
                            switch (_shuffleSrc._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    _shuffleDesc = GetChangeCard_SameCard(changeNum, UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.SPADE : POOL_NAME.CLOVER);
                                    break;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    _shuffleDesc = GetChangeCard_SameCard(changeNum, UnityEngine.Random.Range(0, 2) == 0 ? POOL_NAME.DIAMOND : POOL_NAME.HEART);
                                    break;
                            }

                            if (null != _shuffleDesc)
                            {
                                shuffleBottomInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleSrc);
                                shuffleBottomInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);

                                _shuffleSrc.SetShuffleInfo(shuffleBottomInfo[1]);
                                _shuffleDesc.SetShuffleInfo(shuffleBottomInfo[0]);

                                // Only the first successful swap per repeated rank is made.
                                break;
                            }
                        }
                    }
                }
            }
        }

        for (int height = 6, i = height - 1; height > 0; height--, i--)
        {
            for (int line = height; line > i; line--)
            {
                if (UnityEngine.Random.Range(0, 100) <= SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dPercentCount)
                {
                    _shuffleSrc = _lineCardList[line][height - 1];
                    _shuffleDesc = GetChangeCard_OneMinus(_lineCardList[line][height]._cardNum - 1, _lineCardList[line][height]._poolName, height);
                    if (null != _shuffleDesc)
                    {
                        shuffleBottomInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleSrc);
                        shuffleBottomInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                        _shuffleSrc.SetShuffleInfo(shuffleBottomInfo[1]);
                        _shuffleDesc.SetShuffleInfo(shuffleBottomInfo[0]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds a swap target of rank CardNum in the colour opposite poolName, or null; CardNum below
    /// 1 means the exposed card is rank 1 and nothing fits. It scans face-down rows from row height
    /// - 1 upward, widening by one line per scanned row, then the pile from its start.
    /// </summary>
    private CCard GetChangeCard_OneMinus(int CardNum, POOL_NAME poolName, int height)
    {
        if (CardNum < 1)
        {
            return null;
        }

        int j = 5;
        for (int i = 6; i > 0; i--)
        {
            if (i >= height)
            {
                continue;
            }

            for (int k = 6; k > j; k--)
            {
                _shuffleDesc = _lineCardList[k][i];

                // Matches on rank first, then colour: only a card of the opposite colour to
                // poolName is returned.
                if (_shuffleDesc._cardNum == CardNum)
                {
                    switch (poolName)
                    {
                        case POOL_NAME.SPADE:
                        case POOL_NAME.CLOVER:
                            switch (_shuffleDesc._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    continue;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    return _shuffleDesc;
                            }
                            break;
                        case POOL_NAME.DIAMOND:
                        case POOL_NAME.HEART:
                            switch (_shuffleDesc._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    return _shuffleDesc;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    break;
                            }
                            break;
                    }
                }
            }
            j--;
        }

        // Falls back to the draw pile, from its first entry.
        for (int i = 0; i < _appearCardList.Count; i++)
        {
            _shuffleDesc = _appearCardList[i];

            if (_shuffleDesc._cardNum == CardNum)
            {
                switch (poolName)
                {
                    case POOL_NAME.SPADE:
                    case POOL_NAME.CLOVER:
                        switch (_shuffleDesc._poolName)
                        {
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                continue;
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:
                                return _shuffleDesc;
                        }
                        break;
                    case POOL_NAME.DIAMOND:
                    case POOL_NAME.HEART:
                        switch (_shuffleDesc._poolName)
                        {
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                return _shuffleDesc;
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:
                                break;
                        }
                        break;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first card with this rank and suit, lines first, then the pile, or null. In a
    /// random deal each pair occurs once, so this is that single card, which may be the source
    /// itself.
    /// </summary>
    private CCard GetChangeCard_SameCard(int CardNum, POOL_NAME poolName)
    {
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            for (int j = 0; j < _lineCardList[i].Count; j++)
            {
                _shuffleDesc = _lineCardList[i][j];

                if (_shuffleDesc._cardNum == CardNum && _shuffleDesc._poolName == poolName)
                {
                    return _shuffleDesc;
                }
            }
        }

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            _shuffleDesc = _appearCardList[i];

            if (_shuffleDesc._cardNum == CardNum && _shuffleDesc._poolName == poolName)
            {
                return _shuffleDesc;
            }
        }

        return null;
    }

    private CCard GetChangeCard_UpNumber(int CardNum)
    {
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            for (int j = 0; j < _lineCardList[i].Count; j++)
            {
                _shuffleDesc = _lineCardList[i][j];

                if (_shuffleDesc._cardNum >= CardNum && !_changeIndex.Contains(_shuffleDesc._index))
                {
                    return _shuffleDesc;
                }
            }
        }

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            _shuffleDesc = _appearCardList[i];

            if (_shuffleDesc._cardNum >= CardNum && !_changeIndex.Contains(_shuffleDesc._index))
            {
                return _shuffleDesc;
            }
        }

        return null;
    }

    /// <summary>
    /// Deal animation: each bottom card runs CardFirstEvent in deal order, with clicks off
    /// throughout. Afterwards UI, undo score and start time are reset and the old save deleted;
    /// clicks come back one frame later.
    /// </summary>
    private IEnumerator CardBotAppearProc()
    {
        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(false);

        CCard card = null;

        for (int i = 0; i < _cardBaseList.Count; i++)
        {
            card = _cardBaseList[i];
            // yield return StartCoroutine waits for each card's animation to finish before the
            // next card starts.
            yield return StartCoroutine(card.CardFirstEvent());
        }

        SingletonMonoBehaviour<IngameUIController>.Instance.SetBalloonOn(false, SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._balloonDelayValue);
        SingletonMonoBehaviour<IngameUIController>.Instance.SetGameModeInfo();
        
        SingletonMonoBehaviour<StageManager>.Instance.SetUndoScore();
        SingletonMonoBehaviour<StageManager>.Instance.SetStartTime();
        SingletonMonoBehaviour<StageManager>.Instance._gameSaveData.DeleteData();
        _clickUndoTime = Time.time;
        SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(false);

        // One frame passes before clicks are enabled again.
        yield return null;

        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(true);
        _isCardShuffle = false;
        SingletonMonoBehaviour<StageManager>.Instance.SetGameGiveUp(false);
        SingletonMonoBehaviour<StageManager>.Instance.CanSaveGame(true);
        // The first-win popup appears only for a streak of exactly one and not on a restart.
        if (!_isRestart && SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint == 1) 
        {
            SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(44),
                                                                          SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(79),
                                                                          BUTTON_KIND.OK);
        }
    }
    #endregion

    #region AD
    /// <summary>
    /// Waits out a full-screen ad when one is due and shown, then runs the callback. With no ad the
    /// callback runs inside the StartCoroutine call itself, before the caller returns.
    /// </summary>
    private IEnumerator FullAdShow(EventDelegate.Callback callback)
    {
        if (SingletonMonoBehaviour<AdmobManager>.Instance.CheckFullBanner() && SingletonMonoBehaviour<AdmobManager>.Instance.SetFullBanner(false))
        {
            while (SingletonMonoBehaviour<AdmobManager>.Instance._isFullAdOpening)
            {
                yield return null;
            }
        }

        callback();
    }
    #endregion

    #region 전 판 카드로 다시 시작
    /// <summary>
    /// Replays the last deal from _reTryCardInfo after any due ad.
    /// </summary>
    public void ReTry()
    {
        StartCoroutine(FullAdShow(new EventDelegate.Callback(RetryCallBack)));
    }
    /// <summary>
    /// Resets the same state as a new deal but rebuilds cards from the snapshot: entries 0..27 into
    /// the triangle, 28..51 into the pile, then parents. The snapshot itself, _randomList and the
    /// suit lists are left alone.
    /// </summary>
    private void RetryCallBack() 
    {
        SwitchWinningCount(false, false);
        _clickShuffleCount = 0;
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AllClearCloseFunc();
        _isCardShuffle = true;
        SingletonMonoBehaviour<SoundManager>.Instance.InitNoteClip();
        SetCardProcessing(false);
        SetClickCardIndex();
        _isHIntPlay = false;

        SingletonMonoBehaviour<StageManager>.Instance.InitShareClick();
        SingletonMonoBehaviour<IngameUIController>.Instance.InitScore();
        SingletonMonoBehaviour<IngameUIController>.Instance.InitTime();

        _gameClear = false;
        _canAutoCheckClick = _canAppearCard = true;
        _currentAppearIndex = _canUndoCount = _appearThreeCardCount = 0;

        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            _wholeCardList[i].ObjectOff();
        }

        _appear1Card = null;
        _appear2Card = null;
        _appear3Card.Clear();

        _wholeCardList.Clear();
        _appearCardList.Clear();
        _upCardBaseList.Clear();
        _cardBaseList.Clear();

        _moveInfoStack.Clear();
        _isMoveOneMoreCard.Clear();
        _isMoveOneMoreCard.Add(0);
        // Restores the fresh-deal counts 1..7 directly, since the snapshot is always taken right
        // after a deal.
        _cardLineCount = new int[7];
        for (int i = 0; i < _cardLineCount.Length; i++)
        {
            _cardLineCount[i] = i + 1;
        }

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            _lineCardList[i].Clear();
        }
        for (int i = 0; i < _resultCardList.Length; i++)
        {
            _resultCardList[i].Clear();
        }

        for (int i = 0; i < _upBase.Length; i++)
        {
            _upBase[i].SwitchCollider(true);
            _upBase[i].Init();
        }

        for (int i = 0; i < _botBase.Length; i++)
        {
            _botBase[i].SwitchCollider(false);
        }

        // 카드 제대로 생성하기
        int index = 0;
        for (int i = 0; i < 7; i++)
        {
            for (int j = i; j < 7; j++)
            {
                // Entries are read with the same row-then-line loops SaveRetryInfo wrote them
                // with, so entry n lands at the same line and row. Only the row equal to the line,
                // the exposed card, is set active.
                RETRY_INFO info = _reTryCardInfo[index++];
                CCard card = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                card.SetPosition(_cardBasePoses[j].localPosition, info._index, info._cardNum, info._poolName);
                card.SetStatus(info._status, info._position, info._cardLine, false);
                if (j == i)
                {
                    card.SetActiveCard(true);
                }
                else
                {
                    card.SetActiveCard(false);
                }

                _lineCardList[j].Add(card);
                _cardBaseList.Add(card);
                _wholeCardList.Add(card);
            }
        }
        // Entries 28..51 are the pile; each keeps its saved depth and so its draw order.
        for (int i = _firstBottomCardCount; i < _cardCount; i++)
        {
            RETRY_INFO info = _reTryCardInfo[i];
            CCard card = (CCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
            card.SetPosition(_backCardPos.localPosition, info._index, info._cardNum, info._poolName);
            card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.TOP, false);
            card.SetActiveCard(false);
            card.SetDepth(info._depth);

            _appearCardList.Add(card);
            _wholeCardList.Add(card);
        }

        // Parents are linked once all 28 exist: _parent holds a card _index, while _parentBase
        // names the base of a row-0 card.
        for (int i = 0; i < _cardBaseList.Count; i++)
        {
            RETRY_INFO info = _reTryCardInfo[i];
            CCard card = _cardBaseList[i];

            if (info._parent >= 0)
            {
                for (int j = 0; j < _cardBaseList.Count; j++)
                {
                    if (info._parent == _cardBaseList[j]._index)
                    {
                        CCard parentCard = _cardBaseList[j];

                        card.SetStartGameParent(parentCard);
                        break;
                    }
                }
            }

            if (info._parentBase >= 0)
            {
                card.SetStartGameParent(_botBase[info._parentBase]);
            }

            _cardBaseList[i] = card;
        }

        SingletonMonoBehaviour<IngameUIController>.Instance.OffBestScore();

        StartCoroutine("CardBotAppearRetryProc");

        if (SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint >= 2)
        {
            SwitchWinningCount(true, false);
        }
    }

    /// <summary>
    /// Same animation as a new deal, but score and time are reset after it and no popup is shown.
    /// </summary>
    private IEnumerator CardBotAppearRetryProc()
    {
        _isCardShuffle = true;
        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(false);

        CCard card = null;
        for (int i = 0; i < _cardBaseList.Count; i++)
        {
            card = _cardBaseList[i];
            yield return StartCoroutine(card.CardFirstEvent());
        }

        SingletonMonoBehaviour<IngameUIController>.Instance.InitScore();
        SingletonMonoBehaviour<IngameUIController>.Instance.InitTime();

        SingletonMonoBehaviour<StageManager>.Instance.SetUndoScore();
        SingletonMonoBehaviour<StageManager>.Instance.SetStartTime();
        SingletonMonoBehaviour<StageManager>.Instance._gameSaveData.DeleteData();
        _clickUndoTime = Time.time;
        yield return null;

        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(true);
        _isCardShuffle = false;
        SingletonMonoBehaviour<StageManager>.Instance.SetGameGiveUp(false);
        SingletonMonoBehaviour<StageManager>.Instance.CanSaveGame(true);
    }
    #endregion

    #region 실행 취소 관련
    /// <summary>
    /// Builds and pushes one undo record. ClickUndo reads records newest first and pops an extra
    /// record for each further card of a two- or three-card turn.
    /// </summary>
    public void SetMoveInfo(int myIndex, int pre, int result, int depth, bool parentIsBack, int gameKindThree_PreIndex, int score, CARD_STATUS status, CARD_POSITION pos, CARD_LINE lineIndex)
    {
        MOVE_INFO moveinfo = new MOVE_INFO(myIndex, pre, result, depth, parentIsBack, gameKindThree_PreIndex, score, status, pos, lineIndex);
        _moveInfoStack.Push(moveinfo);
    }
    public void SetMoveInfo(MOVE_INFO info)
    {
        _moveInfoStack.Push(info);
    }
    #endregion

    #region Appear관련(1, 3)
    /// <summary>
    /// Counts one more turned pile card; MoveCardList takes it back when a turned card leaves the
    /// pile.
    /// </summary>
    public void AppearCardOne()
    {
        _currentAppearIndex++;
    }

    /// <summary>
    /// Turns up to three cards from the unturned part of the pile; tempCurrent is the next card to
    /// turn, Count - 1 - _currentAppearIndex. With 24 cards and none turned it is 23, so 23 goes to
    /// slot 3, 22 to slot 2 and 21 to slot 1 as the playable card, and the next call starts at 20.
    /// With two or one left only those turn; below 0 nothing happens.
    /// </summary>
    public void ClickAppearCardThree()
    {
        int index = _appearCardList.Count - 1;
        int tempCurrent = index - _currentAppearIndex;

        if (tempCurrent >= 2)
        {
            _appearThreeCardCount = 3;
            // Existing slot cards are pushed aside first so the new cards can take the slots.
            PushAppearThreePoses(_appearThreeCardCount);
            AppearCardOne();
            _appearCardList[tempCurrent].CardAppearThree(2, 0, 1.2f);
            AddAppearCard(_appearCardList[tempCurrent], 3);

            tempCurrent--;
            AppearCardOne();
            _appearCardList[tempCurrent].CardAppearThree(1, 0, 1.0f);
            AddAppearCard(_appearCardList[tempCurrent], 2);

            tempCurrent--;
            AppearCardOne();
            _appearCardList[tempCurrent].CardAppearThree(0, 2, 0.8f);
            AddAppearCard(_appearCardList[tempCurrent], 1);
        }
        else if (tempCurrent == 1)
        {
            _appearThreeCardCount = 2;
            PushAppearThreePoses(_appearThreeCardCount);
            AppearCardOne();
            _appearCardList[tempCurrent].CardAppearThree(1, 0, 1.2f);
            AddAppearCard(_appearCardList[tempCurrent], 2);

            tempCurrent--;
            AppearCardOne();
            _appearCardList[tempCurrent].CardAppearThree(0, 1, 1.0f);
            AddAppearCard(_appearCardList[tempCurrent], 1);
        }
        else if (tempCurrent == 0)
        {
            _appearThreeCardCount = 1;
            PushAppearThreePoses(_appearThreeCardCount);
            AppearCardOne();
            _appearCardList[tempCurrent].CardAppearThree(0, 0, 1.0f);
            AddAppearCard(_appearCardList[tempCurrent], 1);
        }
    }

    public void MinuseAppearThreeCardCount()
    {
        _appearThreeCardCount--;
    }

    /// <summary>
    /// Turns the whole pile face down again. It refuses while a move is running unless isComplete
    /// is passed, as AutoCompleteProc does, and does nothing on an empty pile. It pushes an APPEAR
    /// to APPEARBASE undo record with the current score, charges 40 points if no pile card was
    /// played this pass, and opens a new pass counter.
    /// </summary>
    public void ResetAppearCard(bool isComplete = false)
    {
        if (isComplete) 
        {
            Debug.LogError(string.Format("_appear1Card = {0} _isCardProcessing = {1}", _appear1Card, _isCardProcessing));
        }

        if (!isComplete && _isCardProcessing)
        {
            return;
        }

        if (_appearCardList.Count == 0)
        {
            return;
        }

        SetCardProcessing(true);
        SetHintPlay(false);
        _currentAppearIndex = 0;
        _appear1Card = null;
        _appear2Card = null;
        _appear3Card.Clear();

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.REFILL);
        for (int i = 0; i < _appearCardList.Count; i++)
        {
            // Depth (i + 1) * 4 restores the dealt stacking, and the last argument marks the final
            // card of the pile.
            _appearCardList[i].ResetCardAppear((i + 1) * 4, isComplete, i == _appearCardList.Count - 1);
        }

        MOVE_INFO moveinfo = new MOVE_INFO();
        moveinfo._preIndex = FastEnumConvert.ToInt32(INDEX_KIND.APPEAR);
        moveinfo._resultIndex = FastEnumConvert.ToInt32(INDEX_KIND.APPEARBASE);
        moveinfo._parentIsBack = false;
        moveinfo._score = SingletonMonoBehaviour<StageManager>.Instance._point;
        SetMoveInfo(moveinfo);
        // With the current pass counter at 0, meaning no pile card was played since the last
        // reset, resetting costs 40 points.
        if (_isMoveOneMoreCard[_isMoveOneMoreCard.Count - 1] == 0)
        {
            SingletonMonoBehaviour<StageManager>.Instance.SetScore(-40);
        }

        _isMoveOneMoreCard.Add(0);
    }
    #endregion

    #region 카드 선택관련
    public void SetCurrentClickCard(int index)
    {
        _currentClickCardIndex = index;
    }
    /// <summary>
    /// -1 means no card selected; new games and loads call it without an argument.
    /// </summary>
    public void SetClickCardIndex(int index = -1)
    {
        _clickCardIndex = index;
    }
    #endregion

    #region 뽑기 관련


    /// <summary>
    /// Counts cards still in a push or pull; each true must be paired with a false, and
    /// GameClearProc waits for zero between moves.
    /// </summary>
    public void SetCardPushPull(bool value)
    {
        if (value)
        {
            _isCardPushPullCount++;
        }
        else
        {
            _isCardPushPullCount--;
        }
    }
    public void SetCardProcessing(bool value)
    {
        _isCardProcessing = value;
    }

    /// <summary>
    /// Adds a signed change to a line's count and turns its base collider on only at zero. E.g. a
    /// line of 1 with count -1 becomes 0 and the empty base can take a card; adding 1 later turns
    /// it off again.
    /// </summary>
    public void CardLineCalc(int index, int count)
    {
        _cardLineCount[index] += count;
        if (_cardLineCount[index] == 0)
        {
            _botBase[index].SwitchCollider(true);
        }
        else
        {
            _botBase[index].SwitchCollider(false);
        }
    }

    /// <summary>
    /// New slot cards go 4 above slot 2's depth, or at 4 when slot 2 is empty.
    /// </summary>
    public int GetAppearDepth()
    {
        if (null != _appear2Card)
        {
            return _appear2Card._depth + 4;
        }

        return 4;
    }

    /// <summary>
    /// Depth grows by 4 per turned card: 3 turned gives 12.
    /// </summary>
    public int GetAppearThreeDepth()
    {
        return _currentAppearIndex * 4;
    }

    /// <summary>
    /// Clears room for a draw-three turn. For one new card everything shifts one step: slot 2 to
    /// the stack, slot 1 to slot 2. For two or three, both slot cards go to the stack, slot 2
    /// first, so slot 1's card ends on top and is the first one PullAppearThreeCard takes back.
    /// </summary>
    public void PushAppearThreePoses(int count)
    {
        switch (count)
        {
            case 1:
                if (null != _appear2Card)
                {
                    _appear2Card.MoveToAppearPoses(_appearCardPoses[2].position, 3);
                    AddAppearCard(_appear2Card, 3);
                }

                if (null != _appear1Card)
                {
                    _appear1Card.MoveToAppearPoses(_appearCardPoses[1].position, 2);
                    AddAppearCard(_appear1Card, 2);
                }
                break;
            default:
                if (null != _appear2Card)
                {
                    _appear2Card.MoveToAppearPoses(_appearCardPoses[2].position, 3);
                    AddAppearCard(_appear2Card, 3);
                }

                if (null != _appear1Card)
                {
                    _appear1Card.MoveToAppearPoses(_appearCardPoses[2].position, 3);
                    AddAppearCard(_appear1Card, 3);
                }
                break;
        }

    }

    /// <summary>
    /// Reverses PushAppearThreePoses when a draw-three turn is undone; index is the number of cards
    /// that turn drew, minus one. 0: slot 2 moves back to slot 1 and the stack top to slot 2. 1:
    /// the two stacked cards return to slots 1 and 2. 2: the first of the three drawn went onto the
    /// stack, so it is popped off before the same refill.
    /// </summary>
    public void PullAppearThreeCard(int index)
    {
        switch (index)
        {
            #region 맨 위의 카드나 두번째에 나오는 카드
            case 0:
                if (null != _appear1Card)
                {
                    _appear1Card = null;
                }

                if (null != _appear2Card)
                {
                    _appear2Card.MoveToAppearPoses(_appearCardPoses[0].position, 1);
                    AddAppearCard(_appear2Card, 1);
                    _appear2Card = null;
                }
                if (_appear3Card.Count > 0)
                {
                    _tempAppear3Card = _appear3Card.Pop();
                    _tempAppear3Card.MoveToAppearPoses(_appearCardPoses[1].position, 2);
                    AddAppearCard(_tempAppear3Card, 2);
                }
                break;
            #endregion

            #region 3장이 나올 카드에서 세번째 카드
            case 1:
                for (int i = 0; i < 2; i++)
                {
                    if (_appear3Card.Count > 0)
                    {
                        _tempAppear3Card = _appear3Card.Pop();
                        _tempAppear3Card.MoveToAppearPoses(_appearCardPoses[i].position, i + 1);
                        AddAppearCard(_tempAppear3Card, i + 1);
                    }
                }

                break;
            #endregion

            #region 3장 나올때에 맨아래쪽
            case 2:
                _appear1Card = null;
                _appear2Card = null;
                if (_appear3Card.Count > 0)
                {
                    _appear3Card.Pop();
                }
                for (int i = 0; i < 2; i++)
                {
                    if (_appear3Card.Count > 0)
                    {
                        _tempAppear3Card = _appear3Card.Pop();
                        _tempAppear3Card.MoveToAppearPoses(_appearCardPoses[i].position, i + 1);
                        AddAppearCard(_tempAppear3Card, i + 1);
                    }
                }
                break;
            #endregion
        }
    }

    /// <summary>
    /// Draw-one shift before a card enters slot 1: slot 2 goes onto the stack and slot 1 to slot 2.
    /// </summary>
    public void PushAppearPoses()
    {
        if (null != _appear2Card)
        {
            _appear2Card.MoveToAppearPoses(_appearCardPoses[2].position, 3);
            AddAppearCard(_appear2Card, 3);
        }

        if (null != _appear1Card)
        {
            _appear1Card.MoveToAppearPoses(_appearCardPoses[1].position, 2);
            AddAppearCard(_appear1Card, 2);
        }
    }

    /// <summary>
    /// Draw-one refill after slot 1 empties: slot 2 moves to slot 1 and the stack top to slot 2.
    /// </summary>
    public void PullAppearCard()
    {
        if (null != _appear1Card)
        {
            _appear1Card = null;
        }

        if (null != _appear2Card)
        {
            _appear2Card.MoveToAppearPoses(_appearCardPoses[0].position, 1);
            AddAppearCard(_appear2Card, 1);
            _appear2Card = null;
        }
        if (_appear3Card.Count > 0)
        {
            _tempAppear3Card = _appear3Card.Pop();
            _tempAppear3Card.MoveToAppearPoses(_appearCardPoses[1].position, 2);
            AddAppearCard(_tempAppear3Card, 2);
        }
    }

    /// <summary>
    /// Puts a card in slot 1, 2 or 3; only slot 1 is set active, so only that card is playable.
    /// Other indices are ignored.
    /// </summary>
    public void AddAppearCard(CCard card, int index)
    {
        switch (index)
        {
            //지금 선택한 카드
            case 1:
                _appear1Card = card;
                card.SetActiveCard(true);
                break;
            //다음번 선택하게 될 카드
            case 2:
                _appear2Card = card;
                card.SetActiveCard(false);
                break;
            //쌓이는 카드
            case 3:
                card.SetActiveCard(false);
                _appear3Card.Push(card);
                break;
        }
    }

    /// <summary>
    /// Keeps the flat lists in step when a card moves between pile, bottom and result, and scores
    /// it: pile to result +100 always, bottom to result +100 and result to bottom -100 only when no
    /// undo is running. Moves inside the same area change nothing here; per-line lists belong to
    /// MoveCheckCardList. Ends by checking whether auto-complete is now possible.
    /// </summary>
    public void MoveCardList(CARD_POSITION prePos, CARD_POSITION currPos, int index)
    {
        switch (prePos)
        {
            case CARD_POSITION.TOP:
                for (int i = 0; i < _appearCardList.Count; i++)
                {
                    if (_appearCardList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }

                // The card came from the turned part of the pile, so one fewer card counts as
                // turned.
                _currentAppearIndex--;
                switch (currPos)
                {
                    case CARD_POSITION.BOTTOM:
                        _cardBaseList.Add(_appearCardList[_moveCardIndex]);
                        _appearCardList.RemoveAt(_moveCardIndex);
                        break;
                    case CARD_POSITION.RESULT:
                        _upCardBaseList.Add(_appearCardList[_moveCardIndex]);
                        _appearCardList.RemoveAt(_moveCardIndex);
                        SingletonMonoBehaviour<StageManager>.Instance.SetScore(100);
                        break;
                }

                break;
            case CARD_POSITION.BOTTOM:
                for (int i = 0; i < _cardBaseList.Count; i++)
                {
                    if (_cardBaseList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }

                switch (currPos)
                {
                    case CARD_POSITION.TOP:
                        _appearCardList.Add(_cardBaseList[_moveCardIndex]);
                        _cardBaseList.RemoveAt(_moveCardIndex);

                        // Cards coming back into the pile are re-sorted into their original order
                        // and count as turned.
                        _appearCardList.Sort(new CompareAppearCardIndex());
                        AppearCardOne();
                        break;
                    case CARD_POSITION.RESULT:
                        _upCardBaseList.Add(_cardBaseList[_moveCardIndex]);
                        _cardBaseList.RemoveAt(_moveCardIndex);
                        
                        if (_canUndoCount == 0)
                        {
                            SingletonMonoBehaviour<StageManager>.Instance.SetScore(100);
                        }
                        break;
                }

                break;
            case CARD_POSITION.RESULT:
                for (int i = 0; i < _upCardBaseList.Count; i++)
                {
                    if (_upCardBaseList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }

                switch (currPos)
                {
                    case CARD_POSITION.TOP:
                        _appearCardList.Add(_upCardBaseList[_moveCardIndex]);
                        _appearCardList.Sort(new CompareAppearCardIndex());
                        _upCardBaseList.RemoveAt(_moveCardIndex);
                        AppearCardOne();
                        break;
                    case CARD_POSITION.BOTTOM:
                        _cardBaseList.Add(_upCardBaseList[_moveCardIndex]);
                        _upCardBaseList.RemoveAt(_moveCardIndex);

                        if (_canUndoCount == 0)
                        {
                            SingletonMonoBehaviour<StageManager>.Instance.SetScore(-100);
                        }
                        break;
                }

                break;
        }

        // Shows the auto-complete popup only once; _gameClear stays set for the rest of the game.
        if (!_gameClear && AutoCompleteCheck())
        {
            _gameClear = true;
            SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(42),
                                                                       SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(27),
                                                                       BUTTON_KIND.OK,
                                                                       null,
                                                                       null,
                                                                       OkAutoComplete);
        }
    }
    /// <summary>
    /// Popup OK starts the automatic finish: input is locked and GameClearProc plays it out.
    /// </summary>
    private void OkAutoComplete(bool vlaue) 
    {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AllClearCloseFunc();
        _gameClear = true;
        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(false);
        SingletonMonoBehaviour<IngameUIController>.Instance.YouWin();
        StartCoroutine("GameClearProc");
    }

    /// <summary>
    /// May first send the deal as a deck string, then starts one automatic move at a time until all
    /// four result piles hold 13, waiting after each move for _isCardProcessing to clear and for no
    /// push or pull to remain. Only then are clicks restored and the result state set.
    /// </summary>
    private IEnumerator GameClearProc()
    {
        // Sending is skipped after any shuffle and while the player's completed count for this
        // game kind is still below the remote count.
        if (SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._saveDeckCount > 0 && _clickShuffleCount == 0) 
        {
            bool isSave = true;

            switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
            {
                case GAME_KIND.ONE:
                    if (SingletonMonoBehaviour<GameManager>.Instance._playData._completeOneCard < SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._completeOneCardCount)
                    {
                        isSave = false;
                    }
                    break;
                case GAME_KIND.THREE:
                    if (SingletonMonoBehaviour<GameManager>.Instance._playData._completeThreeCard < SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._completeThreeCardCount)
                    {
                        isSave = false;
                    }
                    break;
            }

            if (isSave) 
            {
                _sb.Length = 0;
                // Builds "Bottom Card = H:5, S:12, ... Top Card = ..." from the first letter of
                // each suit name and the rank. "Top Card = " goes after entry 27, splitting the 28
                // bottom cards from the 24 pile cards.
                for (int i = 0; i < _reTryCardInfo.Count; i++)
                {
                    if (i == 0)
                    {
                        _sb.Append("Bottom Card = ");
                    }
                    _sb.AppendFormat("{0}:{1}, ", _reTryCardInfo[i]._poolName.ToString().Substring(0, 1), _reTryCardInfo[i]._cardNum);
                    if (i == 27)
                    {
                        _sb.Append("Top Card = ");
                    }
                }
                SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance.SetDeckData(_sb.ToString());
            }
        }
        SingletonMonoBehaviour<StageManager>.Instance.CanSaveGame(false);
        

        int completeResultCount = 0;

        bool Line1 = false;
        bool Line2 = false;
        bool Line3 = false;
        bool Line4 = false;
        while (completeResultCount < 4)
        {
            SetCardProcessing(true);
            AutoCompleteProc();

            // Each flag counts a full pile once, so completeResultCount reaches 4 only when all
            // four piles hold 13.
            if (!Line1 && _resultCardList[0].Count == _oneKindCardCount)
            {
                completeResultCount++;
                Line1 = true;
            }
            if (!Line2 && _resultCardList[1].Count == _oneKindCardCount)
            {
                completeResultCount++;
                Line2 = true;
            }
            if (!Line3 && _resultCardList[2].Count == _oneKindCardCount)
            {
                completeResultCount++;
                Line3 = true;
            }
            if (!Line4 && _resultCardList[3].Count == _oneKindCardCount)
            {
                completeResultCount++;
                Line4 = true;
            }

            // When all four are full the processing flag is cleared here; otherwise the loop waits
            // for the started move to clear it.
            if (completeResultCount == 4)
            {
                SetCardProcessing(false);
            }
            else
            {
                while (_isCardProcessing)
                {
                    yield return null;
                }
            }

            // Also waits for any pile push or pull to finish before the next move starts.
            while (_isCardPushPullCount > 0)
            {
                yield return null;
            }
        }
        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(true);
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.RESULT);
    }

    /// <summary>
    /// Starts exactly one move, in priority order: an exposed rank-1 card to an empty result pile;
    /// a slot-1 rank-1 card likewise; an exposed card onto its suit's pile when one rank higher;
    /// the slot-1 card likewise; turning the next face-down pile card; and as last resort resetting
    /// the pile. Depth 200 lifts the moving card above the rest.
    /// </summary>
    private void AutoCompleteProc()
    {
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            if (_lineCardList[i].Count == 0)
            {
                continue;
            }

            _tempHintBase = _lineCardList[i][_lineCardList[i].Count - 1];
            if (_tempHintBase._cardNum == 1)
            {
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        _tempHintBase.SetDepth(200);
                        _tempHintBase.MoveToResult(_upBase[j], true);
                        return;
                    }
                }
            }
        }

        if (null != _appear1Card && _appear1Card._cardNum == 1)
        {
            for (int j = 0; j < _resultCardList.Length; j++)
            {
                if (_resultCardList[j].Count == 0)
                {
                    _appear1Card.SetDepth(200);
                    _appear1Card.MoveToResult(_upBase[j], true);
                    return;
                }
            }
        }

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            if (_lineCardList[i].Count == 0)
            {
                continue;
            }

            _tempHintBase = _lineCardList[i][_lineCardList[i].Count - 1];
            for (int j = 0; j < _resultCardList.Length; j++)
            {
                if (_resultCardList[j].Count == 0)
                {
                    continue;
                }

                _tempHintCheck = _resultCardList[j][_resultCardList[j].Count - 1];
                // Same suit and one rank up: a heart 5 goes onto a heart 4.
                if (_tempHintBase._poolName == _tempHintCheck._poolName && _tempHintCheck._cardNum == _tempHintBase._cardNum - 1)
                {
                    _tempHintBase.SetDepth(200);
                    _tempHintBase.MoveToCard(_tempHintCheck, true);
                    return;
                }
            }
        }

        if (null != _appear1Card)
        {
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        continue;
                    }

                    _tempHintCheck = _resultCardList[j][_resultCardList[j].Count - 1];
                    if (_appear1Card._poolName == _tempHintCheck._poolName && _tempHintCheck._cardNum == _appear1Card._cardNum - 1)
                    {
                        _appear1Card.SetDepth(200);
                        _appear1Card.MoveToCard(_tempHintCheck, true);
                        return;
                    }
                }
            }
        }

        // Searches from the end, the order in which the pile is turned.
        for (int i = _appearCardList.Count - 1; i >= 0; i--)
        {
            if (_appearCardList[i]._status == CARD_STATUS.BACK)
            {
                _appearCardList[i].AutoAppearCard(true);
                return;
            }
        }

        // Passing true lets the reset run even though GameClearProc has set _isCardProcessing.
        ResetAppearCard(true);
    }


    /// <summary>
    /// True once no bottom card is face down; in draw three the pile must also hold at most one
    /// card, while draw one ignores the pile.
    /// </summary>
    private bool AutoCompleteCheck()
    {
        bool result = true;

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            for (int j = 0; j < _lineCardList[i].Count; j++)
            {
                if (_lineCardList[i][j]._status == CARD_STATUS.BACK)
                {
                    result = false;
                    return result;
                }
            }
        }

        switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
        {
            case GAME_KIND.THREE:
                // In draw three, two or more cards left in the pile keep auto-complete off.
                if (_appearCardList.Count > 1)
                {
                    result = false;
                    return result;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Keeps the per-line and per-result lists in step with a move. The card is found through the
    /// flat list of its origin, so this must run before MoveCardList removes it from there. Pile
    /// plays are not removed here but count toward the current pass. Any move also ends a running
    /// hint.
    /// </summary>
    public void MoveCheckCardList(CARD_POSITION prePos, CARD_POSITION currPos, int index, CARD_LINE preline, CARD_LINE curline)
    {
        switch (prePos)
        {
            case CARD_POSITION.TOP:
                for (int i = 0; i < _appearCardList.Count; i++)
                {
                    if (_appearCardList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }

                // Counts a pile play in the current pass, which spares that pass the reset
                // penalty.
                _isMoveOneMoreCard[_isMoveOneMoreCard.Count - 1]++;

                switch (currPos)
                {
                    case CARD_POSITION.BOTTOM:
                        _lineCardList[(int)curline].Add(_appearCardList[_moveCardIndex]);
                        break;
                    case CARD_POSITION.RESULT:
                        _resultCardList[(int)curline].Add(_appearCardList[_moveCardIndex]);
                        break;
                }
                break;
            case CARD_POSITION.BOTTOM:
                for (int i = 0; i < _cardBaseList.Count; i++)
                {
                    if (_cardBaseList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }

                // The card is removed from its old line by _index and added at the end of its new
                // list, keeping the last entry as the exposed card.
                for (int i = 0; i < _lineCardList[(int)preline].Count; i++)
                {
                    if (_lineCardList[(int)preline][i]._index == _cardBaseList[_moveCardIndex]._index)
                    {
                        _lineCardList[(int)preline].RemoveAt(i);
                        break;
                    }
                }

                switch (currPos)
                {
                    case CARD_POSITION.RESULT:
                        _resultCardList[(int)curline].Add(_cardBaseList[_moveCardIndex]);
                        break;
                    case CARD_POSITION.BOTTOM:
                        _lineCardList[(int)curline].Add(_cardBaseList[_moveCardIndex]);
                        break;
                }
                break;
            case CARD_POSITION.RESULT:
                for (int i = 0; i < _upCardBaseList.Count; i++)
                {
                    if (_upCardBaseList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < _resultCardList[(int)preline].Count; i++)
                {
                    if (_resultCardList[(int)preline][i]._index == _upCardBaseList[_moveCardIndex]._index)
                    {
                        _resultCardList[(int)preline].RemoveAt(i);
                        break;
                    }
                }

                switch (currPos)
                {
                    case CARD_POSITION.BOTTOM:
                        _lineCardList[(int)curline].Add(_upCardBaseList[_moveCardIndex]);
                        break;
                    case CARD_POSITION.RESULT:
                        _resultCardList[(int)curline].Add(_upCardBaseList[_moveCardIndex]);
                        break;
                }
                break;
        }

        SetHintPlay(false);
    }

    /// <summary>
    /// Called as each undo animation ends; balances one increment made in ClickUndo.
    /// </summary>
    public void UndoCompleteThree()
    {
        _canUndoCount--;
    }


    /// <summary>
    /// Re-arms CheckAutoMove after a tap has been handled.
    /// </summary>
    public void AutoCheckComplte()
    {
        _canAutoCheckClick = true;
    }

    /// <summary>
    /// Tap-to-move: tries a rank-1 card to the first empty result pile, then the card, only with
    /// nothing on it, onto its suit's result pile, then rank 13 to an empty line, then onto another
    /// line's exposed card of opposite colour and one rank higher. E.g. a red 7 with a black 8
    /// exposed elsewhere moves there. Inactive cards only play the lock sound; result cards and
    /// cards with no move also shake.
    /// </summary>
    public bool CheckAutoMove(CCard card)
    {
        if (!_canAutoCheckClick)
        {
            return false;
        }

        // Cleared before any check, so even a failed tap needs AutoCheckComplte before the next
        // one is taken.
        _canAutoCheckClick = false;

        if (!card._isActiveCard)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, card._audioSource, AUDIOCLIP.CARDLOCK);
            return false;
        }

        switch (card._position)
        {
            case CARD_POSITION.TOP:
            case CARD_POSITION.BOTTOM:
                if (card._cardNum == 1)
                {
                    for (int i = 0; i < _resultCardList.Length; i++)
                    {
                        if (_resultCardList[i].Count == 0)
                        {
                            card.MoveToResult(_upBase[i], false);
                            return true;
                        }
                    }
                }

                for (int i = 0; i < _resultCardList.Length; i++)
                {
                    if (null != card._childCard)
                    {
                        break;
                    }

                    if (_resultCardList[i].Count == 0)
                    {
                        continue;
                    }

                    _tempCheckCard = _resultCardList[i][_resultCardList[i].Count - 1];
                    // The first result pile of the same suit decides; a wrong rank there stops the
                    // search.
                    if (_tempCheckCard._poolName == card._poolName)
                    {
                        if (_tempCheckCard._cardNum == card._cardNum - 1)
                        {
                            card.MoveToCard(_tempCheckCard, false);
                            return true;
                        }
                        break;
                    }
                }

                for (int i = 0; i < _lineCardList.Length; i++)
                {
                    // A bottom card skips its own line.
                    if (card._position == CARD_POSITION.BOTTOM && i == (int)card._cardLine)
                    {
                        continue;
                    }

                    if (card._cardNum == _oneKindCardCount && _lineCardList[i].Count == 0)
                    {
                        card.MoveToBottom(_botBase[i], false);
                        return true;
                    }

                    for (int j = _lineCardList[i].Count - 1; j >= 0; j--)
                    {
                        CCard target = _lineCardList[i][j];
                        // Only active cards are looked at and a target with a card on it is
                        // skipped, so in effect only each line's exposed card can match.
                        if (!target._isActiveCard)
                        {
                            continue;
                        }

                        switch (card._poolName)
                        {
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                switch (target._poolName)
                                {
                                    case POOL_NAME.SPADE:
                                    case POOL_NAME.CLOVER:
                                        continue;
                                    case POOL_NAME.DIAMOND:
                                    case POOL_NAME.HEART:
                                        if (null != target._childCard)
                                        {
                                            continue;
                                        }
                                        if (target._cardNum != card._cardNum + 1)
                                        {
                                            continue;
                                        }
                                        card.MoveToCard(target, false);
                                        return true;
                                }
                                break;
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:
                                switch (target._poolName)
                                {
                                    case POOL_NAME.SPADE:
                                    case POOL_NAME.CLOVER:
                                        if (null != target._childCard)
                                        {
                                            break;
                                        }
                                        if (target._cardNum != card._cardNum + 1)
                                        {
                                            break;
                                        }
                                        card.MoveToCard(target, false);
                                        return true;
                                    case POOL_NAME.DIAMOND:
                                    case POOL_NAME.HEART:
                                        break;
                                }
                                break;
                        }
                    }
                }
                break;
            case CARD_POSITION.RESULT:
                break;
        }

        card.Shake();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, card._audioSource, AUDIOCLIP.CARDLOCK);
        return false;
    }
    #endregion

    #region 현재 가운데 카드 위치 변경
    /// <summary>
    /// Applies the left or right layout to the pile, result bases and draw slots, saves the choice,
    /// then snaps the cards that sit on those anchors: face-down pile cards, the three slots and
    /// the result piles. Bottom lines are not moved.
    /// </summary>
    public void SwitchCardPos(CARD_POS pos)
    {
        switch (pos)
        {
            case CARD_POS.LEFT:
                #region 기존 위치로

                _backCardPos.localPosition = _leftPos[0];
                _upCardBasePoses[0].localPosition = _leftPos[1];
                _upCardBasePoses[1].localPosition = _leftPos[2];
                _upCardBasePoses[2].localPosition = _leftPos[3];
                _upCardBasePoses[3].localPosition = _leftPos[4];

                _appearCardPos.localPosition = _leftPos[5];
                _appearCardPoses[0].localPosition = _leftPos[6];
                _appearCardPoses[1].localPosition = _leftPos[7];
                _appearCardPoses[2].localPosition = _leftPos[8];

                SingletonMonoBehaviour<GameManager>.Instance._playData.SetCardPos(CARD_POS.LEFT);
                #endregion
                break;
            case CARD_POS.RIGHT:
                #region 오른쪽으로

                _backCardPos.localPosition = _rightPos[0];
                _upCardBasePoses[0].localPosition = _rightPos[1];
                _upCardBasePoses[1].localPosition = _rightPos[2];
                _upCardBasePoses[2].localPosition = _rightPos[3];
                _upCardBasePoses[3].localPosition = _rightPos[4];

                _appearCardPos.localPosition = _rightPos[5];
                _appearCardPoses[0].localPosition = _rightPos[6];
                _appearCardPoses[1].localPosition = _rightPos[7];
                _appearCardPoses[2].localPosition = _rightPos[8];
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetCardPos(CARD_POS.RIGHT);
                #endregion
                break;
        }


        //  카드만 다시 그려주기
        for (int i = 0; i < _appearCardList.Count; i++)
        {
            if (_appearCardList[i]._status == CARD_STATUS.BACK)
            {
                _appearCardList[i]._transform.position = _backCardPos.position;
            }
        }

        if (null != _appear1Card)
        {
            _appear1Card._transform.position = _appearCardPoses[0].position;
        }

        if (null != _appear2Card)
        {
            _appear2Card._transform.position = _appearCardPoses[1].position;
        }

        CCard[] appear3Card = _appear3Card.ToArray();
        for (int i = 0; i < appear3Card.Length; i++)
        {
            // All stacked cards share slot 3's position, so stack order does not matter here.
            appear3Card[i]._transform.position = _appearCardPoses[2].position;
        }

        for (int i = 0; i < _resultCardList.Length; i++)
        {
            for (int j = 0; j < _resultCardList[i].Count; j++)
            {
                _resultCardList[i][j]._transform.position = _upCardBasePoses[i].position;
            }
        }
        // Saves the play data, which now includes the layout choice.
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
    }
    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #region 실행 취소 버튼 사용
    /// <summary>
    /// Popup OK handler that opens the shop; the flag argument is ignored.
    /// </summary>
    private void PurchaseUndo(bool value)
    {
        SingletonMonoBehaviour<UIShop>.Instance.Open();
    }
    /// <summary>
    /// Undoes the newest move and spends one undo item. Refused while a move runs, with no items
    /// (offering the shop), outside play, with no records, or while an earlier undo is still
    /// animating. The record's score goes to SetUndoScore first, then its card is found by _index
    /// and sent back according to where it came from.
    /// </summary>
    private void ClickUndo(string param)
    {
        if (_isCardProcessing)
        {
            return;
        }
        // The item check runs before the play-state check, so the shop offer can show outside
        // play.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._undoItemCount == 0)
        {
            SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(44),
                                                                              SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(56),
                                                                              BUTTON_KIND.OKCANCLE,
                                                                              okAction: PurchaseUndo);
            return;
        }
        _clickUndoTime = Time.time;

        switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
        {
            case GAME_STATUS.PLAY:
                break;
            default:
                return;
        }

        if (_moveInfoStack.Count == 0)
        {
            return;
        }
        
        // Blocks a new undo until every card sent back by the last one has reported completion
        // through UndoCompleteThree.
        if (_canUndoCount > 0)
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.HINT);
        SetCardProcessing(true);
        SetHintPlay(false);

        // The popped record is gone even if the card lookup below finds nothing.
        MOVE_INFO info = _moveInfoStack.Pop();
        SingletonMonoBehaviour<StageManager>.Instance.SetUndoScore(info._score);
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            if (_wholeCardList[i]._index == info._myIndex)
            {
                _undoCard = _wholeCardList[i];
                break;
            }
        }

        switch (info._preIndex)
        {
            case (int)INDEX_KIND.APPEAR:
                switch (info._resultIndex)
                {
                    case (int)INDEX_KIND.APPEARBASE:
                        {
                            int appearSlot = 0;
                            _appear3Card.Clear();
                            _appear3CardRevers.Clear();
                            // Undoing a reset turns every pile card again, with one completion
                            // expected per card.
                            _canUndoCount = _appearCardList.Count;

                            bool isFinish = false;
                            _currentAppearIndex = 0;

                            for (int i = 0; i < _appearCardList.Count; i++)
                            {
                                AppearCardOne();

                                switch (i)
                                {
                                    case 0:
                                        // Card 0, the last one turned before the reset, returns to
                                        // slot 1 and card 1 to slot 2; the rest go through the
                                        // reverse stack so card 2 ends on top of slot 3.
                                        appearSlot = 0;
                                        AddAppearCard(_appearCardList[i], 1);
                                        break;
                                    case 1:
                                        appearSlot = 1;
                                        AddAppearCard(_appearCardList[i], 2);
                                        break;
                                    default:
                                        appearSlot = 2;
                                        _appear3CardRevers.Push(_appearCardList[i]);
                                        break;
                                }

                                isFinish = i == _appearCardList.Count - 1;
                                // Depth falls by 4 per card: with 24 cards, card 0 gets 92 and
                                // card 23 gets 0.
                                info._depth = (_appearCardList.Count - 1 - i) * 4;
                                _appearCardList[i].UndoCard(UNDO_KIND.BASETOAPPEAR, info, index: appearSlot, isBaseAppearLastCard: isFinish);
                            }

                            for (int i = _appear3CardRevers.Count - 1; i >= 0; i--)
                            {
                                AddAppearCard(_appear3CardRevers.Pop(), 3);
                            }

                            // Drops the pass counter the reset had opened.
                            _isMoveOneMoreCard.RemoveAt(_isMoveOneMoreCard.Count - 1);
                        }

                        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.REFILL);

                        break;
                    default:
                        // A card played from slot 1: the slot cards shift down, it returns to slot
                        // 1, and the current pass loses that play.
                        _canUndoCount++;
                        PushAppearPoses();
                        AddAppearCard(_undoCard, 1);
                        _undoCard.UndoCard(UNDO_KIND.TOP, info);
                        _isMoveOneMoreCard[_isMoveOneMoreCard.Count - 1]--;
                        break;
                }
                break;
            // The card had sat on an empty line's base, so it goes back onto that base.
            case (int)INDEX_KIND.BOT_1:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, basePos: _botBase[0]);
                break;
            case (int)INDEX_KIND.BOT_2:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, basePos: _botBase[1]);
                break;
            case (int)INDEX_KIND.BOT_3:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, basePos: _botBase[2]);
                break;
            case (int)INDEX_KIND.BOT_4:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, basePos: _botBase[3]);
                break;
            case (int)INDEX_KIND.BOT_5:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, basePos: _botBase[4]);
                break;
            case (int)INDEX_KIND.BOT_6:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, basePos: _botBase[5]);
                break;
            case (int)INDEX_KIND.BOT_7:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, basePos: _botBase[6]);
                break;
            case (int)INDEX_KIND.RESULT_1:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.RESULT, info, null, _upBase[0]);
                break;
            case (int)INDEX_KIND.RESULT_2:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.RESULT, info, null, _upBase[1]);
                break;
            case (int)INDEX_KIND.RESULT_3:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.RESULT, info, null, _upBase[2]);
                break;
            case (int)INDEX_KIND.RESULT_4:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.RESULT, info, null, _upBase[3]);
                break;
            case (int)INDEX_KIND.APPEARBASE:
                switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
                {
                    // Draw one: the single turned card goes back face down and the turn count
                    // drops by one.
                    case GAME_KIND.ONE:
                        _canUndoCount++;
                        _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                        _currentAppearIndex--;
                        break;
                    // Draw-three turn undo: the slots are rolled back first, then one, two or
                    // three records are undone, since a multi-card turn left one record per card.
                    case GAME_KIND.THREE:
                        PullAppearThreeCard(info._gameKindThree_PreIndex);

                        switch (info._gameKindThree_PreIndex)
                        {
                            case 0:
                                _canUndoCount++;
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                _currentAppearIndex--;
                                break;
                            case 1:
                                // A two-card turn left two records; the second is popped and
                                // undone here too, and the turn count drops by two.
                                _canUndoCount += 2;
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);

                                info = _moveInfoStack.Pop();
                                for (int i = 0; i < _wholeCardList.Count; i++)
                                {
                                    if (_wholeCardList[i]._index == info._myIndex)
                                    {
                                        _undoCard = _wholeCardList[i];
                                        break;
                                    }
                                }
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                _currentAppearIndex -= 2;
                                break;
                            case 2:
                                // A three-card turn: two more records are popped and undone, and
                                // the count drops by three.
                                _canUndoCount += 3;
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);

                                info = _moveInfoStack.Pop();
                                for (int i = 0; i < _wholeCardList.Count; i++)
                                {
                                    if (_wholeCardList[i]._index == info._myIndex)
                                    {
                                        _undoCard = _wholeCardList[i];
                                        break;
                                    }
                                }
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);

                                info = _moveInfoStack.Pop();
                                for (int i = 0; i < _wholeCardList.Count; i++)
                                {
                                    if (_wholeCardList[i]._index == info._myIndex)
                                    {
                                        _undoCard = _wholeCardList[i];
                                        break;
                                    }
                                }
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                _currentAppearIndex -= 3;
                                break;
                        }
                        break;
                }
                break;
            default:
                // Otherwise _preIndex is the _index of the card this one sat on, and it goes back
                // onto that card.
                for (int i = 0; i < _wholeCardList.Count; i++)
                {
                    if (_wholeCardList[i]._index == info._preIndex)
                    {
                        _canUndoCount++;
                        _undoCard.UndoCard(UNDO_KIND.CARD, info, _wholeCardList[i]);
                        break;
                    }
                }
                break;
        }

        // The item is spent once a record has been popped and handled.
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetUndoItem(-1);
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
        SingletonMonoBehaviour<IngameUIController>.Instance.SetUndo();
    }
    #endregion

    #region 힌트 버튼 사용
    /// <summary>
    /// Clearing this stops PlayHintProc at its next frame check; moves, undo and pile resets clear
    /// it.
    /// </summary>
    public void SetHintPlay(bool value)
    {
        _isHIntPlay = value;
    }

    private void PurchaseHint(bool value)
    {
        SingletonMonoBehaviour<UIShop>.Instance.Open();
    }
    /// <summary>
    /// Finds one useful move and shows it, spending one hint item. Order: rank-1 cards to empty
    /// result piles (line, then slot 1); cards onto their suit's pile (line, then slot 1);
    /// line-to-line moves including rank 13 to an empty line; then slot 1 onto a line.
    /// </summary>
    public void ClickHint(string param)
    {
        switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
        {
            case GAME_STATUS.PLAY:
                break;
            default:
                return;
        }

        if (_canUndoCount > 0)
        {
            return;
        }

        if (_isCardProcessing)
        {
            return;
        }

        if (_isHIntPlay)
        {
            return;
        }

        // With no hint items the shop is offered instead.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._hintItemCount == 0)
        {
            SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(44),
                                                                              SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(55),
                                                                              BUTTON_KIND.OKCANCLE,
                                                                              okAction: PurchaseHint);
            return;
        }

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            if (_lineCardList[i].Count == 0)
            {
                continue;
            }

            _tempHintBase = _lineCardList[i][_lineCardList[i].Count - 1];
            if (_tempHintBase._cardNum == 1)
            {
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        Hint(_tempHintBase, _upBase[j]._transform.position);
                        return;
                    }
                }
            }
        }

        if (null != _appear1Card)
        {
            if (_appear1Card._cardNum == 1)
            {
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        Hint(_appear1Card, _upBase[j]._transform.position);
                        return;
                    }
                }
            }
        }

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            if (_lineCardList[i].Count == 0)
            {
                continue;
            }

            _tempHintBase = _lineCardList[i][_lineCardList[i].Count - 1];
            for (int j = 0; j < _resultCardList.Length; j++)
            {
                if (_resultCardList[j].Count == 0)
                {
                    continue;
                }

                _tempHintCheck = _resultCardList[j][_resultCardList[j].Count - 1];
                if (_tempHintBase._poolName == _tempHintCheck._poolName && _tempHintCheck._cardNum == _tempHintBase._cardNum - 1)
                {
                    Hint(_tempHintBase, _tempHintCheck._transform.position);
                    return;
                }
            }
        }

        if (null != _appear1Card)
        {
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                if (_lineCardList[i].Count == 0)
                {
                    continue;
                }
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        continue;
                    }

                    _tempHintCheck = _resultCardList[j][_resultCardList[j].Count - 1];
                    if (_appear1Card._poolName == _tempHintCheck._poolName && _tempHintCheck._cardNum == _appear1Card._cardNum - 1)
                    {
                        Hint(_appear1Card, _tempHintCheck._transform.position);
                        return;
                    }
                }
            }
        }

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            if (_lineCardList[i].Count == 0)
            {
                continue;
            }
            // Walks up from the exposed card through the face-up run and stops at the first
            // inactive card, so any face-up card together with the cards on it can be suggested.
            for (int j = _lineCardList[i].Count - 1; j >= 0; j--)
            {
                _tempHintBase = _lineCardList[i][j];
                if (!_tempHintBase._isActiveCard)
                {
                    break;
                }

                if (_tempHintBase._cardNum == 13)
                {
                    // A rank-13 card with no parent already sits on its line's base and is not
                    // suggested at all.
                    if (null == _tempHintBase._parentCard)
                    {
                        continue;
                    }

                    for (int k = 0; k < _lineCardList.Length; k++)
                    {
                        if (i == k)
                        {
                            continue;
                        }
                        if (_lineCardList[k].Count == 0)
                        {
                            Hint(_tempHintBase, _botBase[k]._transform.position);
                            return;
                        }
                    }
                }

                for (int k = 0; k < _lineCardList.Length; k++)
                {
                    if (i == k)
                    {
                        continue;
                    }

                    if (_lineCardList[k].Count == 0)
                    {
                        continue;
                    }

                    _tempHintCheck = _lineCardList[k][_lineCardList[k].Count - 1];

                    if (_tempHintCheck._cardNum != _tempHintBase._cardNum + 1)
                    {
                        continue;
                    }

                    switch (_tempHintBase._poolName)
                    {
                        case POOL_NAME.SPADE:
                        case POOL_NAME.CLOVER:
                            switch (_tempHintCheck._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    break;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:

                                    // Skips a move onto a card of the same rank as the face-up
                                    // card it already lies on: a black 6 on a red 7 is not sent to
                                    // another red 7.
                                    if (null != _tempHintBase._parentCard && _tempHintBase._parentCard._isActiveCard && _tempHintBase._parentCard._cardNum == _tempHintCheck._cardNum)
                                    {
                                        break;
                                    }

                                    Hint(_tempHintBase, _tempHintCheck._transform.position);
                                    return;
                            }
                            break;
                        case POOL_NAME.DIAMOND:
                        case POOL_NAME.HEART:
                            switch (_tempHintCheck._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:

                                    if (null != _tempHintBase._parentCard && _tempHintBase._parentCard._isActiveCard && _tempHintBase._parentCard._cardNum == _tempHintCheck._cardNum)
                                    {
                                        continue;
                                    }

                                    Hint(_tempHintBase, _tempHintCheck._transform.position);
                                    return;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    continue;
                            }
                            break;
                    }
                }
            }

        }

        if (null != _appear1Card)
        {
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                if (_appear1Card._cardNum == 13)
                {
                    for (int j = 0; j < _lineCardList.Length; j++)
                    {
                        if (i == j)
                        {
                            continue;
                        }
                        if (_lineCardList[j].Count == 0)
                        {
                            Hint(_appear1Card, _botBase[j]._transform.position);
                            return;
                        }
                    }
                }

                if (_lineCardList[i].Count == 0)
                {
                    continue;
                }
                _tempHintCheck = _lineCardList[i][_lineCardList[i].Count - 1];

                // Otherwise the slot card must be one rank below an exposed card of the opposite
                // colour.
                if (_tempHintCheck._cardNum != _appear1Card._cardNum + 1)
                {
                    continue;
                }

                switch (_appear1Card._poolName)
                {
                    case POOL_NAME.SPADE:
                    case POOL_NAME.CLOVER:
                        switch (_tempHintCheck._poolName)
                        {
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                break;
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:
                                Hint(_appear1Card, _tempHintCheck._transform.position);
                                return;
                        }
                        break;
                    case POOL_NAME.DIAMOND:
                    case POOL_NAME.HEART:
                        switch (_tempHintCheck._poolName)
                        {
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                Hint(_appear1Card, _tempHintCheck._transform.position);
                                return;
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:
                                continue;
                        }
                        break;
                }
            }
        }
        // Reached only when no rule above found a move; no item is spent.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.NOHINT);

    }
    /// <summary>
    /// Starts the hint: marks it playing, plays the sound, loops a ghost card from the card toward
    /// endPos, then spends and saves one hint item.
    /// </summary>
    private void Hint(CCard card, Vector3 endPos)
    {
        SetHintPlay(true);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.HINT);
        _playHintProc = PlayHintProc(card, endPos);
        StartCoroutine(_playHintProc);
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetHintItem(-1);
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
        SingletonMonoBehaviour<IngameUIController>.Instance.SetHint();
    }

    /// <summary>
    /// Repeats a suit-matched ghost card from the card's starting position toward endPos until
    /// _isHIntPlay is cleared. The start is captured once, so later moves of the card do not shift
    /// it. On exit a still-visible ghost is turned off and both handles are cleared.
    /// </summary>
    private IEnumerator PlayHintProc(CCard card, Vector3 endPos)
    {
        Vector3 startPos = card._transform.position;
        POOL_NAME hintPool = POOL_NAME.HEARTHINT;
        while (_isHIntPlay)
        {
            switch (card._poolName)
            {
                case POOL_NAME.SPADE:
                    hintPool = POOL_NAME.SPADEHINT;
                    break;
                case POOL_NAME.DIAMOND:
                    hintPool = POOL_NAME.DIAMONDHINT;
                    break;
                case POOL_NAME.CLOVER:
                    hintPool = POOL_NAME.CLOVERHINT;
                    break;
                case POOL_NAME.HEART:
                    hintPool = POOL_NAME.HEARTHINT;
                    break;
            }

            _hintCard = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(hintPool).InitHintCard(card, startPos, endPos, 500);

            // Waits for the ghost to finish or the hint to end; when the ghost ends first, the
            // outer loop spawns the next one.
            while (_hintCard._gameobject.activeSelf && _isHIntPlay)
            {
                yield return null;
            }
        }

        // Turns off a ghost that is still visible when the hint ends.
        if (_hintCard._gameobject.activeSelf)
        {
            _hintCard.ObjectOff();
        }
        _hintCard = null;
        _playHintProc = null;
    }
    #endregion

    #region 카드 섞기 버튼
    private void PurchaseShuffle(bool value)
    {
        SingletonMonoBehaviour<UIShop>.Instance.Open();
    }
    /// <summary>
    /// Starts a shuffle only when playing, idle, holding shuffle items and with pile cards left;
    /// each refusal plays the no-hint sound, except no items, which offers the shop.
    /// </summary>
    public void ClickShuffle(string param)
    {
        switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
        {
            case GAME_STATUS.PLAY:
                break;
            default:
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.NOHINT);
                return;
        }

        if (_isCardProcessing)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.NOHINT);
            return;
        }
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._shuffleItemCount == 0)
        {
            SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(44),
                                                                              SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(66),
                                                                              BUTTON_KIND.OKCANCLE,
                                                                              okAction: PurchaseShuffle);
            return;
        }

        if (_appearCardList.Count <= 0)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.NOHINT);
            return;
        }

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.HINT);
        StartCoroutine("CardShuffleProc");
    }

    /// <summary>
    /// Reshuffles the pile and all face-down line cards, then arranges that a move exists: a
    /// face-down rank-1 card is brought into the pile, and one card that fits an exposed line or
    /// result card, or a rank-13 card when a line is empty, is put where the next turn reaches it.
    /// Undo history is cleared and one item spent at the end.
    /// </summary>
    private IEnumerator CardShuffleProc()
    {
        _clickShuffleCount++;
        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(false);
        SingletonMonoBehaviour<GameManager>.Instance.SetCanEsc(false);
        SetCardProcessing(true);
        // If part of the pile is turned it is first reset like ResetAppearCard, penalty and new
        // pass included but with no undo record; the shuffle waits until _isCardProcessing is
        // cleared, then sets it again.
        if (_appearCardList.Count > 0 && _currentAppearIndex != 0)
        {
            SetHintPlay(false);
            _currentAppearIndex = 0;
            _appear1Card = null;
            _appear2Card = null;
            _appear3Card.Clear();

            for (int i = 0; i < _appearCardList.Count; i++)
            {
                _appearCardList[i].ResetCardAppear((i + 1) * 4, false, i == _appearCardList.Count - 1);
            }

            if (_isMoveOneMoreCard[_isMoveOneMoreCard.Count - 1] == 0)
            {
                SingletonMonoBehaviour<StageManager>.Instance.SetScore(-40);
            }

            _isMoveOneMoreCard.Add(0);
            while (_isCardProcessing)
            {
                yield return null;
            }
            SetCardProcessing(true);
        }

        int appearCardCount = _appearCardList.Count;
        int botBackCardCount = 0;

        _shuffleBottomCardIndexList.Clear();
        // Snapshot order: pile cards, then the face-down cards of each line from deepest up. Each
        // line's last card is left out and remembered in _bottomLineCardList, null for an empty
        // line.
        for (int i = 0; i < appearCardCount; i++)
        {
            _shuffleBottomCardIndexList.Add(new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[i]));
        }
        _bottomLineCardList.Clear();

        for (int j = 0; j < _lineCardList.Length; j++)
        {
            if (_lineCardList[j].Count == 0)
            {
                _bottomLineCardList.Add(null);
            }
            else
            {
                _bottomLineCardList.Add(_lineCardList[j][_lineCardList[j].Count - 1]);

                for (int k = 0; k < _lineCardList[j].Count - 1; k++)
                {
                    if (_lineCardList[j][k]._status == CARD_STATUS.BACK)
                    {
                        _shuffleBottomCardIndexList.Add(new SHUFFLE_BOTTOM_CARD_INDEX(_lineCardList[j][k]));
                        botBackCardCount++;
                    }
                }
            }
        }

        int index = 0;
        _shuffleRandomList.Clear();
        _shuffleList.Clear();

        for (int i = 0; i < appearCardCount + botBackCardCount; i++)
        {
            _shuffleRandomList.Add(i);
        }

        // n = pile cards + face-down cards; e.g. 10 + 5 gives a permutation of 0..14.
        for (int i = 0; i < appearCardCount + botBackCardCount; i++)
        {
            index = UnityEngine.Random.Range(0, _shuffleRandomList.Count);
            _shuffleList.Add(_shuffleRandomList[index]);
            _shuffleRandomList.RemoveAt(index);
        }

        index = 0;

        // Cards are walked in the same order as the snapshot, so card k receives the snapshot at
        // position _shuffleList[k].
        for (int i = 0; i < appearCardCount; i++)
        {
            _appearCardList[i].SetShuffleInfo(_shuffleBottomCardIndexList[_shuffleList[index++]]);
        }
        for (int j = 0; j < _lineCardList.Length; j++)
        {
            if (_lineCardList[j].Count == 0)
            {
                continue;
            }

            for (int k = 0; k < _lineCardList[j].Count - 1; k++)
            {
                if (_lineCardList[j][k]._status == CARD_STATUS.BACK)
                {
                    _lineCardList[j][k].SetShuffleInfo(_shuffleBottomCardIndexList[_shuffleList[index++]]);
                }
            }
        }

        SHUFFLE_BOTTOM_CARD_INDEX[] _shuffleDescInfo = new SHUFFLE_BOTTOM_CARD_INDEX[2];
        bool isAUp = false;
        // The first face-down rank-1 card found in a line trades places with pile card 0.
        if (appearCardCount > 0)
        {
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                if (_lineCardList[i].Count == 0)
                {
                    continue;
                }
                
                for (int j = 0; j < _lineCardList[i].Count - 1; j++)
                {
                    if (_lineCardList[i][j]._status == CARD_STATUS.BACK && _lineCardList[i][j]._cardNum == 1)
                    {
                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_lineCardList[i][j]);
                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);
                        _lineCardList[i][j].SetShuffleInfo(_shuffleDescInfo[1]);
                        _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                        isAUp = true;
                        break;
                    }
                }

                if (isAUp)
                {
                    break;
                }
            }
        }

        // Result pile tops, null for empty piles, are the sources for the later searches.
        _upLineCardList.Clear();

        for (int i = 0; i < _resultCardList.Length; i++)
        {
            if (_resultCardList[i].Count == 0)
            {
                _upLineCardList.Add(null);
            }
            else
            {
                _upLineCardList.Add(_resultCardList[i][_resultCardList[i].Count - 1]);
            }
        }
        _shuffleBottomCardIndexList.Clear();

        bool isShuffleComplete = false;
        // Looks for a pile card of opposite colour one rank below an exposed line card and swaps
        // it to where the next turn reaches: in draw one the last entry; in draw three entry 0 for
        // three or fewer cards, else Count - 3 (24 cards: the first turn takes 23, 22, 21 and
        // leaves 21 playable). When it is already there the search still ends.
        for (int i = 0; i < _bottomLineCardList.Count; i++)
        {
            _shuffleSrc = _bottomLineCardList[i];
            if (null == _shuffleSrc)
            {
                continue;
            }
            switch (_shuffleSrc._poolName)
            {
                case POOL_NAME.SPADE:
                case POOL_NAME.CLOVER:
                    for (int j = 0; j < appearCardCount; j++)
                    {
                        _shuffleDesc = _appearCardList[j];
                        switch (_shuffleDesc._poolName)
                        {
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                continue;
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:
                                if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                                {
                                    switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
                                    {
                                        case GAME_KIND.ONE:
                                            if (appearCardCount > 1 && j != appearCardCount - 1)
                                            {
                                                _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 1]);

                                                _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                _appearCardList[appearCardCount - 1].SetShuffleInfo(_shuffleDescInfo[0]);
                                            }
                                            break;
                                        case GAME_KIND.THREE:
                                            if (appearCardCount <= 3)
                                            {
                                                if (j != 0)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }
                                            }
                                            else 
                                            {
                                                if (j != appearCardCount - 3)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }
                                            }
                                            break;
                                    }

                                    isShuffleComplete = true;
                                }
                                break;
                        }

                        if (isShuffleComplete)
                        {
                            break;
                        }
                    }
                    break;
                case POOL_NAME.DIAMOND:
                case POOL_NAME.HEART:
                    for (int j = 0; j < appearCardCount; j++)
                    {
                        _shuffleDesc = _appearCardList[j];
                        switch (_shuffleDesc._poolName)
                        {
                            case POOL_NAME.DIAMOND:
                            case POOL_NAME.HEART:
                                continue;
                            case POOL_NAME.SPADE:
                            case POOL_NAME.CLOVER:
                                if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                                {
                                    switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
                                    {
                                        case GAME_KIND.ONE:
                                            if (appearCardCount > 1 && j != appearCardCount - 1)
                                            {
                                                _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 1]);

                                                _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                _appearCardList[appearCardCount - 1].SetShuffleInfo(_shuffleDescInfo[0]);
                                            }
                                            break;
                                        case GAME_KIND.THREE:
                                            if (appearCardCount <= 3)
                                            {
                                                if (j != 0)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }
                                            }
                                            else 
                                            {
                                                _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                                _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                            }
                                            break;
                                    }

                                    isShuffleComplete = true;
                                }
                                break;
                        }

                        if (isShuffleComplete)
                        {
                            break;
                        }
                    }
                    break;

            }

            if (isShuffleComplete)
            {
                break;
            }
        }

        // Otherwise takes such a card from the face-down line cards, moving it to entry 0 for
        // three or fewer pile cards and to Count - 3 otherwise, whatever the game kind.
        if (!isShuffleComplete && appearCardCount > 0)
        {
            for (int i = 0; i < _bottomLineCardList.Count; i++)
            {
                _shuffleSrc = _bottomLineCardList[i];
                if (null == _shuffleSrc)
                {
                    continue;
                }

                for (int j = 0; j < _lineCardList.Length; j++)
                {
                    if (_lineCardList[j].Count == 0)
                    {
                        continue;
                    }

                    for (int k = 0; k < _lineCardList[j].Count - 1; k++)
                    {
                        _shuffleDesc = _lineCardList[j][k];

                        if (_shuffleDesc._status == CARD_STATUS.BACK)
                        {
                            switch (_shuffleSrc._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    switch (_shuffleDesc._poolName)
                                    {
                                        case POOL_NAME.SPADE:
                                        case POOL_NAME.CLOVER:
                                            continue;
                                        case POOL_NAME.DIAMOND:
                                        case POOL_NAME.HEART:
                                            if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                                            {
                                                if (appearCardCount <= 3)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);

                                                }
                                                else 
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }

                                                isShuffleComplete = true;
                                            }
                                            break;
                                    }
                                    break;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    switch (_shuffleDesc._poolName)
                                    {
                                        case POOL_NAME.SPADE:
                                        case POOL_NAME.CLOVER:
                                            if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                                            {
                                                if (appearCardCount <= 3)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }
                                                else 
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }

                                                isShuffleComplete = true;
                                            }
                                            break;
                                        case POOL_NAME.DIAMOND:
                                        case POOL_NAME.HEART:
                                            continue;
                                    }
                                    break;
                            }
                        }

                        if (isShuffleComplete)
                        {
                            break;
                        }
                    }

                    if (isShuffleComplete)
                    {
                        break;
                    }
                }

                if (isShuffleComplete)
                {
                    break;
                }
            }
        }

        // Next the same pile search runs against the top card of each result pile, with the same
        // colour and rank rule.
        if (!isShuffleComplete)
        {
            for (int i = 0; i < _upLineCardList.Count; i++)
            {
                _shuffleSrc = _upLineCardList[i];
                if (null == _shuffleSrc)
                {
                    continue;
                }

                switch (_shuffleSrc._poolName)
                {
                    case POOL_NAME.SPADE:
                    case POOL_NAME.CLOVER:
                        for (int j = 0; j < appearCardCount; j++)
                        {
                            _shuffleDesc = _appearCardList[j];
                            switch (_shuffleDesc._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    continue;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                                    {
                                        switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
                                        {
                                            case GAME_KIND.ONE:
                                                if (appearCardCount > 1 && j != appearCardCount - 1)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 1]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[appearCardCount - 1].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }
                                                break;
                                            case GAME_KIND.THREE:
                                                if (appearCardCount <= 3)
                                                {
                                                    if (j != 0)
                                                    {
                                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                        _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                                    }
                                                }
                                                else
                                                {
                                                    if (j != appearCardCount - 3)
                                                    {
                                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                        _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                                    }
                                                }
                                                break;
                                        }

                                        isShuffleComplete = true;
                                    }
                                    break;
                            }

                            if (isShuffleComplete)
                            {
                                break;
                            }
                        }
                        break;
                    case POOL_NAME.DIAMOND:
                    case POOL_NAME.HEART:
                        for (int j = 0; j < appearCardCount; j++)
                        {
                            _shuffleDesc = _appearCardList[j];

                            switch (_shuffleDesc._poolName)
                            {
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    continue;
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                                    {
                                        switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
                                        {
                                            case GAME_KIND.ONE:
                                                if (appearCardCount > 1 && j != appearCardCount - 1)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 1]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[appearCardCount - 1].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }
                                                break;
                                            case GAME_KIND.THREE:
                                                if (appearCardCount <= 3)
                                                {
                                                    if (j != 0)
                                                    {
                                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                        _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                                    }
                                                }
                                                else
                                                {
                                                    if (j != appearCardCount - 3)
                                                    {
                                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                        _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                                    }
                                                }
                                                break;
                                        }

                                        isShuffleComplete = true;
                                    }
                                    break;
                            }

                            if (isShuffleComplete)
                            {
                                break;
                            }

                        }
                        break;

                }

                if (isShuffleComplete)
                {
                    break;
                }
            }
        }

        // Then the face-down line search runs against the result pile tops.
        if (!isShuffleComplete && appearCardCount > 0)
        {
            for (int i = 0; i < _upLineCardList.Count; i++)
            {
                _shuffleSrc = _upLineCardList[i];
                if (null == _shuffleSrc)
                {
                    continue;
                }

                for (int j = 0; j < _lineCardList.Length; j++)
                {
                    if (_lineCardList[j].Count == 0)
                    {
                        continue;
                    }

                    for (int k = 0; k < _lineCardList[j].Count - 1; k++)
                    {
                        _shuffleDesc = _lineCardList[j][k];

                        if (_shuffleDesc._status == CARD_STATUS.BACK)
                        {
                            switch (_shuffleSrc._poolName)
                            {
                                case POOL_NAME.SPADE:
                                case POOL_NAME.CLOVER:
                                    switch (_shuffleDesc._poolName)
                                    {
                                        case POOL_NAME.SPADE:
                                        case POOL_NAME.CLOVER:
                                            continue;
                                        case POOL_NAME.DIAMOND:
                                        case POOL_NAME.HEART:
                                            if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                                            {
                                                if (appearCardCount <= 3)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);

                                                }
                                                else 
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }

                                                isShuffleComplete = true;
                                            }
                                            break;
                                    }
                                    break;
                                case POOL_NAME.DIAMOND:
                                case POOL_NAME.HEART:
                                    switch (_shuffleDesc._poolName)
                                    {
                                        case POOL_NAME.SPADE:
                                        case POOL_NAME.CLOVER:
                                            if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                                            {
                                                if (appearCardCount <= 3)
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }
                                                else
                                                {
                                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                                    _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                                }

                                                isShuffleComplete = true;
                                            }
                                            break;
                                        case POOL_NAME.DIAMOND:
                                        case POOL_NAME.HEART:
                                            continue;
                                    }
                                    break;
                            }
                        }

                        if (isShuffleComplete)
                        {
                            break;
                        }
                    }

                    if (isShuffleComplete)
                    {
                        break;
                    }
                }

                if (isShuffleComplete)
                {
                    break;
                }
            }
        }
        // With an empty line, a rank-13 pile card is moved to the reachable position instead, by
        // the same per-kind rule.
        bool isEmptySpaceCheck = false;
        if (!isShuffleComplete)
        {
            for (int i = 0; i < _bottomLineCardList.Count; i++)
            {
                _shuffleSrc = _bottomLineCardList[i];
                if (null == _shuffleSrc)
                {
                    isEmptySpaceCheck = true;
                    break;
                }
            }

            if (isEmptySpaceCheck)
            {
                for (int i = 0; i < appearCardCount; i++)
                {
                    _shuffleDesc = _appearCardList[i];

                    if (_shuffleDesc._cardNum == 13)
                    {
                        switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
                        {
                            case GAME_KIND.ONE:
                                if (appearCardCount > 1 && i != appearCardCount - 1)
                                {
                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 1]);

                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                    _appearCardList[appearCardCount - 1].SetShuffleInfo(_shuffleDescInfo[0]);
                                }
                                break;
                            case GAME_KIND.THREE:
                                if (appearCardCount <= 3)
                                {
                                    if (i != 0)
                                    {
                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                        _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                    }
                                }
                                else 
                                {
                                    if (i != appearCardCount - 3)
                                    {
                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                        _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                    }
                                }
                                break;
                        }

                        isShuffleComplete = true;
                        break;
                    }
                }
            }
        }

        // Last, with an empty line, a face-down rank-13 line card is swapped into the reachable
        // pile position.
        if (!isShuffleComplete && appearCardCount > 0 && isEmptySpaceCheck)
        {
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                for (int j = 0; j < _lineCardList[i].Count; j++)
                {
                    _shuffleDesc = _lineCardList[i][j];

                    if (_shuffleDesc._status == CARD_STATUS.BACK && _shuffleDesc._cardNum == 13)
                    {
                        switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind)
                        {
                            case GAME_KIND.ONE:
                                if (appearCardCount > 1)
                                {
                                    if (_shuffleDesc != _appearCardList[appearCardCount - 1])
                                    {
                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 1]);
                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                        _appearCardList[appearCardCount - 1].SetShuffleInfo(_shuffleDescInfo[0]);
                                    }
                                }
                                else
                                {
                                    _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                    _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);

                                    _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                    _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                }
                                break;
                            case GAME_KIND.THREE:
                                if (appearCardCount <= 3)
                                {
                                    if (_shuffleDesc != _appearCardList[0])
                                    {
                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);
                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                        _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);
                                    }
                                }
                                else 
                                {
                                    if (_shuffleDesc != _appearCardList[appearCardCount - 3])
                                    {
                                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_shuffleDesc);
                                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[appearCardCount - 3]);

                                        _shuffleDesc.SetShuffleInfo(_shuffleDescInfo[1]);
                                        _appearCardList[appearCardCount - 3].SetShuffleInfo(_shuffleDescInfo[0]);
                                    }
                                }
                                break;
                        }

                        isShuffleComplete = true;
                    }

                    if (isShuffleComplete)
                    {
                        break;
                    }
                }

                if (isShuffleComplete)
                {
                    break;
                }
            }
        }

        // Each face-down line card animates in turn, 0.1 seconds apart, timed by adding frame
        // deltas.
        float t = 0.0f;   
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            for (int j = 0; j < _lineCardList[i].Count; j++)
            {
                if (_lineCardList[i][j]._status == CARD_STATUS.BACK)
                {
                    _lineCardList[i][j].ShuffleMove();
                    t = 0.0f;
                    while (t < 0.1f)
                    {
                        t += Time.deltaTime;
                        yield return null;
                    }
                }
            }
        }
        // Undo records from before the shuffle are dropped, then input is restored, the processing
        // flag cleared and one shuffle item spent and saved.
        _moveInfoStack.Clear();
        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(true);
        SingletonMonoBehaviour<GameManager>.Instance.SetCanEsc(true);

        SetCardProcessing(false);
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetShuffleItem(-1);
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
        SingletonMonoBehaviour<IngameUIController>.Instance.SetShuffle();
    }
    #endregion

    /// <summary>
    /// Sets _canAppearCard; new games, retries and loads set it back to true.
    /// </summary>
    public void SetCanAppearCard(bool value)
    {
        _canAppearCard = value;
    }
}
