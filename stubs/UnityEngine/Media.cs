// A stand-in for the Unity engine: animation clips that run by name and time, sound that is printed by name,
// and renderers whose materials keep the values set on them. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Animation : Component {
		Dictionary<string, (float length, bool loop)> clips = new Dictionary<string, (float length, bool loop)>();
		float clipTime;
		public string lastClip;
		public bool isPlaying;

		public void AddClip(string name, float length, bool loop) {
			this.clips[name] = (length, loop);
		}

		public bool IsPlaying(string name) {
			return this.isPlaying && this.lastClip == name;
		}

		/// <summary>
		/// This always returns true, even for a clip that was never added, where Unity gives false.
		/// </summary>
		public bool Play(string animation) {
			this.lastClip = animation;
			this.clipTime = 0.0f;
			this.isPlaying = true;
			return true;
		}

		/// <summary>
		/// This stub ignores fadeLength and switches at once, where Unity blends over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) {
			if (!this.IsPlaying(animation)) {
				this.Play(animation);
			}
		}

		internal override void Run() {
			this.clipTime += Time.deltaTime;
			if (this.isPlaying && !this.clips[this.lastClip].loop && this.clipTime >= this.clips[this.lastClip].length) {
				this.isPlaying = false;
			}
		}
	}

	public class AudioSource : Component {
		public float volume = 1.0f;

		public void Play() {
			Console.WriteLine("sound " + this.gameObject.name);
		}
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
	}

	public class Material {
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public void SetVector(string name, Vector4 vector) {
			this.properties[name] = vector;
		}

		public Vector4 GetVector(string name) {
			return (Vector4)this.properties[name];
		}

		public void SetColor(string name, Color color) {
			this.properties[name] = color;
		}

		public Color GetColor(string name) {
			return (Color)this.properties[name];
		}
	}
}
