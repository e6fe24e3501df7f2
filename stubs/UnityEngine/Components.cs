// Stand-in for Unity: animators, sounds, lights, renderers and the assets they hold.
namespace UnityEngine
{
	public class Animator : Component
	{
		public Dictionary<string, (string state, float length)> controller = new();
		string state = "Idle", trigger;
		float remaining;

		public void SetTrigger(string name) => trigger = name;

		/// <summary>
		/// These parameter setters do nothing and GetLayerIndex always gives 0 in this stub, unlike
		/// Unity, which stores the parameters and looks the layer up by name.
		/// </summary>
		public void SetFloat(string name, float value) { }
		public void SetBool(string name, bool value) { }
		public int GetLayerIndex(string layerName) => 0;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

		internal override void Advance()
		{
			if (state == "Idle" && trigger != null && controller.TryGetValue(trigger, out var entered))
			{
				(state, remaining) = entered;
				trigger = null;
			}
			else if ((remaining -= Engine.step) <= 0)
			{
				state = "Idle";
			}
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string state;

		internal AnimatorStateInfo(string state) => this.state = state;

		public bool IsName(string name) => name == state;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			time = 0;
			isPlaying = true;
		}

		internal override void Advance()
		{
			if (isPlaying && (time += Engine.step) >= clip.length) isPlaying = false;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class Light : Component
	{
		public float intensity;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Material : Object
	{
		public Color color;
		public Texture mainTexture;
	}

	public class Texture : Object { }

	public class Sprite : Object { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
