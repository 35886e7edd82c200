/*
 * Loops the named animation clip and ties its playback speed to the player's throttle.
 */
using UnityEngine;
using ParkingGame;

[RequireComponent(typeof(Animation))]
public class WignAnim : MonoBehaviour
{
	public float maxSpeedAnim = 1.2f;
	public string animName = "wing";
	
	private float animSpeed;
	private float thro;

	Animation anim;

	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<Animation> ();
		anim.wrapMode = WrapMode.Loop;

		if (anim.isPlaying == false) {
			anim.CrossFade (animName, 0.2f);
		}
	}

	void OnEnable ()
	{
		// Re-running Start on each enable restarts the looping clip after the object is
		// reactivated.
		Start ();
	}

	void Update ()
	{
		thro = PlayerInput.Instance.Throttle;

		// Above 0.1 throttle the speed eases toward twice the throttle by a factor of half of
		// deltaTime each frame; otherwise it snaps to 0.5. Example: throttle 0.5 aims at 1.0, and
		// the clamp keeps the result between 0.5 and maxSpeedAnim.
		if (thro > 0.1f) {
			animSpeed = Mathf.Lerp (animSpeed, thro * 2, Time.deltaTime * 0.5f);
		} else {
			animSpeed = 0.5f;
		}
		animSpeed = Mathf.Clamp (animSpeed, 0.5f, maxSpeedAnim);

		anim [animName].speed = animSpeed;
	}
}
