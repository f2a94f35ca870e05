/*
 * Drives the game with xUnit through Program.Boot and Program.Command, stepping the engine frame
 * by frame and checking scenes, scores, panels, audio and time scale. The helpers share one flow:
 * Play boots and loads Game, Aim turns canvas units into a drag command, Pass and Miss repeat or
 * wait until the score or status changes, and Until and Swing step frames while sampling. Engine,
 * resource and time state is static and carries from test to test, so each test begins with Boot
 * or Play, and Play also resets Time.timeScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Status = GameController.GameStatus;

// One class, so that no two tests share the engine's static state at once.
public class GameTests {

	static GameController game => GameController.GetInstance ();
	static GameManager manager => GameManager.instance;
	/// <summary>
	/// Names keep their "(Clone)" suffix, so the asserts use names such as "PausePanel(Clone)".
	/// </summary>
	static string[] panels => Object.FindObjectsOfType<Panel> ().Select (p => p.name).ToArray ();

	static void Run (params string[] commands) => Array.ForEach (commands, Program.Command);

	// Starts the app and a game as the program does; setup sets designer values before its first frame.
	static void Play (Action<GameController> setup = null) {
		// An earlier test may leave the scale at 0 after a pause or at 2 after a revive, and every
		// Step takes its deltaTime from it.
		Time.timeScale = 1;
		Program.Boot ();
		// Loading Game here, instead of running "play", lets setup change the built scene's fields
		// before the first Step runs their Start methods.
		SceneManager.LoadScene ("Game");
		setup?.Invoke (Object.FindObjectOfType<GameController> ());
		Engine.Step ();
	}

	static void Until (Func<bool> done) {
		// The loop stops after 6000 frames, which is 100 s at scale 1, without failing; the
		// asserts that follow catch a condition that never came true.
		for (int i = 0; i < 6000 && !done (); i++) {
			Engine.Step ();
		}
	}

	// Drags the runner to offset canvas units right of the next couple.
	static void Aim (float offset) {
		// Dragging moves the runner by 1/1.5 of the pixel distance, so the units are scaled up.
		// For example, with the couple at 50, the runner at -30 and offset 0, the gap is 80 units
		// and the drag is 120 pixels.
		float units = game.currentLovers.center.x - game.player.human.center.x + offset;
		Run (FormattableString.Invariant ($"drag {units * 1.5f}"));
	}

	static void Pass () {
		int score = game.score;
		// Each Aim takes three frames, and aiming repeats until the score changes or the run
		// leaves GAME.
		while (game.score == score && game.gameStatus == Status.GAME) {
			Aim (0);
		}
	}

	static void Miss () {
		// Aims 400 units right of the couple, then steps until the run leaves GAME.
		Aim (400);
		Until (() => game.gameStatus != Status.GAME);
	}

	// Where a transform moves to over 12 frames, on whichever axis it moves.
	static float[] Swing (Transform t) => Enumerable.Range (0, 12).Select (i => {
		Engine.Step ();
		// Summing x and y lets one sampler serve both the sideways ReviveLines shake and the
		// vertical Shake tween.
		return t.localPosition.x + t.localPosition.y;
	}).ToArray ();

	[Fact]
	public void SplashEndLoadsHome () {
		Program.Boot ();
		Assert.Equal ("Home", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void HomeOpensHelpAndBackQuits () {
		Program.Boot ();
		Run ("help");
		Assert.Equal ("Panels", Object.FindObjectOfType<Panel> ().transform.parent.name);
		Application.quitRequested = false;
		Run ("back");
		Assert.True (Application.quitRequested);
	}

	[Fact]
	public void StreetIsLaidFromTheBottomScrollsAndReusesTilesOfTheSameName () {
		// At -8000 a second the street passes -16000 in about 2 s (120 frames), cycling many tiles
		// well within Until's cap.
		Play (g => g.streetParent.GetComponent<Move> ().moveSpeed = -8000);
		Street[] tiles = Object.FindObjectsOfType<Street> ();
		// -640 is the bottom edge of the 1280-high canvas; the tiles must stack edge to edge until
		// the top one reaches 640.
		Assert.Equal (-640, tiles [0].localPosition.y);
		for (int i = 1; i < tiles.Length; i++) {
			Assert.Equal (tiles [i - 1].localPosition.y + tiles [i - 1].height, tiles [i].localPosition.y);
		}
		Assert.True (tiles [^1].localPosition.y + tiles [^1].height >= 640);
		HashSet<Street> seen = new HashSet<Street> ();
		Until (() => {
			seen.UnionWith (Object.FindObjectsOfType<Street> ());
			return game.streetParent.localPosition.y < -16000;
		});
		// Between 3 and 8 distinct tiles over the whole scroll shows tiles being reused rather
		// than made anew.
		Assert.InRange (seen.Count, 3, 8);
		// Pooled tiles of the other prefab stay in the pool.
		Street only = game.streetPrefabs [1];
		game.streetPrefabs = new[] { only };
		Run ("wait 0.5");
		// FindObjectsOfType skips inactive objects, so pooled tiles of the removed prefab stay out
		// of this check.
		Assert.All (Object.FindObjectsOfType<Street> (), t => Assert.Equal (only.name, t.name));
	}

	[Fact]
	public void CouplesSpawnAboveTheScreenAndMoveDown () {
		Play ();
		Lovers first = game.currentLovers;
		Assert.Equal (700, first.center.y);
		Assert.InRange (first.center.x, -250, 250);
		Run ("wait 1");
		// 700 is firstLoversPositionY; falling 400 units in one second leaves the couple near 300.
		Assert.InRange (first.center.y, 299, 301);
	}

	[Fact]
	public void CoupleSpacingShrinksToItsFloor () {
		Play (g => g.distanceDecline = 100);
		Run ("wait 2.2");
		float[] y = Object.FindObjectsOfType<Lovers> ().OrderBy (l => l.index).Select (l => l.center.y).ToArray ();
		// With a decline of 100, the first two gaps differ by about 100 and the next two by about
		// 0, once loversMinDistance is reached.
		Assert.InRange (y [1] - y [0] - (y [2] - y [1]), 93, 107);
		Assert.InRange (y [2] - y [1] - (y [3] - y [2]), -7, 7);
	}

	[Fact]
	public void CouplesOnTheRightDriftLeftFromTheirIndexAtAClampedSpeedAlsoWhenPooled () {
		// Placing every couple between 100 and 250 puts them all on the right; the acceleration of
		// 10 makes their speed hit the clamp within a frame or two.
		Play (g => {
			g.loversMinX = 100;
			g.loversMaxX = 250;
			g.loversMoveXIndex = 1;
			g.loversMoveXAcceleration = 10;
			g.loversMoveXMinSpeed = 1;
			g.loversMoveXMaxSpeed = 2;
		});
		float Drift (Lovers lovers) {
			float x = lovers.center.x;
			Engine.Step ();
			return lovers.center.x - x;
		}
		Lovers first = game.currentLovers;
		Run ("wait 0.5");
		Assert.Equal (0, Drift (first));
		// Couple 0 stays still, while couple 1, the first from loversMoveXIndex, moves at the
		// 1-unit minimum speed, checked to 3 decimals.
		Assert.Equal (-1, Drift (Object.FindObjectsOfType<Lovers> ().Single (l => l.index == 1)), 3);
		// A pooled couple, checked within three frames of its reuse.
		for (int i = 0; i < 600 && !(first.gameObject.activeSelf && first.index > 0); i++) {
			Aim (0);
		}
		Assert.Equal (-2, Drift (first), 3);
	}

	[Fact]
	public void DragSteersTheRunnerOnlyWhileTheRunIsLive () {
		Play ();
		Run ("drag 150");
		// 150 pixels is 100 canvas units from the runner's start at 0; once paused, the same drag
		// moves nothing.
		Assert.Equal (100, game.player.human.center.x);
		Run ("pause", "drag 150");
		Assert.Equal (100, game.player.human.center.x);
	}

	[Fact]
	public void PassingCoupleFliesAndScoresAndAMissEndsTheRun () {
		Play ();
		Lovers first = game.currentLovers;
		Pass ();
		Assert.Equal (1, game.score);
		Assert.Equal ("pass", manager.sound.lastPlayed.name);
		// 0.9 s after the pass, the couple that flew off has been deactivated.
		Run ("wait 0.9");
		Assert.False (first.gameObject.activeSelf);
		Miss ();
		Assert.Equal (Status.GAMEOVER, game.gameStatus);
		Assert.False (manager.music.isPlaying || game.player.audioSource.isPlaying);
		Assert.Equal (1, manager.score);
		// A first miss offers a revive, so RevivePanel opens rather than GameOverPanel.
		Assert.Contains ("RevivePanel(Clone)", panels);
	}

	[Fact]
	public void AHitFellsTheRunnerAndAngersTheCoupleAMissTurnsHimToTheFront () {
		foreach (float offset in new[] { 100f, 200f }) {
			Play ();
			Lovers couple = game.currentLovers;
			Aim (offset);
			Until (() => game.gameStatus != Status.GAME);
			Animator runner = game.player.transform.Find ("Body").GetComponent<Animator> ();
			// Whether the runner hits comes from the couple's reported width, so 100 and 200 can
			// fall on either side of its half.
			bool hit = offset < couple.width / 2;
			Assert.Equal (hit, runner.GetBool ("fall"));
			Assert.Equal (!hit, runner.GetBool ("front"));
			Assert.Equal (hit, couple.boy.transform.Find ("Body").GetComponent<Animator> ().GetBool ("angry"));
		}
	}

	[Fact]
	public void OnlyTheFirstGameShowsTheGuide () {
		Play ();
		Assert.Contains ("HelpPanel(Clone)", panels);
		Assert.False (manager.shouldShowGuide);
		Run ("play");
		// A second game in the same boot opens no guide panel.
		Assert.Empty (panels);
	}

	[Fact]
	public void PauseFreezesTheRunAndContinueRestoresIt () {
		Play ();
		Run ("pause");
		Assert.Equal (0, Time.timeScale);
		Assert.False (game.pauseBtn.activeSelf || manager.music.isPlaying || game.player.audioSource.isPlaying);
		Assert.Contains ("PausePanel(Clone)", panels);
		Run ("continue");
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (Status.GAME, game.gameStatus);
		Assert.True (game.pauseBtn.activeSelf && manager.music.isPlaying && game.player.audioSource.isPlaying);
		Assert.DoesNotContain ("PausePanel(Clone)", panels);
	}

	[Fact]
	public void ReviveCountdownEndsTheGameOnce () {
		Play ();
		Miss ();
		ReviveTime time = Object.FindObjectOfType<ReviveTime> ();
		Run ("wait 4.5");
		Assert.Equal ("1", time.text.text);
		Assert.DoesNotContain ("GameOverPanel(Clone)", panels);
		Run ("wait 5");
		// After 4.5 s the 5 s countdown shows 1; 5 s later exactly one GameOverPanel exists, so
		// the finish event fired once.
		Assert.Single (panels, "GameOverPanel(Clone)");
		Assert.DoesNotContain ("RevivePanel(Clone)", panels);
	}

	[Fact]
	public void AdReviveRunsADoubleSpeedStreakThatPausesAndThenReturnsToNormal () {
		Play ();
		Miss ();
		Run ("ad");
		Assert.Equal (1, game.score);
		Assert.Equal (2, Time.timeScale);
		Assert.True (game.reviveLines.activeSelf && game.player.reviveImage.activeSelf);
		Assert.DoesNotContain ("RevivePanel(Clone)", panels);
		Assert.False (manager.music.isPlaying);
		// At scale 2, "wait 0.1" is 6 frames of 1/30 s each.
		Run ("wait 0.1", "drag 600");
		Assert.True (manager.music.isPlaying && game.player.audioSource.isPlaying);
		Assert.InRange (Swing (game.shake.transform).Max (), 1, 8);
		Run ("pause", "continue");
		Assert.Equal (2, Time.timeScale);
		Assert.Equal (Status.REVIVE, game.gameStatus);
		Until (() => game.gameStatus != Status.REVIVE);
		Assert.Equal (Status.GAME, game.gameStatus);
		// The streak adds 10 to the score of 1 before play returns to GAME at scale 1.
		Assert.Equal (11, game.score);
		Assert.Equal (1, Time.timeScale);
		Assert.False (game.reviveLines.activeSelf);
		Run ("wait 0.1");
		Assert.Equal (0, game.shake.transform.localPosition.y);
	}

	[Fact]
	public void ShakeSwingsAroundItsOriginUntilStopped () {
		Play ();
		Miss ();
		Run ("ad");
		Transform lines = game.reviveLines.transform;
		float[] swing = Swing (lines);
		Assert.Equal (-6, swing.Min (), 3);
		// A shakePosition of 12 gives a swing from -6 to 6 around the origin.
		Assert.Equal (6, swing.Max (), 3);
		game.reviveLines.GetComponent<Shake> ().Stop ();
		Run ("wait 0.1");
		Assert.Equal (0, lines.localPosition.x);
	}

	[Fact]
	public void MusicFollowsTheRunAndTheBestScoreIsKept () {
		Program.Boot ();
		Assert.False (manager.music.isPlaying);
		Run ("play");
		Assert.True (manager.music.isPlaying);
		Pass ();
		Miss ();
		Run ("play");
		Miss ();
		Assert.Equal (0, manager.score);
		// The second run scores 0, while the best score of 1 from the first run is kept.
		Assert.Equal (1, manager.bestScore);
	}
}
