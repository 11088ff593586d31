/*
 * Chooses the animation on child 0 from a small state machine. NavMeshAgent speed above 1 gives
 * MOVING, and slowing down from MOVING gives IDLE. OnPlayingNote forces PLAYING, and PLAYING or
 * LAUGHING fall back to IDLE once their clip stops. state is the requested state and activeState
 * the one whose clip was started; a clip starts only when they differ.
 */
using UnityEngine;

public class LuurankoController : MonoBehaviour {

	enum State {NONE = 0, IDLE, MOVING, PLAYING, LAUGHING };
	
	State state = State.IDLE;
	/// <summary>
	/// Defaults to NONE, so the first Update always starts a clip.
	/// </summary>
	State activeState;

	const float CROSSFADE_TIME_TO_IDLE = 0.6f;
	const float CROSSFADE_TIME_TO_MOVING = 0.5f;
	const float CROSSFADE_TIME_TO_PLAYING = 0.5f;
	const float CROSSFADE_TIME_TO_LAUGHING = 0.5f;

	Animation anim;
	
	// Use this for initialization
	void Start () {
		this.anim = this.transform.GetChild (0).GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 velocity = this.GetComponent<NavMeshAgent>().velocity;
		float speed = Vector3.Magnitude(velocity);
		// Movement overrides every other state, including an unfinished PLAYING.
		if(speed > 1.0f) {
			state = State.MOVING;
		} else if(this.state == State.MOVING) {
			this.state = State.IDLE;
		}

		if(this.activeState != this.state) {
			this.activeState = this.state;
			switch(this.activeState) {
			case State.IDLE:
				if (this.anim.isPlaying) {
					this.anim.CrossFade ("idle", CROSSFADE_TIME_TO_IDLE);
				} else {
					this.anim.Play("idle");
				}
				break;
			case State.MOVING:
				if (this.anim.isPlaying) {
					this.anim.CrossFade ("move", CROSSFADE_TIME_TO_MOVING);
				} else {
					this.anim.Play("move");
				}
				break;
			case State.PLAYING:
				// Play is used when "playnote" is already running or nothing plays; cross-fading
				// only blends out of a different clip.
				if (this.anim.IsPlaying("playnote") || !this.anim.isPlaying) {
					this.anim.Play ("playnote");
				} else {
					this.anim.CrossFade ("playnote", CROSSFADE_TIME_TO_PLAYING);
				}
				break;
			case State.LAUGHING:
				if (this.anim.isPlaying) {
					this.anim.CrossFade ("laugh", CROSSFADE_TIME_TO_LAUGHING);
				} else {
					this.anim.Play ("laugh");
				}
				break;
			}
		} else {
			switch(this.activeState) {
			case State.PLAYING:
				// This branch runs only on frames after the clip was started, so the check sees
				// the clip already running.
				if(!this.anim.IsPlaying("playnote")) {
					this.state = State.IDLE;
				}
				break;
			case State.LAUGHING:
				if(!this.anim.IsPlaying("laugh")) {
					this.state = State.IDLE;
				}
				break;
			}
		}
	}

	public void OnPlayingNote() {
		this.state = State.PLAYING;
		// Clearing activeState forces the start branch to run again even if already PLAYING, so
		// every note triggers "playnote".
		this.activeState = State.NONE;
	}
}
