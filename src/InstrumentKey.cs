/*
 * A clickable key that reports its keyNumber to the Main component on its parent object and shows
 * press feedback. A click starts a 0.4 s press animation, and Main can lock every key through
 * StartCooldown. Each frame, both values lower the material's _Multiplier and push the key along
 * z. Clicks are ignored while either value is above zero.
 */
using UnityEngine;

public class InstrumentKey : MonoBehaviour {

	public int keyNumber;
	private float keyDownAnimation;
	private Vector3 initialPosition;
	private float cooldownTimer;
	const float ANIMATION_DURATION = 0.4f;

	// Use this for initialization
	void Start () {
		this.initialPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		this.keyDownAnimation -= Time.deltaTime/ANIMATION_DURATION;
		if(this.keyDownAnimation < 0.0f) {
			this.keyDownAnimation = 0.0f;
		}
		this.cooldownTimer -= Time.deltaTime;
		this.cooldownTimer = Mathf.Max(this.cooldownTimer, 0.0f);

		// Example: right after a click (animation 1, no cooldown) this is 1 - 0.7 = 0.3, so the
		// key sits (0.3 - 1) * 0.5 = -0.35 along z. The 0.15 floor limits the offset to -0.425.
		float translucency = Mathf.Max(1.0f - 0.7f*this.keyDownAnimation - this.cooldownTimer*0.7f, 0.15f);
		this.GetComponent<MeshRenderer>().material.SetVector("_Multiplier", new Vector4(translucency, 0.0f, 0.0f, 0.0f));
		this.transform.position = this.initialPosition + new Vector3(0.0f, 0.0f, (translucency-1.0f)*0.5f);
	}

	void OnMouseDown() {
		if(this.keyDownAnimation <= 0.0f && this.cooldownTimer <= 0.0f) {
			this.keyDownAnimation = 1.0f;
			// The parent object must carry Main, or this lookup fails on every accepted click.
			GameObject parent = this.transform.parent.gameObject;
			parent.GetComponent<Main>().InstrumentKeyDown(this.keyNumber);
		}
	}

	public void StartCooldown(float duration) {
		this.cooldownTimer = duration;
	}
}
