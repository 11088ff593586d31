/*
 * When the left button goes down above the bottom fifth of the screen, casts a ray from the main
 * camera up to 100 units against layer 10 only and sends hahmo's NavMeshAgent to the hit point.
 */
using UnityEngine;

public class Interactions : MonoBehaviour {

	public GameObject hahmo;

	// Update is called once per frame
	void Update () {
		float mouseYPercent = Input.mousePosition.y/Screen.height;
		if(mouseYPercent > 0.2 && Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 100.0f, 1<<10)) {
				NavMeshAgent agent = this.hahmo.GetComponent<NavMeshAgent>();
				agent.SetDestination(hit.point);
			}
		}
	}
}
