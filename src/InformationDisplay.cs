/*
 * Drives the in-level HUD: the score bar and its three stars, the moves or time counter, the
 * orders panel and the power-up buttons. Start reads the level data from LevelManager, lays out
 * the stars and builds either the timer or the orders list. Each FixedUpdate then reads the live
 * LevelState, eases the shown score toward the real one, lights stars, refreshes texts and shows
 * or hides the buttons. Power-ups raise the limits through movesPowerUp and remainingSeconds,
 * which the counters and the end-of-level checks both read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InformationDisplay : MonoBehaviour {
	public Text textLeftPanelTitle;
	public Text textLeftPanel;

	public Image scoreSlider;
	public Image[] stars;
	public Image[] sticks;
	public Sprite starOn;

	public Text textScore;

	public RectTransform panelButtons;
	public RectTransform panelMulticolor;

	public GameObject textBonus;
	public GameObject ordersPrefab;
	public GameObject ordersPanel;
	public GameObject scorePanel;

	private LevelData levelData;

	/// <summary>
	/// Score currently shown, which trails LevelState.Score while UpdateInternalScore animates it.
	/// </summary>
	private int internalScore;
	private bool updating;
	/// <summary>
	/// One latch per star, so each star sprite is swapped once and never turned back off.
	/// </summary>
	private bool[] startsOn;
	private float remainingSeconds;
	/// <summary>
	/// Extra moves granted by power-ups; it is added to levelData.moves wherever remaining moves
	/// are computed.
	/// </summary>
	private int movesPowerUp;
	/// <summary>
	/// While true, Timer does not count down, so the seconds being added are not eaten at the same
	/// time.
	/// </summary>
	private bool addingTime;

	private GameObject temporalTextBonus;
	private List<PanelOrdersItem> panelOrdersItems;

	private bool showButtons;

	// Singleton
	private static InformationDisplay instance;
	public static InformationDisplay Instance {
		get {
			return instance;
		}
	}

	private void Awake() {
		// Set in Awake so other components can reach Instance from their own Start.
		instance = this;
	}

	private void Start() {
		// Must come first: star layout, the time limit and the panel setup all read levelData.
		levelData = LevelManager.Instance.LevelData;
		LocateHorizontalStars();
		LocateLimit();
		internalScore = 0; 
		updating = false;
		scoreSlider.fillAmount = 0;
		movesPowerUp = 0;
		addingTime = false;
		showButtons = false;
		// Allocated before the first FixedUpdate, which CheckStars relies on.
		startsOn = new bool[3];

		if (levelData.levelType == LevelType.TIMED) {
			textLeftPanelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation ("time");
			StartCoroutine(Timer());
		} else {
			textLeftPanelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation ("moves");
			if (levelData.levelType == LevelType.ORDERS) {
				UpdateOrderData();
			}
		}
	}

	public void AddMoves() {
		StartCoroutine(AddMovesEffect());
		AudioManager.Instance.Success2();
	}

	/// <summary>
	/// Grants 5 moves, one every 0.2 s, so the counter visibly ticks up over about one second.
	/// </summary>
	IEnumerator AddMovesEffect() {
		for(int i = 0; i < 5; i++) {
			yield return new WaitForSeconds(0.2f);
			movesPowerUp += 1;
		}
	}

	public void AddTime() {
		addingTime = true;
		StartCoroutine(AddTimesEffect());
		AudioManager.Instance.Success2 ();
	}

	public void ActivateMulticolorButtons() {
		AudioManager.Instance.Success2();
		panelMulticolor.GetComponent<MulticolorButtons> ().Activate ();
	}

	/// <summary>
	/// Adds 5 seconds in 0.2 s steps. It clears addingTime at the end, which lets Timer resume.
	/// </summary>
	IEnumerator AddTimesEffect() {
		for(int i = 0; i < 5; i++) {
			yield return new WaitForSeconds(0.2f);
			remainingSeconds += 1;
		}
		addingTime = false;
	}

	/// <summary>
	/// Counts down by frame time only while the level is active. Once remainingSeconds reaches 0 or
	/// below, it ends the level.
	/// </summary>
	IEnumerator Timer() {
		while(remainingSeconds > 0) {
			if (LevelManager.Instance.LevelState.State == LevelStateType.STATE1_ACTIVE && !addingTime) {
				remainingSeconds -= Time.deltaTime;
			}
			yield return 0;
		}
		LevelManager.Instance.EndLevel ();
	}

	private void FixedUpdate() {
		UpdateStats();
		CheckStars();
		UpdateVisualStats ();
		UpdateButtons ();
	}

	/// <summary>
	/// Starts a score animation only when none is running. A change that arrives mid-animation is
	/// picked up after it finishes. For move-based levels, remaining = 20 moves + 5 bonus − 25 used
	/// = 0, which ends the level, but only while the state is still active, so EndLevel is not
	/// repeated.
	/// </summary>
	public void UpdateStats() {
		if (LevelManager.Instance.LevelState.Score != internalScore && !updating) {
			StartCoroutine(UpdateInternalScore(2));
		}
		if (levelData.levelType != LevelType.TIMED) {
			int remain = levelData.moves + movesPowerUp - LevelManager.Instance.LevelState.Moves;
			if (remain <= 0 && LevelManager.Instance.LevelState.State == LevelStateType.STATE1_ACTIVE) {
				LevelManager.Instance.EndLevel();
			}
		}
	}

	private void UpdateVisualStats() {
		if (levelData.levelType == LevelType.TIMED) {
			string colorOn = string.Empty;
			string colorOff = string.Empty;
			// Rich-text colour tags turn the counter red at 11 seconds or less. The else branch
			// does the same at 5 moves or less.
			if (remainingSeconds <= 11) {
				colorOn = "<color=RED>";
				colorOff = "</color>";
			}
			textScore.text = internalScore.ToString ();
			textLeftPanel.text = colorOn + Util.SecondsToString(remainingSeconds) + colorOff;
		} else {
			int remain = levelData.moves + movesPowerUp - LevelManager.Instance.LevelState.Moves;
			string colorOn = string.Empty;
			string colorOff = string.Empty;
			if (remain <= 5) {
				colorOn = "<color=RED>";
				colorOff = "</color>";
			}
			textScore.text = internalScore.ToString ();
			textLeftPanel.text = colorOn + remain.ToString() + colorOff;	
		}
	}

	/// <summary>
	/// Linearly eases internalScore from the old to the new score over `time` seconds. From 0 to
	/// 1000 over 2 s, it shows 500 after 1 s. The bar fill is the score over pointsToStar3, clamped
	/// to 0..1. The final assignments make the exact target land even though the loop stops short
	/// of t = 1.
	/// </summary>
	IEnumerator UpdateInternalScore(float time) {
		updating = true;
		int oldValue = internalScore;
		int newValue = LevelManager.Instance.LevelState.Score;
		yield return 0;
		float elapsedTime = 0f;
		int newInternalValue = 0;
		while (elapsedTime < time) {
			newInternalValue = (int) Mathf.Lerp(oldValue, newValue, (elapsedTime / time));
			internalScore = newInternalValue;
			scoreSlider.fillAmount = Mathf.InverseLerp(0, levelData.pointsToStar3, newInternalValue);
			elapsedTime += Time.deltaTime;
			yield return 0;
		}
		internalScore = newValue;
		scoreSlider.fillAmount = Mathf.InverseLerp(0, levelData.pointsToStar3, newValue);
		updating = false;
	}

	private void LocateLimit() {
		if (levelData.levelType == LevelType.TIMED) {
			remainingSeconds = levelData.time;
		}
	}

	private void LocateVerticalStars() {
		float height = scoreSlider.GetComponent<RectTransform>().rect.height;
		// IMAGE STAR 1
		RectTransform rectTransformStar1 = stars [0].GetComponent<RectTransform> ();
		rectTransformStar1.anchoredPosition = new Vector2(0, Mathf.Lerp(0, height, Mathf.InverseLerp(0, levelData.pointsToStar3, levelData.pointsToStar1)));
		// IMAGE STAR 2
		RectTransform rectTransformStar2 = stars [1].GetComponent<RectTransform> ();
		rectTransformStar2.anchoredPosition = new Vector2(0, Mathf.Lerp(0, height, Mathf.InverseLerp(0, levelData.pointsToStar3, levelData.pointsToStar2)));
		// IMAGE STAR 3
		RectTransform rectTransformStar3 = stars [2].GetComponent<RectTransform> ();
		rectTransformStar3.anchoredPosition = new Vector2 (0, height);
	}

	/// <summary>
	/// Places each star and its stick along the bar in proportion to its threshold. With width 600,
	/// star1 at 1000 points and star3 at 3000, star1 sits at x = 200. Sticks sit 30 units below,
	/// and star 3 always sits at the bar's end.
	/// </summary>
	private void LocateHorizontalStars() {
		float width = scoreSlider.GetComponent<RectTransform>().rect.width;
		// IMAGE STAR 1
		RectTransform rectTransformStar1 = stars [0].GetComponent<RectTransform> ();
		rectTransformStar1.anchoredPosition = new Vector2(Mathf.Lerp(0, width, Mathf.InverseLerp(0, levelData.pointsToStar3, levelData.pointsToStar1)), 0);
		// IMAGE STICK 1
		RectTransform rectTransformStick1 = sticks [0].GetComponent<RectTransform> ();
		rectTransformStick1.anchoredPosition = new Vector2(Mathf.Lerp(0, width, Mathf.InverseLerp(0, levelData.pointsToStar3, levelData.pointsToStar1)), - 30);
		// IMAGE STAR 2
		RectTransform rectTransformStar2 = stars [1].GetComponent<RectTransform> ();
		rectTransformStar2.anchoredPosition = new Vector2(Mathf.Lerp(0, width, Mathf.InverseLerp(0, levelData.pointsToStar3, levelData.pointsToStar2)), 0);
		// IMAGE STICK 2
		RectTransform rectTransformStick2 = sticks [1].GetComponent<RectTransform> ();
		rectTransformStick2.anchoredPosition = new Vector2(Mathf.Lerp(0, width, Mathf.InverseLerp(0, levelData.pointsToStar3, levelData.pointsToStar2)), - 30);
		// IMAGE STAR 3
		RectTransform rectTransformStar3 = stars [2].GetComponent<RectTransform> ();
		rectTransformStar3.anchoredPosition = new Vector2 (width, 0);
	}

	private void CheckStars() {
		// Converts the animated fill back to points, so stars light as the bar passes them rather
		// than when the real score jumps. With pointsToStar3 = 3000 and fill 0.5, value is 1500.
		float value = Mathf.Lerp(0, levelData.pointsToStar3, scoreSlider.fillAmount);
		if (!startsOn [0] && value >= levelData.pointsToStar1) {
			startsOn [0] = true;
			stars [0].GetComponent<Image> ().sprite = starOn;
		}
		if (!startsOn [1] && value >= levelData.pointsToStar2) {
			startsOn [1] = true;
			stars [1].GetComponent<Image> ().sprite = starOn;
		}
		if (!startsOn [2] && value >= levelData.pointsToStar3) {
			startsOn [2] = true;
			stars [2].GetComponent<Image> ().sprite = starOn;
		}
	}

	/// <summary>
	/// Appends the line count to the prefab's text and removes the label after 2 seconds.
	/// </summary>
	public void Bonus(int totalLines) {
		// Each call creates its own label, so overlapping bonuses stack. Parent, scale and an
		// 800-unit width are set after instantiation.
		temporalTextBonus = Instantiate(textBonus);
		temporalTextBonus.transform.SetParent(transform);
		temporalTextBonus.transform.localScale = new Vector3(1f, 1f, 1f);
		temporalTextBonus.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 800);
		temporalTextBonus.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		temporalTextBonus.GetComponent<Text> ().text += totalLines.ToString ();

		Destroy(temporalTextBonus, 2f);
	}

	private void UpdateOrderData() {
		scorePanel.SetActive (false);
		ordersPanel.SetActive (true);
		// More than 4 orders gets a taller panel (245). At most 6 items are built, each told its
		// order index.
		if (levelData.orders.Length > 4) {
			ordersPanel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 245);
		}
		panelOrdersItems = new List<PanelOrdersItem> ();
		for (int i = 0; i < Mathf.Min(6, levelData.orders.Length); i++) {
			GameObject temporalObject = Instantiate (ordersPrefab);
			temporalObject.transform.SetParent (ordersPanel.transform);
			temporalObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			temporalObject.GetComponent<PanelOrdersItem> ().UpdateData (i);
			panelOrdersItems.Add(temporalObject.GetComponent<PanelOrdersItem>());
		}
	}

	/// <summary>
	/// Returns true only if every item's Check passes, including when the list is empty. The list
	/// is built only by UpdateOrderData, which runs for ORDERS levels.
	/// </summary>
	public bool AllOrdersCheck() {
		foreach (PanelOrdersItem panelOrdersItem in panelOrdersItems) {
			if (!panelOrdersItem.Check()) {
				return false;
			}
		}
		return true;
	}

	public int GetRemainingMovements() {
		return levelData.moves + movesPowerUp - LevelManager.Instance.LevelState.Moves;
	}

	public void MoveButtons() {
		panelButtons.anchoredPosition = new Vector2(0, 110);
		panelMulticolor.anchoredPosition = new Vector2(0, 110);
	}

	/// <summary>
	/// showButtons records the last applied state, so the CanvasGroup is changed only when the
	/// level enters or leaves the active state, not on every tick.
	/// </summary>
	private void UpdateButtons() {
		if (LevelManager.Instance.LevelState.State == LevelStateType.STATE1_ACTIVE && !showButtons) {
			panelButtons.GetComponent<CanvasGroup> ().interactable = true;
			panelButtons.GetComponent<CanvasGroup> ().alpha = 1;
			showButtons = true;
		} else if (LevelManager.Instance.LevelState.State != LevelStateType.STATE1_ACTIVE && showButtons) {
			panelButtons.GetComponent<CanvasGroup> ().interactable = false;
			panelButtons.GetComponent<CanvasGroup> ().alpha = 0;
			showButtons = false;
		}
	}
}
