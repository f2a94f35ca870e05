/*
 * Escape quits the app, and OpenHelp opens the help panel under panelParent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeController : MonoBehaviour {

	public Transform panelParent;

	private void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}
	}

	public void OpenHelp() {
		Panel.Open ("HelpPanel", panelParent);
	}
}
