// Stand-in for Unity's Camera: holds its settings; an orthographic projection maps screen, viewport and world points, written from src/'s calls.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? aspectSet;

		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		public float aspect
		{
			get { return aspectSet ?? Screen.width * rect.width / (Screen.height * rect.height); }
			set { aspectSet = value; }
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		/// <summary>
		/// Always an orthographic mapping here. Unity projects with perspective unless the camera
		/// is set to orthographic.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / (2 * orthographicSize * aspect) + 0.5f, l.y / (2 * orthographicSize) + 0.5f, l.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float vx = (s.x / Screen.width - rect.x) / rect.width, vy = (s.y / Screen.height - rect.y) / rect.height;
			Vector3 l = new Vector3((vx - 0.5f) * 2 * orthographicSize * aspect, (vy - 0.5f) * 2 * orthographicSize, s.z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.rotation * Vector3.forward);
		}
	}
}
