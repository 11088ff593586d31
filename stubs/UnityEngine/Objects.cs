// A stand-in for the Unity engine: game objects, their components and their transforms.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class GameObject {
		public string name;
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			this.transform = this.AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component component in this.components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			this.components.Add(component);
			return component;
		}
	}

	public class Component {
		public GameObject gameObject;

		public Transform transform {
			get { return this.gameObject.transform; }
		}

		public Renderer renderer {
			get { return this.GetComponent<Renderer>(); }
		}

		public T GetComponent<T>() where T : Component {
			return this.gameObject.GetComponent<T>();
		}

		// What the engine does with this component in every frame, after the scripts' Update.
		internal virtual void Run() {
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	// A position is a plain world position: moving a parent moves nothing else.
	public class Transform : Component, IEnumerable {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);
		Transform parentTransform;
		List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return this.parentTransform; }
			set {
				this.parentTransform = value;
				value.children.Add(this);
			}
		}

		public int childCount {
			get { return this.children.Count; }
		}

		public Transform GetChild(int index) {
			return this.children[index];
		}

		public Transform Find(string name) {
			return this.children.Find(child => child.gameObject.name == name);
		}

		public IEnumerator GetEnumerator() {
			return this.children.GetEnumerator();
		}
	}
}
