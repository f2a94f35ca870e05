/*
 * Lets the player drag the runner sideways. When a touch begins it records the finger and runner
 * positions, and each later move sets the runner's x to that start plus the finger's travel, so
 * the offset does not build up between frames. Fall, Front and ResetAni set the animator flags
 * that GameController uses on a miss or a revive, and StopRun and ContinueRun hide and show the
 * fog.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour {

	public GameObject reviveImage;

	private Vector3 downTouchPosition;
	private Vector3 downPosition;
	private bool isDown;

	public Human human { get; set; }

	public AudioSource audioSource;
	private Animator animator;

	private ParticleSystem fog;
	private float initFogSpeed;

	private void Start() {
		human = GetComponent<Human> ();
		animator = transform.Find ("Body").GetComponent<Animator> ();
		fog = transform.Find ("Fog").GetComponent<ParticleSystem> ();
		initFogSpeed = fog.emission.rateOverTimeMultiplier;
	}

	private void Update() {
		// Because && binds tighter than ||, the two status checks form one condition: input is
		// skipped over UI, or outside GAME and REVIVE.
		if (EventSystem.current.IsPointerOverUIObject () || GameController.GetInstance().gameStatus != GameController.GameStatus.GAME && GameController.GetInstance().gameStatus != GameController.GameStatus.REVIVE) {
			return;
		}

		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				isDown = true;
				downTouchPosition = Input.GetTouch (0).position;
				downPosition = human.localPosition;
			} else if (isDown) {
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					Move (Input.GetTouch (0).position);
				}
			}
		}
	}

	private void Move(Vector3 p) {
		// Touch pixels divided by lossyScale.x become canvas units. For example, a 200-pixel drag
		// at scale 2 moves the runner 100 units.
		float dx = (p - downTouchPosition).x / GameController.GetInstance ().lossyScale.x;
		human.localPosition = downPosition + new Vector3 (dx, 0, 0);
	}

	public void Fall() {
		animator.SetBool ("fall", true);
	}

	public void Front() {
		animator.SetBool ("front", true);
	}

	public void ResetAni() {
		animator.SetBool ("front", false);
		animator.SetBool ("fall", false);
	}

	public void StopRun() {
		fog.gameObject.SetActive (false);
	}

	public void ContinueRun() {
		fog.gameObject.SetActive (true);
	}
}
