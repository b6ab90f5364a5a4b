/*
 * Places the in-game HUD widgets and panels in one of two fixed layouts, chosen by whether
 * GameManager's play data has _isNoBanner set, and turns the ad banner on or off to match. Init
 * rewrites the NGUI anchor offsets and local positions and toggles the backing object behind the
 * ad. It then tells AdmobManager to show or hide the banner, and finally asks IngameUIController
 * to reposition the village. Init reads _playData directly, so that data must be loaded first. The
 * layout only changes when Init is called again.
 */
using UnityEngine;

public class PosManager : SingletonMonoBehaviour<PosManager> 
{
	public UIWidget _config;
	public UIWidget _score;
	public UIWidget _time;
	public UIWidget _pause;
	public UIWidget _help;
	public UIWidget _leftArrow;
	public UIWidget _rightArrow;
	public UIWidget _winningObj;

	public Transform _villagePanel;
	public Transform _scrollObj;
	public Transform _resultpanel;
	public Transform _reviewPanel;
	public Transform _resultCard;
	public Transform _pausePanel;
	public Transform _fireWork;
	public GameObject _adBack;

	protected override void Awake ()
	{
		base.Awake();
	}

	public void Init()
	{
		// Banner layout: the top-bar widgets sit 100 units lower than in the no-banner layout
		// (config -159/-111 against -59/-11), and each keeps its height. The arrows sit 50 lower
		// and the winning object 100 lower.
		if(!SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner) {
			_config.bottomAnchor.absolute = -159;
			_config.topAnchor.absolute = -111;
			// Each widget's new offsets are applied with ResetAnchors right after both of its
			// anchors are set.
			_config.ResetAnchors();

			_score.bottomAnchor.absolute = -152;
			_score.topAnchor.absolute = -118;
			_score.ResetAnchors();

			_time.bottomAnchor.absolute = -196;
			_time.topAnchor.absolute = -156;
			_time.ResetAnchors();

			_pause.bottomAnchor.absolute = -159;
			_pause.topAnchor.absolute = -111;
			_pause.ResetAnchors();

			_help.bottomAnchor.absolute = -159;
			_help.topAnchor.absolute = -111;
			_help.ResetAnchors();

			_leftArrow.bottomAnchor.absolute = -316;
			_leftArrow.topAnchor.absolute = -264;
			_leftArrow.ResetAnchors();

			_rightArrow.bottomAnchor.absolute = -316;
			_rightArrow.topAnchor.absolute = -264;
			_rightArrow.ResetAnchors();

			_winningObj.bottomAnchor.absolute = 483;
			_winningObj.topAnchor.absolute = 583;
			_winningObj.ResetAnchors();

			// Panels shift down by 100 here and the pause panel by 50. The scroll object sits 50
			// higher (432 against 382) and the result card 54 lower (326 against 380).
			_villagePanel.localPosition = new Vector3(0f, -100f, 0f);
			_scrollObj.localPosition = new Vector3(0f, 432f, 0f);
			_resultpanel.localPosition = new Vector3(0f, -100f, 0f);
			_reviewPanel.localPosition = new Vector3(0f, -100f, 0f);
			_resultCard.localPosition = new Vector3(0f, 326f, 0f);
			_pausePanel.localPosition = new Vector3(0f, -50f, 0f);
			_fireWork.localPosition = new Vector3(34f, -40f, 121.6f);
			// The ad backing object is shown only in this layout.
			_adBack.SetActive(true);

			SingletonMonoBehaviour<AdmobManager>.Instance.SetBanner(true);
		}
		else {
			_config.bottomAnchor.absolute = -59;
			_config.topAnchor.absolute = -11;
			_config.ResetAnchors();

			_score.bottomAnchor.absolute = -52;
			_score.topAnchor.absolute = -18;
			_score.ResetAnchors();

			_time.bottomAnchor.absolute = -96;
			_time.topAnchor.absolute = -56;
			_time.ResetAnchors();

			_pause.bottomAnchor.absolute = -59;
			_pause.topAnchor.absolute = -11;
			_pause.ResetAnchors();

			_help.bottomAnchor.absolute = -59;
			_help.topAnchor.absolute = -11;
			_help.ResetAnchors();

			_leftArrow.bottomAnchor.absolute = -266;
			_leftArrow.topAnchor.absolute = -214;
			_leftArrow.ResetAnchors();

			_rightArrow.bottomAnchor.absolute = -266;
			_rightArrow.topAnchor.absolute = -214;
			_rightArrow.ResetAnchors();

			_winningObj.bottomAnchor.absolute = 583;
			_winningObj.topAnchor.absolute = 683;
			_winningObj.ResetAnchors();

			_villagePanel.localPosition = new Vector3(0f, 0f, 0f);
			_scrollObj.localPosition = new Vector3(0f, 382f, 0f);
			_resultpanel.localPosition = new Vector3(0f, 0f, 0f);
			_reviewPanel.localPosition = new Vector3(0f, 0f, 0f);
			_resultCard.localPosition = new Vector3(0f, 380f, 0f);
			_pausePanel.localPosition = new Vector3(0f, 0f, 0f);
			_fireWork.localPosition = new Vector3(34f, 13.1f, 121.6f);
			_adBack.SetActive(false);

			SingletonMonoBehaviour<AdmobManager>.Instance.SetBanner(false);
		}

		// Runs after both branches, once _villagePanel already has its new position.
		SingletonMonoBehaviour<IngameUIController>.Instance.SetVillagePos();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();
	}
}
