// Stand-in for Unity's UI: the slider, image and text components the scripts read and write.
namespace UnityEngine.UI
{
	public class Slider : Component
	{
		/// <summary>
		/// No clamp to the slider's range, unlike Unity.
		/// </summary>
		public float value;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Text : Component
	{
		public string text;
	}
}
