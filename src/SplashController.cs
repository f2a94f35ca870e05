/*
 * OnSplashComplete loads the scene named by homeSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour {

	public string homeSceneName = "Home";

	void Start () {
		
	}

	void Update () {
		
	}

	public void OnSplashComplete() {
		SceneManager.LoadScene (homeSceneName);
	}
}
