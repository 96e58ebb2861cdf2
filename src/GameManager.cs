/*
 * Runs one basketball round: it spawns the ball and alternating hoops, runs a shot timer, scores
 * the baskets Hoop reports with combo bonuses, grows a cheering crowd, and ends the round after a
 * slow-motion countdown. Update advances the timer once the first basket moves the state out of
 * FirstHoop. When the timer runs out, SlowMotionStart slows time and starts GameOverCountDown. A
 * basket during that window reaches AddScore, which scores it as a buzzer beater and calls
 * SlowMotionEnd to cancel the countdown. StartGame resets all round state and is called from
 * Awake, so it serves both as the first setup and as a restart.
 */
using ArabicSupport;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Side of the current hoop; AddHoop sets it to Right for the round's first hoop and flips it
	/// for every later one.
	/// </summary>
	private EDir currDir;
	private EGameState gameState;

	public Vector2 RefrenceAspect = new Vector2(9f, 16f);

	public Transform BallStart;
	public Transform DummyObjectParrenTransform;

	public GameObject BallPrefab;
	public GameObject HoopPrefabLeft;
	public GameObject HoopPrefabRight;

	public Hoop CurrHoop;
	public BasketBall CurrBasketBall;

	public Image TimeBar;
	public GameObject TutorialScreen;
	public GameObject StrengthBarGO;
	public Image StrengthBar;

	public FarsiText Score;

	public GameObject PauseButton;

	private bool inputActive = true;
	public Animator ScoreAnimator;

	public FarsiText GoldAmount;
	public GameObject PauseMenu;

	public SpriteRenderer BackGroundSpriteRenderer;

	public List<CheeringPeople> CheeringPeoples;

	/// <summary>
	/// Overwritten in Awake; the number of scaled seconds the shot timer may reach before slow
	/// motion starts.
	/// </summary>
	public float TimeAmount = 5f;
	public CheeringPeople CheeringPeoplePrefab;
	public Transform CheeringParrent;
	public int CrowdNum = 0;
	public Transform[] CrowdStandLocs;

	private int currentGoldGathered = 0;

	public Color SlowMotionTimerColor;

	private Color normalColor;

	/// <summary>
	/// Cheering sound index played last, kept so AddScore does not pick it twice in a row; -1 means
	/// none yet.
	/// </summary>
	private int lastcheeredPerson = -1;
	/// <summary>
	/// Points the next basket adds; it is 0 only before a round's first basket, because ApplyCombo
	/// raises it to at least 1 and ResetCombo sets it to 1.
	/// </summary>
	private int currCombo = 1;

	public List<int> cheeringIndexes;
	private int score;
	public float SlowMotionSpeed = 0.5f;
	/// <summary>
	/// Multiplied by SlowMotionSpeed to give the physics step during slow motion; 0.5 and 0.02 give
	/// 0.01, which keeps 50 physics steps per real second, as at timeScale 1 with a 0.02 step.
	/// </summary>
	public float SlowMotionFactor = 0.02f;
	private bool paused = false;
	public bool gameOver = false;
	/// <summary>
	/// Scaled seconds since the last basket in Score mode; in the other mode it counts from the
	/// first basket, because AddScore resets it only in Score mode.
	/// </summary>
	private float timer;
	private static GameManager _gameManager;
	/// <summary>
	/// Minimum vertical gap between the ball's LastFallHeight and the hoop for a basket to count as
	/// a LongFall combo.
	/// </summary>
	public float FallHeightCombo;
	public EndGameScreen EndGameScreen;
	public ComboMessage ComboMessage;

	public float CleanShotTime = 3f;

	/// <summary>
	/// True while the slow-motion countdown runs; SlowMotionEnd and GameOver clear it.
	/// </summary>
	public bool gameOvering = false;

	private void AddCheeringPeople()
	{
		// The check is Count > 6, so the crowd can reach seven people; CrowdStandLocs needs an
		// entry for each, since CrowdNum indexes it and only StartGame resets CrowdNum.
		if (CheeringPeoples.Count > 6)
		{
			return;
		}

		GameObject go = Instantiate(CheeringPeoplePrefab.gameObject, CheeringParrent, false);
		go.transform.localPosition = Vector3.zero;
		CheeringPeople cp = go.GetComponent<CheeringPeople>();
		var loc = CrowdStandLocs[CrowdNum].position;
		CrowdNum++;
		// The new person starts at x -3.8 or 3.8, on the same side as its stand, and is then given
		// the stand position through Join.
		if (loc.x < 0)
		{
			cp.transform.localPosition = new Vector3(-3.8f, 0, loc.z);
			cp.Join(loc);
		}
		else
		{
			cp.transform.localPosition = new Vector3(3.8f, 0, loc.z);
			cp.Join(loc);
		}

		CheeringPeoples.Add(cp);
	}

	public bool Paused
	{
		get
		{
			return paused;
		}
	}

	public bool InputActive
	{
		get
		{
			return inputActive;
		}
	}

	public static GameManager Instance
	{
		get
		{
			// Found lazily on first use; OnDestroy clears it, so a reloaded scene looks up its own
			// new manager.
			return _gameManager ?? (_gameManager = FindObjectOfType<GameManager>());
		}
	}

	private void Awake()
	{
		AddGoldUI.Intsance.Show(false);
		GoldAmount.text = ArabicFixer.Fix("0");

		// Each design length is multiplied by 1.5 because play runs at timeScale 1.5 and the timer
		// adds scaled deltaTime; a length of 4 gives 6, which still takes 4 real seconds.
		if (PlayerProfile.Instance.GameType == EGameType.Score)
		{
			if (Debug.isDebugBuild)
			{
				TimeAmount = GameDesign.Instance.ScoreGameModeHoopTimeLengthDEBUG * 1.5f;
			}
			else
			{
				TimeAmount = GameDesign.Instance.ScoreGameModeHoopTimeLength * 1.5f;
			}
		}
		else
		{
			TimeAmount = GameDesign.Instance.TimeGameModeTimeLength * 1.5f;
		}

		// Kept so SlowMotionEnd can restore the bar's colour after the countdown tints it.
		normalColor = TimeBar.color;

		StartGame();
	}

	public void ToMainMenu()
	{
		// Time stops while the popup asks; the pause menu's Resume, which also closes it, is the
		// cancel callback.
		Pause();
		BasePopup.OpenPopup(LoadMainMenu, PauseMenu.GetComponent<PauseMenu>().Resume, true, false, "اخطار", "ﯽﺘﺴﻫ ﻦﺌﻤﻄﻣ ﺎﯾﺁ \nىﻮﺷ ﺝﺭﺎﺧ ىﺯﺎﺑ ﺯﺍ ﯽﻫﺍﻮﺨﯿﻣ");
	}

	public void LoadMainMenu()
	{
		SceneManager.LoadScene("MainMenu");
	}

	public void Pause()
	{
		// A zero timeScale makes scaled deltaTime zero, which holds both Update's timer and
		// GameOverCountDown in place.
		Time.timeScale = 0;
		PauseMenu.SetActive(true);
		AddGoldUI.Intsance.Show(false);
	}

	public void Resume()
	{
		// Restores whichever speed was running before the pause: 1.5 normally, or the slow-motion
		// scale and physics step if the game was paused during the countdown.
		if (gameState != EGameState.SlowMotion)
		{
			Time.timeScale = 1.5f;
		}
		else
		{
			Time.timeScale = SlowMotionSpeed;
			Time.fixedDeltaTime = SlowMotionSpeed * SlowMotionFactor;
		}
		AddGoldUI.Intsance.Show(false);
	}

	public void ToShop()
	{
		SceneManager.LoadScene("Shop");
	}

	public void StartGame()
	{
		// Tears down the previous round's coroutines, crowd, hoop and ball before setting up a new
		// round.
		StopAllCoroutines();
		lastcheeredPerson = -1;
		gameOver = false;
		gameOvering = false;
		cheeringIndexes = new List<int>();
		Time.timeScale = 1.5f;
		timer = 0;
		EndGameScreen.gameObject.SetActive(false);
		PauseMenu.gameObject.SetActive(false);
		if (AddGoldUI.Intsance)
		{
			AddGoldUI.Intsance.Show(false);
		}
		currentGoldGathered = 0;
		for (int i = 0; i < CheeringPeoples.Count; i++)
		{
			Destroy(CheeringPeoples[i].gameObject);
		}
		paused = false;
		CheeringPeoples.Clear();
		CrowdNum = 0;
		inputActive = true;
		gameState = EGameState.FirstHoop;
		StopAllCoroutines();
		currCombo = 0;
		if (CurrHoop != null)
		{
			Destroy(CurrHoop.gameObject);
		}
		if (CurrBasketBall != null)
		{
			Destroy(CurrBasketBall.gameObject);
		}

		timer = 0;
		score = 0;
		BackGroundSpriteRenderer.sprite = MyAssetManager.Instance.BackGrounds[PlayerProfile.Instance.ActiveCourt];

		// On the first play only the tutorial is shown, and no ball or hoop spawns; with no hoop
		// there can be no basket, so the state stays FirstHoop and the timer stays at zero.
		if (!PlayerProfile.Instance.Tutorial)
		{
			TutorialScreen.SetActive(true);
			PlayerProfile.Instance.SawTutorial();
		}
		else
		{
			TutorialScreen.SetActive(false);
			AudioManager.Instance.PlayStartGameWhistle();
			Time.timeScale = 1.5f;
			// Resets any slow-motion physics step left over from the previous round.
			Time.fixedDeltaTime = 0.02f;
			CurrBasketBall = Instantiate(BallPrefab, BallStart).GetComponent<BasketBall>();
			gameState = EGameState.FirstHoop;
			AddHoop();
		}
	}

	/// <summary>
	/// Each coin counts 2 when the profile's SpecialBall check passes and 1 otherwise; the total
	/// reaches the profile only in GameOver.
	/// </summary>
	public void AddGold()
	{
		currentGoldGathered++;
		if (PlayerProfile.Instance.SpecialBall())
		{
			currentGoldGathered++;
		}
		GoldAmount.text = ArabicFixer.Fix(currentGoldGathered.ToString());
	}

	private void AddHoop()
	{
		// The old hoop slides out and destroys itself through Finished, while the new hoop is made
		// on the opposite side.
		if (CurrHoop != null)
		{
			CurrHoop.Finished();
		}
		if (gameState == EGameState.FirstHoop)
		{
			currDir = EDir.Right;
		}
		else
		{
			currDir = (currDir == EDir.Left ? EDir.Right : EDir.Left);
		}
		CurrHoop = Instantiate(currDir == EDir.Left ? HoopPrefabLeft : HoopPrefabRight).GetComponent<Hoop>();

		CurrBasketBall.ChangeDir(currDir);
		// Integer Random.Range excludes 100, so the roll runs from 0 to 99 and passes for
		// CoinChancePercent + 1 of the 100 values; a setting of 30 gives a 31 in 100 chance.
		bool coin = UnityEngine.Random.Range(0, 100) <= GameDesign.Instance.CoinChancePercent;
		CurrHoop.Spawned(currDir, coin);
		// The shake is stronger once the combo is 5 or more, the same point at which ApplyCombo
		// turns on the fireball.
		CameraShake.Instance.Shake(currCombo >= 5 ? .25f : .15f, .15f);
	}

	private bool CheckFallHeight()
	{
		return Mathf.Abs(CurrBasketBall.LastFallHeight - CurrHoop.transform.position.y) >= FallHeightCombo;
	}

	private bool CheckBuzzerBeat()
	{
		// True once the timer reaches TimeAmount, which is when Update starts slow motion, so a
		// basket during the countdown counts as a buzzer beater.
		return timer >= TimeAmount;
	}

	public void AddScore()
	{
		// Picks a random cheering sound among the indexes that have clips and differ from the last
		// one played; if the only candidate is the last one played, no cheer plays this time.
		if (cheeringIndexes.Count > 0)
		{
			List<int> availableCheeringPeople = new List<int>();
			for (int i = 0; i < cheeringIndexes.Count; i++)
			{
				if (MyAssetManager.Instance.CheeringSounds[cheeringIndexes[i]].sounds.Length > 0 && cheeringIndexes[i] != lastcheeredPerson)
				{
					availableCheeringPeople.Add(cheeringIndexes[i]);
				}
			}
			if (availableCheeringPeople.Count > 0)
			{
				var index = Random.Range(0, availableCheeringPeople.Count);
				var soundIndex = availableCheeringPeople[index];
				lastcheeredPerson = soundIndex;
				AudioManager.Instance.PlayCheering(soundIndex);
			}
		}
		for (int i = 0; i < CheeringPeoples.Count; i++)
		{
			CheeringPeoples[i].Cheer();
		}
		// Uses the score before this basket is added: one more person per five points. For example,
		// score 12 gives 2, so a crowd of 0 or 1 grows by one.
		if (score / 5 > CheeringPeoples.Count)
		{
			AddCheeringPeople();
		}

		// The first basket moves the state to Resume, which lets Update start advancing the timer.
		if (gameState == EGameState.FirstHoop)
		{
			gameState = EGameState.Resume;
		}

		// Check Score

		if (CheckBuzzerBeat())
		{
			ApplyCombo(EComboType.BuzzerBeater);
		}
		else if (CurrHoop.GetComboType() != EComboType.None)
		{
			ApplyCombo(CurrHoop.GetComboType());
		}
		else
		{
			if (CheckFallHeight())
			{
				ApplyCombo(EComboType.LongFall);
			}
			else
			{
				ResetCombo();
			}
		}

		ScoreAnimator.SetTrigger("Scored");

		if (PlayerProfile.Instance.GameType == EGameType.Score)
		{
			timer = 0;
		}
		// Every fifth combo step, such as 5 or 10, plays the score sound instead of the net sound.
		if (currCombo > 0 && currCombo % 5 == 0)
		{
			AudioManager.Instance.PlayScore();
		}
		else
		{
			AudioManager.Instance.PlayBallInNetSound();
		}

		// After a reset a basket is worth 1; three combo baskets in a row then add 2, 3 and 4, and
		// a fourth adds 5 and turns on the fireball.
		score += currCombo;

		if (PlayerProfile.Instance.GameType == EGameType.Score)
		{
			PlayerProfile.Instance.EndGameScore(score);
		}
		else
		{
			PlayerProfile.Instance.EndGameTimeScore(score);
		}

		AddHoop();
		// SlowMotionEnd stops every coroutine on this manager, including the game-over countdown.
		// In the time mode the timer is not reset here, so once it is past TimeAmount, the next
		// Update starts a fresh slow motion and countdown.
		SlowMotionEnd();
	}

	/// <summary>
	/// Raises the combo by one and shows the message chosen for the combo type together with the
	/// new count; None shows an empty message.
	/// </summary>
	public void ApplyCombo(EComboType comboType)
	{
		currCombo++;
		string message = string.Empty;

		switch (comboType)
		{
			case EComboType.None:
				break;
			case EComboType.LongFall:
				message = "پرتاب از ارتفاع";
				break;
			case EComboType.CleanShot:
				message = "پرتاب تمیز";
				break;
			case EComboType.BackHit:
				message = "پرتاب به تخته";
				break;
			case EComboType.BuzzerBeater:
				message = "تو وقت اضافه";
				break;
		}

		ComboMessage.ShowComboMessage(message, currCombo);
		ActivateFireBall(currCombo >= 5);
	}

	public void ActivateFireBall(bool active)
	{
		CurrBasketBall.ActivateFireBall(active);
	}

	public void ResetCombo()
	{
		currCombo = 1;
		ActivateFireBall(false);
	}

	public void GameOver()
	{
		// Repeated calls do nothing, so gathered gold is added to the profile only once per round.
		if (gameOver)
		{
			return;
		}
		gameOver = true;
		gameOvering = false;

		if (CurrBasketBall)
		{
			Destroy(CurrBasketBall.gameObject);
		}
		CurrBasketBall = null;

		PlayerProfile.Instance.AddGold(currentGoldGathered);

		if (cheeringIndexes != null && cheeringIndexes.Count > 0)
		{
			var index = UnityEngine.Random.Range(0, cheeringIndexes.Count);
			var soundIndex = cheeringIndexes[index];
		}
		print("GameOver");
		DrawLine.LeftInstance.GameOver();
		DrawLine.RightInstance.GameOver();
		EndGameScreen.gameObject.SetActive(true);
		EndGameScreen.Show();
	}

	private void Update()
	{
		if (paused)
			return;
		Score.text = score.ToString();
		// During slow motion GameOverCountDown drives the bar instead; otherwise the bar shows the
		// fraction of time left, so TimeAmount 6 and a timer of 1.5 give 0.75.
		if (gameState != EGameState.SlowMotion)
		{
			TimeBar.fillAmount = (TimeAmount - timer) / TimeAmount;
		}
		if (gameState != EGameState.Pause && gameState != EGameState.FirstHoop)
			timer += Time.deltaTime;
		// Only the Resume state starts slow motion, and SlowMotionStart leaves that state, so the
		// start runs once per timeout.
		if (timer > TimeAmount && gameState == EGameState.Resume)
		{
			SlowMotionStart();
		}
	}

	public void UpdateStrengthBar(bool active, float fill)
	{
		StrengthBar.fillAmount = fill;
		StrengthBarGO.SetActive(active);
	}

	private void SlowMotionStart()
	{
		// InputActive reports false while the countdown runs; a ball that reaches the net still
		// scores through AddScore, and that ends slow motion.
		inputActive = false;
		gameState = EGameState.SlowMotion;

		Time.timeScale = SlowMotionSpeed;
		Time.fixedDeltaTime = SlowMotionSpeed * SlowMotionFactor;
		GameManager.Instance.StartGameOverCountDown();
	}

	public void StartGameOverCountDown()
	{
		gameOvering = true;
		StartCoroutine(GameOverCountDown());
	}

	private void SlowMotionEnd()
	{
		StopAllCoroutines();
		TimeBar.color = normalColor;
		gameOvering = false;
		inputActive = true;
		gameState = EGameState.Resume;
		Time.timeScale = 1.5f;
		Time.fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Counts SlowMotionTimeLength down in scaled time, so it runs at the slowed speed; it reaches
	/// GameOver only if SlowMotionEnd or StartGame does not stop it first with StopAllCoroutines.
	/// </summary>
	private IEnumerator GameOverCountDown()
	{
		TimeBar.color = SlowMotionTimerColor;
		TimeBar.fillAmount = 1;
		var timeLength = GameDesign.Instance.SlowMotionTimeLength;
		var time = timeLength;

		while (time > 0)
		{
			if (!paused)
				time -= Time.deltaTime;
			TimeBar.fillAmount = time / timeLength;
			yield return new WaitForEndOfFrame();
		}
		GameOver();
	}

	private void OnDestroy()
	{
		_gameManager = null;
	}
}
