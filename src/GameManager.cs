using UnityEngine;

/// <summary>
/// Made in the Splash scene and kept across scenes: plays the music and sounds, keeps the scores
/// and opens the panels that end a run.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager instance;

	public AudioSource music;
	public AudioSource sound;
	public AudioClip[] sounds;

	// Cleared by GameController once the first game has shown the guide.
	public bool shouldShowGuide = true;

	public int score { get; private set; }
	public int bestScore { get; private set; }

	private void Awake () {
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void OnGameStart () {
		music.Play ();
	}

	public void PlaySound (string name, float volume) {
		foreach (AudioClip clip in sounds) {
			if (clip.name == name) {
				sound.PlayOneShot (clip, volume);
			}
		}
	}

	public void StopMusic () {
		music.Stop ();
	}

	public void PauseMusic () {
		music.Pause ();
	}

	public void ContinueMusic () {
		music.Play ();
	}

	public void UpdateScore (int score) {
		this.score = score;
		bestScore = (int)Mathf.Max (bestScore, score);
	}

	/// <summary>
	/// With a revive offered the RevivePanel opens; otherwise the game is over at once.
	/// </summary>
	public void OnGameOver (bool canRevive) {
		if (canRevive) {
			Panel.Open ("RevivePanel");
		} else {
			GameOver ();
		}
	}

	public void GameOver () {
		Panel.Open ("GameOverPanel");
	}
}
