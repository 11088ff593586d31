// A stand-in for the Unity engine: its frame, time, mouse, screen and log. Its state is static, as Unity's is.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		static GameObject pressed;

		public static void NewScene() {
			objects.Clear();
			Time.time = 0.0f;
			Input.mousePosition = new Vector3();
		}

		// A left mouse press at a screen point, on the object under it or on none, for the next frame.
		public static void Press(Vector3 screenPoint, GameObject target) {
			Input.mousePosition = screenPoint;
			Input.pressed = true;
			pressed = target;
		}

		public static void Frame() {
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour script in Components().OfType<MonoBehaviour>().Where(script => !script.started)) {
				script.started = true;
				Send(script, "Start");
			}
			Send(Components(), "FixedUpdate");
			if (pressed != null) {
				Send(pressed.components, "OnMouseDown");
			}
			Send(Components(), "Update");
			foreach (Component component in Components()) {
				component.Run();
			}
			Send(Components(), "LateUpdate");
			Input.pressed = false;
			pressed = null;
		}

		static IEnumerable<Component> Components() {
			return objects.SelectMany(gameObject => gameObject.components);
		}

		// Calls the scripts' methods by name, as Unity does.
		static void Send(IEnumerable<Component> components, string message) {
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>()) {
				Send(script, message);
			}
		}

		static void Send(MonoBehaviour script, string message) {
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}

	public static class Time {
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime = 0.02f;
		public static float time;
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool pressed;

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && pressed;
		}
	}

	public static class Screen {
		public static int width = 800;
		public static int height = 600;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}
}
