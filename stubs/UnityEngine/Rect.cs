// Stand-in for UnityEngine.Rect (part of the plain stand-in of the Unity engine): an axis-aligned 2D
// rectangle given by its corner (x, y), width and height.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }
	}
}
