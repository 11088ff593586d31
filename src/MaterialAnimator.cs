/*
 * Swings targetModel's _Mix between its two inputs every frame, one full cycle every π seconds,
 * writing the ramp and its complement.
 */
using UnityEngine;

public class MaterialAnimator : MonoBehaviour {

	public GameObject targetModel;

	// Update is called once per frame
	void Update () {
		float t = Time.time*2.0f;
		float ramp = Mathf.Sin(t)*0.5f+0.5f;
		Vector4 mix = new Vector4(ramp, 1.0f-ramp, 0.0f, 0.0f);
		MeshRenderer renderer = targetModel.GetComponent<MeshRenderer> ();
		renderer.material.SetVector("_Mix", mix);
	}
}
