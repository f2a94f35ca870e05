/*
 * Runs one round of play. Start sizes the canvas and lays down two street tiles and the first
 * couple, and Update adds a tile or a couple whenever the newest one's top is below the upper edge
 * of the canvas. Couples wait in loversList in spawn order, so the front entry is always the next
 * one the player meets. gameStatus gates input and motion in the other classes, and Revive, Pause
 * and Continue change it together with Time.timeScale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameController : MonoBehaviour {
	
	/// <summary>
	/// Filled lazily by GetInstance through a scene search, so every caller shares the one
	/// controller in the loaded scene.
	/// </summary>
	private static GameController _instance;

	public Transform streetParent;
	public Street[] streetPrefabs;
	public PlayerController player;
	public GameObject pauseBtn;
	public GameObject reviveLines;
	public TweenMove shake;
	public GameObject topMenu;

	public Transform loversParent;
	public Lovers loversPrefab;

	public float firstLoversPositionY;
	public float loversDistance;
	public float loversMinDistance;
	public float distanceDecline;

	public float loversMinX;
	public float loversMaxX;
	public int loversMoveXIndex = 40;
	public float loversMoveXAcceleration;
	public float loversMoveXMinSpeed;
	public float loversMoveXMaxSpeed;

	public int reviveCount = 10;
	public float maxSurvivalDistance = 20;

	/// <summary>
	/// Active couples in spawn order: index 0 is the next to be judged, and the last entry is the
	/// highest one spawned.
	/// </summary>
	private List<Lovers> loversList = new List<Lovers> ();

	public static GameController GetInstance() {
		if (_instance == null) {
			_instance = FindObjectOfType<GameController>();
		}
		return _instance;
	}

	public Street streetPrefab {
		// A fresh uniform pick on every read, because the integer Random.Range excludes the upper
		// bound.
		get { return streetPrefabs [Random.Range (0, streetPrefabs.Length)]; }
	}

	public Vector2 screenSize { get; set; }

	public float currentStreetTop {
		get { return lastStreet.top; }
	}

	public Lovers currentLovers {
		get { 
			if (loversList.Count == 0) {
				return null;
			}
			return loversList [0]; 
		}
	}

	public float lastLoversTop {
		get { 
			if (loversList.Count == 0) {
				return 0;
			}
			return loversList [loversList.Count - 1].top; 
		}
	}

	private GameStatus _gameStatus;
	public GameStatus gameStatus {
		get {
			return _gameStatus;
		}
		// topMenu shows only in GAME or REVIVE.
		set {
			_gameStatus = value;
			if (value == GameStatus.GAME || value == GameStatus.REVIVE) {
				topMenu.SetActive (true);
			} else {
				topMenu.SetActive (false);
			}
		}
	}
	public int score { get; set; }

	public Vector2 lossyScale { get; set; }

	private float createStreetY;
	private Street lastStreet;

	private float createLoversY;
	private int loversCount;

	private void Start() {
		RectTransform rectTransform = (RectTransform)transform;
		screenSize = new Vector2 (rectTransform.rect.width, rectTransform.rect.height);
		// Ratio of screen pixels to canvas units, used to turn touch deltas into canvas units.
		lossyScale = new Vector2 (Screen.width / screenSize.x, Screen.height / screenSize.y);

		// The first tile starts at the bottom edge of the canvas, and each new tile stacks on the
		// previous one's height.
		createStreetY = -screenSize.y / 2;
		createLoversY = firstLoversPositionY;

		// Pooled tiles of an earlier Game scene were destroyed with it.
		Street.Clear ();
		InitStreet ();
		CreateLovers ();

		GameManager.instance.OnGameStart ();
		gameStatus = GameStatus.GAME;

		if (GameManager.instance.shouldShowGuide) {
			Panel.Open ("HelpPanel");
			GameManager.instance.shouldShowGuide = false;
		}
	}

	private void InitStreet() {
		for (int i = 0; i < 2; i++) {
			CreateStreet ();
		}
	}

	private void CreateStreet() {
		Street street = Street.Create (streetParent, new Vector3 (0, createStreetY));
		createStreetY += street.height;

		lastStreet = street;
	}

	private void CreateLovers() {
		Lovers lovers = Lovers.Create (loversParent, new Vector3(Random.Range(loversMinX, loversMaxX), createLoversY), loversCount++);
		loversList.Add (lovers);

		// The spawn y is an offset from firstLoversPositionY, not from the previous couple. For
		// example, loversDistance 600, distanceDecline 10 and loversMinDistance 300 give 550 after
		// the fifth couple, and 300 from the thirtieth couple on.
		createLoversY = firstLoversPositionY + Mathf.Max (loversMinDistance, loversDistance - distanceDecline * loversCount);
	}

	private void Update () {
		if (currentStreetTop < screenSize.y / 2) {
			CreateStreet ();
		}
		if (lastLoversTop < screenSize.y / 2) {
			CreateLovers ();
		}

		if (currentLovers != null) {
			// Fires on the first frame the player's y reaches the front couple's y, so each couple
			// is judged once.
			if (player.human.center.y >= currentLovers.center.y) {
				// In revive mode every couple counts as passed; otherwise the player's x must be
				// within maxSurvivalDistance of the couple's x.
				if (gameStatus == GameStatus.REVIVE || Mathf.Abs (player.human.center.x - currentLovers.center.x) < maxSurvivalDistance) {
					currentLovers.Fly ();
					GameManager.instance.PlaySound ("pass", 1);
					score++;

					// Revive mode lasts reviveCount passes counted from reviveScore. For example,
					// reviveScore 13 with reviveCount 10 returns to normal play and speed when
					// score reaches 23.
					if (score >= reviveCount + reviveScore) {
						gameStatus = GameStatus.GAME;
						Time.timeScale = 1;

						reviveLines.SetActive (false);
						player.reviveImage.SetActive (false);

						shake.transform.localPosition = Vector3.zero;
						shake.Stop ();
					}
				} else {
					// A miss within half the couple's width makes the player fall and angers the
					// couple; a wider miss only turns the player to the front.
					if (Mathf.Abs (player.human.center.x - currentLovers.center.x) < currentLovers.width / 2) {
						player.Fall ();
						currentLovers.Angry ();
					} else {
						player.Front ();
					}

					gameOverLovers = currentLovers;
					WillGameOver ();
				}

				// Removed in both branches, so the next couple becomes currentLovers.
				loversList.RemoveAt (0);
			}
		}
	}

	public void WillGameOver() {
		gameStatus = GameStatus.GAMEOVER;

		reviveLines.SetActive (false);
		player.reviveImage.SetActive (false);

		player.StopRun ();
		player.audioSource.Stop ();
		GameManager.instance.StopMusic ();

		GameManager.instance.UpdateScore (score);
		GameManager.instance.OnGameOver (true);
	}

	public enum GameStatus {
		START, GAME, REVIVE, PAUSE, GAMEOVER
	}

	public void Pause(bool showPanel = false) {
		// The time scale and status are saved so that Continue restores them, which keeps revive
		// mode's doubled speed after a pause.
		pauseTimeScale = Time.timeScale;
		Time.timeScale = 0;
		player.audioSource.Pause ();
		GameManager.instance.PauseMusic ();

		pauseBtn.SetActive (false);

		pauseGameStatus = gameStatus;
		gameStatus = GameStatus.PAUSE;

		if (showPanel) {
			Panel.Open ("PausePanel");
		}
	}

	public void Continue() {
		Time.timeScale = pauseTimeScale;
		gameStatus = pauseGameStatus;
		player.audioSource.Play ();
		GameManager.instance.ContinueMusic ();

		pauseBtn.SetActive (true);
	}

	public Vector3 WorldToCanvasPoint(Vector3 p) {
		return CameraExtension.WorldToCanvasPoint (Camera.main, (RectTransform)transform, p);
	}

	private Lovers gameOverLovers;
	private int reviveScore;
	private float pauseTimeScale;
	private GameStatus pauseGameStatus;

	public void Revive() {
		// Sends away the couple that ended the round and credits its point, so the revive count
		// starts from the corrected score.
		if (gameOverLovers != null) {
			gameOverLovers.Fly ();
			score++;
		}
		reviveScore = score;
		reviveLines.SetActive (true);
		player.reviveImage.SetActive (true);
		Invoke ("ResetMusic", 0.1f);
		player.ContinueRun ();
		player.ResetAni ();

		shake.Play ();
		// Revive mode runs at double speed until the target score in Update restores 1.
		Time.timeScale = 2;

		gameStatus = GameStatus.REVIVE;
	}

	public void ResetMusic() {
		GameManager.instance.ContinueMusic ();
		player.audioSource.Play ();
	}
}
