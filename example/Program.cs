// The engine's part: builds the game's scenes and prefabs in code with a designer's values, runs
// frames at 60 a second and turns typed commands into touches and button presses.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {

	/// <summary>
	/// Printed at start and for any empty or unknown line; each word has a case in Command.
	/// </summary>
	const string Commands = "commands: help, play, drag DX, wait S, pause, continue, ad, close, back";

	// An object with these components and a T, under parent (or a root).
	static T Make<T> (string name, Transform parent, params Type[] types) where T : Component {
		GameObject go = new GameObject (name, types);
		if (parent != null) {
			go.transform.SetParent (parent, false);
		}
		// GetComponent is tried first, so that when T is among types, or T is Transform, which
		// every GameObject gets, the existing component is returned instead of a second one being
		// added.
		return go.GetComponent<T> () ?? go.AddComponent<T> ();
	}

	/// <summary>
	/// Made outside a scene load, so it stays out of the scene's roots as a prefab; its width
	/// matches the 720-wide game canvas, and the sizeDelta height stays 0.
	/// </summary>
	static Street StreetPrefab (string name, float nativeHeight) {
		Street street = Make<Street> (name, null, typeof (RectTransform));
		((RectTransform)street.transform).sizeDelta = new Vector2 (720, 0);
		street.nativeWidth = 720;
		street.nativeHeight = nativeHeight;
		return street;
	}

	static LoverHuman Lover (string name, Transform couple, float x) {
		LoverHuman lover = Make<LoverHuman> (name, couple);
		lover.transform.localPosition = new Vector3 (x, 0);
		// movePosition is eight times the start x: -80 gives -640 for the boy and 80 gives 640 for
		// the girl.
		lover.movePosition = new Vector3 (x * 8, 0);
		// The tests look up this Animator by the child name Body.
		Make<Body> ("Body", lover.transform, typeof (Animator));
		return lover;
	}

	// Registers the panel prefabs and the scenes Splash, Home and Game.
	static void Setup () {
		// The canvas is 720 wide, so a screen pixel is 720/1080 of a canvas unit; drags and the
		// tests' Aim use the 1.5 factor, and 540 in Command is the middle of the screen.
		Screen.width = 1080;
		Screen.height = 1920;
		foreach (string name in new[] { "HelpPanel", "PausePanel", "GameOverPanel" }) {
			Resources.Add (name, Make<Panel> (name, null).gameObject);
		}
		RevivePanel revive = Make<RevivePanel> ("RevivePanel", null);
		revive.time = Make<ReviveTime> ("ReviveTime", revive.transform, typeof (Text));
		revive.time.text = revive.time.GetComponent<Text> ();
		revive.time.time = 5;
		revive.time.finishEvent = new UnityEvent ();
		// The listener targets the prefab, but Instantiate remaps it to the copied panel, so each
		// countdown ends its own copy.
		revive.time.finishEvent.AddListener (revive, "GameOver");
		Resources.Add ("RevivePanel", revive.gameObject);

		Street[] streets = { StreetPrefab ("Street", 1000), StreetPrefab ("Crossing", 600) };
		Lovers lovers = Make<Lovers> ("Lovers", null, typeof (RectTransform), typeof (Move));
		((RectTransform)lovers.transform).sizeDelta = new Vector2 (300, 100);
		lovers.GetComponent<Move> ().moveSpeed = -400;
		lovers.boy = Lover ("Boy", lovers.transform, -80);
		lovers.girl = Lover ("Girl", lovers.transform, 80);
		lovers.boy.onComplete = new TweenEvents.OnCompleteEvent ();
		// Remapped on Instantiate, like the revive listener, so each couple copy calls itself.
		lovers.boy.onComplete.AddListener (lovers, "OnMoveComplete");

		// Builders run inside LoadScene with loading on, so objects made here join the scene and
		// wake only after the builder returns; values set after Make, such as playOnAwake, are in
		// place before Awake, so the music starts off.
		SceneManager.Register ("Splash", () => {
			Make<SplashController> ("Splash", null);
			GameManager manager = Make<GameManager> ("GameManager", null, typeof (AudioSource), typeof (AudioSource));
			AudioSource[] sources = manager.gameObject.GetComponents<AudioSource> ();
			(manager.music, manager.sound) = (sources [0], sources [1]);
			manager.music.playOnAwake = false;
			// PlaySound picks clips by name, so any name other than "pass" plays nothing.
			manager.sounds = new[] { new AudioClip { name = "pass" } };
		});
		SceneManager.Register ("Home", () => {
			HomeController home = Make<HomeController> ("Home", null);
			home.panelParent = Make<Transform> ("Panels", home.transform);
		});
		SceneManager.Register ("Game", () => {
			Make<Camera> ("Main Camera", null);
			Make<EventSystem> ("EventSystem", null);
			GameController game = Make<GameController> ("Canvas", null, typeof (RectTransform));
			((RectTransform)game.transform).sizeDelta = new Vector2 (720, 1280);
			game.streetParent = Make<Transform> ("Streets", game.transform, typeof (Move));
			// Same speed as the couples' Move, so streets and couples scroll together; the tests
			// see a couple fall 400 units a second.
			game.streetParent.GetComponent<Move> ().moveSpeed = -400;
			game.streetPrefabs = streets;
			game.loversParent = Make<Transform> ("Couples", game.transform);
			game.loversPrefab = lovers;
			game.player = Make<PlayerController> ("Runner", game.transform, typeof (Human), typeof (AudioSource));
			game.player.transform.localPosition = new Vector3 (0, -400);
			game.player.audioSource = game.player.GetComponent<AudioSource> ();
			Make<Animator> ("Body", game.player.transform);
			Make<ParticleSystem> ("Fog", game.player.transform);
			game.player.reviveImage = Make<Transform> ("ReviveImage", game.player.transform).gameObject;
			game.pauseBtn = Make<Transform> ("PauseButton", game.transform).gameObject;
			game.topMenu = Make<Transform> ("TopMenu", game.transform).gameObject;
			Shake lines = Make<Shake> ("ReviveLines", game.transform);
			lines.shakePosition = new Vector3 (12, 0);
			game.reviveLines = lines.gameObject;
			// During loading this only clears activeSelf; LoadScene then skips these objects when
			// it wakes the scene.
			game.player.reviveImage.SetActive (false);
			game.reviveLines.SetActive (false);
			game.shake = Make<TweenMove> ("Shake", game.transform);
			game.shake.offset = new Vector3 (0, 8);
			// The tests expect the gaps between couples to shrink by distanceDecline per couple
			// until they reach loversMinDistance.
			game.firstLoversPositionY = 700;
			game.loversDistance = 400;
			game.loversMinDistance = 200;
			game.distanceDecline = 5;
			game.loversMinX = -250;
			game.loversMaxX = 250;
			game.loversMoveXAcceleration = 0.05f;
			game.loversMoveXMinSpeed = 0.5f;
			game.loversMoveXMaxSpeed = 2;
		});
	}

	// Starts the app: the splash runs a frame, then its animation ends.
	public static void Boot () {
		Setup ();
		SceneManager.LoadScene ("Splash");
		// One frame runs the splash's Start and Update; then its completion is called directly,
		// after which the tests expect Home to be active.
		Engine.Step ();
		Object.FindObjectOfType<SplashController> ().OnSplashComplete ();
	}

	static void Frames (int count, Touch? touch = null, KeyCode key = KeyCode.None) {
		(Input.touch, Input.keyDown) = (touch, key);
		for (int i = 0; i < count; i++) {
			Engine.Step ();
		}
		(Input.touch, Input.keyDown) = (null, KeyCode.None);
	}

	/// <summary>
	/// Instantiate appends unparented copies to the roots, so the last root panel in the walk is
	/// the latest opened; with no panel, Last throws InvalidOperationException, which Main reports.
	/// </summary>
	static Panel NewestPanel () => Object.FindObjectsOfType<Panel> ().Last ();

	public static void Command (string line) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Invariant parsing accepts "0.5" in any locale; a bad number throws FormatException, and
		// a missing one gives 0.
		float value = words.Length > 1 ? float.Parse (words [1], CultureInfo.InvariantCulture) : 0;
		switch (words.FirstOrDefault ()) {
		case "help": Object.FindObjectOfType<HomeController> ().OpenHelp (); break;
		case "play": SceneManager.LoadScene ("Game"); Engine.Step (); break;
		// "wait 0.5" runs 30 frames; the count is in frames, so at a time scale of 2 it covers one
		// second of game time.
		case "wait": Frames ((int)(value * 60)); break;
		case "drag":
			foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended }) {
				// "drag 150" touches at x 540, then moves and lifts at x 690, which the tests see
				// as 100 canvas units.
				Frames (1, new Touch { phase = phase, position = new Vector2 (540 + (phase == TouchPhase.Began ? 0 : value), 300) });
			}
			break;
		case "pause": GameController.GetInstance ().Pause (true); break;
		// The newest panel is closed after Continue; the tests expect PausePanel to be gone.
		case "continue": GameController.GetInstance ().Continue (); NewestPanel ().Close (); break;
		case "ad": Object.FindObjectOfType<RevivePanel> ().OnAdClick (); break;
		case "close": NewestPanel ().Close (); break;
		case "back": Frames (1, null, KeyCode.Escape); break;
		// An empty line gives null from FirstOrDefault and lands here too.
		default: Console.WriteLine (Commands); break;
		}
	}

	static string Status () {
		GameController game = GameController.GetInstance ();
		// The ?. operators leave the game's fields blank when GetInstance gives null.
		Lovers next = game?.currentLovers;
		GameManager manager = GameManager.instance;
		string panels = string.Join (" ", Object.FindObjectsOfType<Panel> ().Select (p => p.name.Replace ("(Clone)", "")));
		// Invariant formatting keeps dot decimals, :0 rounds positions to whole units, and
		// "(Clone)" is stripped from panel names.
		return FormattableString.Invariant ($"[{SceneManager.GetActiveScene ().name}] {game?.gameStatus} score {game?.score} best {manager.bestScore} time x{Time.timeScale} runner {game?.player.transform.localPosition.x:0} couple {next?.center.x:0},{next?.center.y:0} panels [{panels}] music {(manager.music.isPlaying ? "on" : "off")} sound {manager.sound.lastPlayed?.name}");
	}

	static void Main () {
		Boot ();
		Console.WriteLine (Commands);
		Console.WriteLine (Status ());
		// Ends when Application.Quit was called, as "back" does on Home, or when input runs out.
		for (string line; !Application.quitRequested && (line = Console.ReadLine ()) != null;) {
			try {
				Command (line);
			} catch (Exception e) when (e is NullReferenceException || e is InvalidOperationException || e is FormatException) {
				Console.WriteLine ("nothing here to press for that");
			}
			Console.WriteLine (Status ());
		}
	}
}
