/*
 * Drives the Animation of children kukka1 to kukka5. Until Die is called, a 9 s loop cross-fades
 * each flower with a positive phase into "puzzlehuojunta" from its phase second to 3 s later, then
 * back to "normihuojunta". After Die, that loop stops, and every 0.8 s the next child by hierarchy
 * index plays "kuolema" until all children have played it.
 */
using UnityEngine;

public class KukkaAnimator : MonoBehaviour {

	private bool dyingFlag = false;
	private int dyingCounter = 0;
	private float dyingTimer = 0.0f;

	private float puzzleTimer = 0.0f;
	private bool[] animFlags;
	private float[] phases;

	// Use this for initialization
	void Start () {
		for( int i = 1; i <= 5; i++) {
			GameObject kukka = this.transform.Find("kukka"+i).gameObject;
			Animation anim = kukka.GetComponent<Animation>();
			anim.Play("normihuojunta");
		}
		this.animFlags = new bool[5];
		for( int i = 0; i < 5; i++) {
			this.animFlags[i] = false;
		}
		this.phases = new float[5];
		this.phases[0] = 1.0f;
		this.phases[1] = 3.0f;
		this.phases[2] = 4.0f;
		// A negative phase is skipped by the loop in Update, so kukka4 keeps "normihuojunta".
		this.phases[3] = -1.0f;
		this.phases[4] = 2.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Dying walks children by index with GetChild, not by name, so hierarchy order sets which
		// flower dies first.
		if(this.dyingFlag && this.dyingCounter < this.transform.childCount) {
			this.dyingTimer += Time.deltaTime;
			if(this.dyingTimer > 0.8f) {
				// Subtracting 0.8 instead of resetting keeps the spacing even when frames
				// overshoot.
				this.dyingTimer -= 0.8f;
				Animation anim = this.transform.GetChild(this.dyingCounter).gameObject.GetComponent<Animation>();
				anim.Play("kuolema");
				this.dyingCounter++;
			}
		}

		if(!this.dyingFlag) {
			this.puzzleTimer += Time.deltaTime;
			if(this.puzzleTimer >= 9.0f) {
				this.puzzleTimer = 0.0f;
			}
			for( int i = 0; i < 5; i++) {
				if(this.phases[i] > 0.0f) {
					Animation anim = this.transform.Find("kukka"+(i+1)).gameObject.GetComponent<Animation>();
					// Example: phase 3 plays "puzzlehuojunta" while the loop timer is between 3
					// and 6 s and returns after 6. animFlags makes each CrossFade fire once per
					// change instead of every frame.
					if(this.puzzleTimer > this.phases[i] + 3.0f) {
						if(this.animFlags[i]) {
							anim.CrossFade("normihuojunta", 0.5f);
							this.animFlags[i] = false;
						}
					} else if(this.puzzleTimer > this.phases[i] && !this.animFlags[i]) {
						this.animFlags[i] = true;
						anim.CrossFade("puzzlehuojunta", 0.5f);
					}
				}
			}
		}
	}

	public void Die() {
		Debug.Log("Flowers die");
		this.dyingFlag = true;
	}
}
