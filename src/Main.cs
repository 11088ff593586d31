/*
 * Runs the note puzzle and the world's decay. InstrumentKeyDown matches key numbers against three
 * four-note sequences, plays a chord sample or a wrong sound, and prompts the character. A
 * completed sequence starts a death for the flowers, sky or ground. Update then steps IDLE,
 * DYING_BEGIN (3 s), DYING (5 s) and back to IDLE, with the dying sound 2.6 s into DYING_BEGIN.
 * Each frame it also eases materials toward their target mixes and pulses the stars and karpanen.
 */
using UnityEngine;

public class Main : MonoBehaviour {

	const float DYING_WAITING_DURATION = 3.0f;
	const float TIME_BEFORE_DYING_SOUND = DYING_WAITING_DURATION - 0.4f;
	const float DYING_DURATION = 5.0f;
	const float MATERIAL_ANIMATION_DURATION = 4.0f;

	enum Thing {FLOWERS = 0, SKY, GROUND, NONE};

	public GameObject flowersRoot;
	public GameObject skyGO;
	public GameObject groundGO;

	public GameObject characterGO;

	public GameObject treesRoot;
	public GameObject starsRoot;
	public GameObject karpasetRoot;

	Thing thingDying = Thing.NONE;

	enum State {IDLE, DYING_BEGIN, DYING};
	State state = State.IDLE;
	float timer = 0.0f;
	/// <summary>
	/// Row of sequences currently being played; it is only read while sequenceLength is above zero.
	/// </summary>
	int chordIndex = -1;
	bool dyingSoundNeedsToBePlayed = false;
	
	/// <summary>
	/// Each row is one chord's key numbers in order. sequenceLength is the next column expected.
	/// </summary>
	int[,] sequences = new int[3,4];
	int sequenceLength = 0;
	/// <summary>
	/// Indexed by Thing and set once per thing, so each thing can die only once.
	/// </summary>
	bool[] thingsDead = new bool[4];

	AudioSource ambienceAudio;

	float ambienceVolume = 1.0f;

	float skyTargetMix = 1.0f;
	float skyCurrentMix = 1.0f;

	float groundTargetMix = 1.0f;
	float groundCurrentMix = 1.0f;

	float treesTargetMix = 1.0f;
	float treesCurrentMix = 1.0f;

	float starsAnimT = 0.0f;
	float groundAnimT = 0.0f;

	/// <summary>
	/// Eases 0..1 into 0..1 with flat ends: 0 gives 0, 0.5 gives 0.5 and 1 gives 1.
	/// </summary>
	float sinCurve(float t) {
		return 0.5f + 0.5f * Mathf.Sin((t-0.5f)*Mathf.PI);
	}
	
	// Use this for initialization
	void Start () {
		this.sequences[0,0] = 1;
		this.sequences[0,1] = 5;
		this.sequences[0,2] = 2;
		this.sequences[0,3] = 3;
		
		this.sequences[1,0] = 3;
		this.sequences[1,1] = 4;
		this.sequences[1,2] = 1;
		this.sequences[1,3] = 2;

		this.sequences[2,0] = 4;
		this.sequences[2,1] = 2;
		this.sequences[2,2] = 3;
		this.sequences[2,3] = 1;
		
		for(int i = 0; i < 4; i++) {
			this.thingsDead[i] = false;
		}

		// Requires a child named "Ambience" with an AudioSource.
		this.ambienceAudio = this.transform.Find("Ambience").GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update () {
		// The timer runs down in every state but is only compared during a death.
		this.timer -= Time.deltaTime;
		// The timer starts at 3, so this fires once it drops below 0.4, which is 2.6 s after
		// DYING_BEGIN begins.
		if(this.dyingSoundNeedsToBePlayed && this.timer < DYING_WAITING_DURATION - TIME_BEFORE_DYING_SOUND)
		{
			AudioSource dyingSound = this.transform.Find("DyingSound").GetComponent<AudioSource>();
			dyingSound.Play();
			this.dyingSoundNeedsToBePlayed = false;
		}

		switch(this.state)
		{
			case State.IDLE:
				// Volume changes by 1 per second and is clamped below, so the fade in IDLE or out
				// in DYING_BEGIN takes at most 1 s; DYING leaves it unchanged.
				this.ambienceVolume +=  Time.deltaTime;
				break;
			case State.DYING_BEGIN:
				this.ambienceVolume -=  Time.deltaTime;
				if(this.timer <= 0.0f) {
					switch(this.thingDying) {
					case Thing.FLOWERS:
						// Flower death also fades the trees' material mix.
						this.treesTargetMix = 0.0f;
						this.flowersRoot.GetComponent<KukkaAnimator>().Die();
						break;
					case Thing.SKY:
						this.skyTargetMix = 0.0f;
						break;
					case Thing.GROUND:
						this.groundTargetMix = 0.0f;
						break;
					}
					this.state = State.DYING;
					// Keys were locked for 3 + 5 - 1 = 7 s, so they reopen 1 s before IDLE
					// returns.
					this.timer = DYING_DURATION;
				}
				break;
			case State.DYING:
				if(this.timer <= 0.0f) {
					this.state = State.IDLE;
				}
				break;
		}

		this.ambienceVolume = Mathf.Clamp(this.ambienceVolume, 0.0f, 1.0f);
		this.ambienceAudio.volume = this.ambienceVolume;

		// Mixes only fall, at a quarter per second, so a full fade takes 4 s; nothing here raises
		// a target, so a faded layer stays faded.
		if(this.skyCurrentMix > this.skyTargetMix) {
			this.skyCurrentMix -= Time.deltaTime/MATERIAL_ANIMATION_DURATION;
		}
		this.skyCurrentMix = Mathf.Clamp(this.skyCurrentMix, 0.0f, 1.0f);
		float skyMixRamp = this.sinCurve(this.skyCurrentMix);
		this.skyGO.GetComponent<MeshRenderer>().material.SetVector("_Mix", new Vector4(skyMixRamp, 1.0f-skyMixRamp, 0.0f, 0.0f));

		this.starsAnimT += Time.deltaTime;
		if(this.starsAnimT > 6.0f) {
			this.starsAnimT -= 6.0f;
		}
		{
			float[] phases = new float[5];
			phases[0] = 3.0f;
			phases[1] = 4.0f;
			phases[2] = 1.0f;
			phases[3] = 2.0f;
			phases[4] = -1.0f;
			for(int i = 0; i < 5; i++) {
				float opac = 0.15f;
				if(phases[i] > 0.0f) {
					// The sine peaks at 1 when starsAnimT equals the phase. Only the part above
					// 0.95 counts, scaled to 0..1, so each star is near full opacity for about 0.6
					// s on either side of its phase second. Star5 stays at 0.15. Opacity is also
					// scaled by the sky ramp.
					float phaseT = Mathf.Max(Mathf.Sin((3.0f+this.starsAnimT - phases[i])/6.0f*Mathf.PI) - 0.95f, 0.0f)/0.05f;
					opac += phaseT * 0.85f;
				}
				opac *= skyMixRamp;
				GameObject star = this.starsRoot.transform.Find("Star"+(i+1)).gameObject;
				star.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, opac));
				// Every star shares one Time.time wobble, plus growth with brightness.
				float scale = 0.4f + 0.1f*Mathf.Sin(Time.time*1.87817f) + opac*0.2f;
				star.transform.localScale = new Vector3(scale, scale, scale);
			}
		}

		if(this.groundCurrentMix > this.groundTargetMix) {
			this.groundCurrentMix -= Time.deltaTime/MATERIAL_ANIMATION_DURATION;
		}
		this.groundCurrentMix = Mathf.Clamp(this.groundCurrentMix, 0.0f, 1.0f);
		float groundMixRamp = this.sinCurve(this.groundCurrentMix);
		this.groundGO.GetComponent<MeshRenderer>().material.SetVector("_Mix", new Vector4(groundMixRamp, 1.0f-groundMixRamp, 0.0f, 0.0f));

		Vector4 flowersMix = new Vector4(groundMixRamp, 1.0f-groundMixRamp, 0.0f, 0.0f);
		foreach (Transform childTransform in this.flowersRoot.transform) {
    		// Flowers follow the ground mix; child 1 of each flower must have a
    		// SkinnedMeshRenderer.
    		childTransform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().material.SetVector("_Mix", flowersMix);
		}

		this.groundAnimT += Time.deltaTime;
		if(this.groundAnimT > 6.0f) {
			this.groundAnimT -= 6.0f;
		}
		{
			float[] phases = new float[5];
			phases[0] = 4.0f;
			phases[1] = 2.0f;
			phases[2] = 3.0f;
			phases[3] = 1.0f;
			phases[4] = -1.0f;
			for(int i = 0; i < 5; i++) {
				float opac = 0.2f;
				if(phases[i] > 0.0f) {
					// The threshold of 0.7 widens the glow to about 1.5 s either side of the
					// phase, peaking at opacity 1.0.
					float phaseT = Mathf.Max(Mathf.Sin((3.0f+this.groundAnimT - phases[i])/6.0f*Mathf.PI) - 0.7f, 0.0f)/0.3f;
					opac += phaseT * 0.8f;
				}
				opac *= groundMixRamp;
				GameObject karpanen = this.karpasetRoot.transform.Find("karpanen"+(i+1)).gameObject;
				karpanen.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(0.8f, 0.55f, 0.0f, opac));
			}
		}

		if(this.treesCurrentMix > this.treesTargetMix) {
			this.treesCurrentMix -= Time.deltaTime/MATERIAL_ANIMATION_DURATION;
		}
		this.treesCurrentMix = Mathf.Clamp(this.treesCurrentMix, 0.0f, 1.0f);
		float treesMixRamp = this.sinCurve(this.treesCurrentMix);

		{
			Vector4 treesMix = new Vector4(treesMixRamp, 1.0f-treesMixRamp, 0.0f, 0.0f);
			foreach (Transform tree in this.treesRoot.transform) {
				tree.GetChild(0).gameObject.GetComponent<MeshRenderer>().material.SetVector("_Mix", treesMix);
			}
		}
	}
	
	/// <summary>
	/// Example: keys 3, 4, 1, 2 pick row 1 on the 3, then advance; on the fourth correct press the
	/// sky starts dying. The first note must be 1, 4 or 3, so 2 or 5 first is wrong.
	/// </summary>
	public void InstrumentKeyDown(int index) {
		Debug.Log("InstrumentKeyDown " + index);
		bool correct = false;
		Thing thing = Thing.NONE;
		if(this.sequenceLength == 0)
		{
			if(index == this.sequences[0,0]) {
				correct = true;
				this.chordIndex = 0;
				this.sequenceLength = 1;
			} else if(index == this.sequences[1,0]) {
				correct = true;
				this.chordIndex = 1;
				this.sequenceLength = 1;
			} else if(index == this.sequences[2,0]) {
				correct = true;
				this.chordIndex = 2;
				this.sequenceLength = 1;
			}
		}
		else
		{
			correct = this.sequences[this.chordIndex,this.sequenceLength] == index;
			// The fourth press always resets the sequence, right or wrong; an earlier wrong note
			// also resets it.
			if(this.sequenceLength == 3) {
				this.sequenceLength = 0;
				if(correct) {
					switch(this.chordIndex) {
					case 0:
						thing = Thing.FLOWERS;
						break;
					case 1:
						thing = Thing.SKY;
						break;
					case 2:
						thing = Thing.GROUND;
						break;
					}
				}
			} else if(correct) {
				this.sequenceLength++;
			} else {
				this.sequenceLength = 0;
			}
		}
		AudioSource source = null;
		if(correct) {
			// Needs children named "SA", "SB" or "SC" followed by the key number.
			switch(this.chordIndex) {
			case 0:
				source = this.transform.Find("SA"+index).GetComponent<AudioSource>();
				break;
			case 1:
				source = this.transform.Find("SB"+index).GetComponent<AudioSource>();
				break;
			case 2:
				source = this.transform.Find("SC"+index).GetComponent<AudioSource>();
				break;
			}
			Debug.Log("InstrumentKeyDown playing chord " + this.chordIndex + " key " + index);
		} else {
			source = this.transform.Find("SWrong").GetComponent<AudioSource>();
			Debug.Log("InstrumentKeyDown wrong");
			// A wrong note locks all keys for 1 s.
			this.StartKeysCooldown(1.0f);
		}
		source.Play();

		// The character reacts to every press, right or wrong.
		this.characterGO.GetComponent<LuurankoController>().OnPlayingNote();

		// Completing a sequence whose thing is already dead only plays the notes.
		if(thing != Thing.NONE && this.thingsDead[(int)thing] == false) {
			this.thingsDead[(int)thing] = true;
			this.timer = DYING_WAITING_DURATION;
			this.state = State.DYING_BEGIN;
			this.thingDying = thing;
			this.dyingSoundNeedsToBePlayed = true;
			this.StartKeysCooldown(DYING_WAITING_DURATION + DYING_DURATION - 1.0f);
		}
	}

	void StartKeysCooldown(float duration) {
		for(int i = 1; i <= 5; i++) {
			// Requires children InstrumentKey1 to InstrumentKey5.
			GameObject key = this.transform.Find("InstrumentKey"+i).gameObject;
			key.GetComponent<InstrumentKey>().StartCooldown(duration);
		}
	}
}
