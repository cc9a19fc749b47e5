/*
 * Stand-in of UnityEngine.UI, not Unity itself: Text and Image only hold what they would draw.
 */
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = string.Empty;
	}

	public class Image : Component
	{
		public bool enabled = true;
		public Color color = Color.white;
	}
}
