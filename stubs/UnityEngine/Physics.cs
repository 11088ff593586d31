// A stand-in for the Unity engine: the camera's rays, a raycast against the ground's plane, and agents that
// walk in a straight line. No real physics or navigation.
using System;

namespace UnityEngine {

	// A perspective camera at its object's position looking along +z, with no rotation and 60 degrees of vertical field of view.
	public class Camera : Component {
		public static Camera main {
			get {
				foreach (GameObject gameObject in Engine.objects) {
					Camera camera = gameObject.GetComponent<Camera>();
					if (camera != null) {
						return camera;
					}
				}
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) {
			float height = (float)Math.Tan(Math.PI / 6.0);
			float width = height * Screen.width / Screen.height;
			Vector3 direction = new Vector3((2.0f * position.x / Screen.width - 1.0f) * width, (2.0f * position.y / Screen.height - 1.0f) * height, 1.0f);
			return new Ray(this.transform.position, direction);
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction * (1.0f / Vector3.Magnitude(direction));
		}
	}

	public struct RaycastHit {
		public Vector3 point;
	}

	public static class Physics {
		// The nearest point within maxDistance where the ray meets the horizontal plane through an object whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (GameObject gameObject in Engine.objects) {
				float distance = (gameObject.transform.position.y - ray.origin.y) / ray.direction.y;
				if ((layerMask & 1 << gameObject.layer) != 0 && distance >= 0.0f && distance <= maxDistance) {
					maxDistance = distance;
					hitInfo.point = ray.origin + ray.direction * distance;
					hit = true;
				}
			}
			return hit;
		}
	}

	public class NavMeshAgent : Component {
		float speed = 3.5f;
		public Vector3 velocity;
		Vector3 destination;
		bool walking;

		public bool SetDestination(Vector3 target) {
			this.destination = target;
			this.walking = true;
			return true;
		}

		internal override void Run() {
			Vector3 way = this.destination - this.transform.position;
			float distance = Vector3.Magnitude(way);
			if (this.walking && distance > this.speed * Time.deltaTime) {
				this.velocity = way * (this.speed / distance);
				this.transform.position += this.velocity * Time.deltaTime;
			} else if (this.walking) {
				this.transform.position = this.destination;
				this.walking = false;
				this.velocity = new Vector3();
			}
		}
	}
}
