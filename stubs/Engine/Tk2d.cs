// Stand-in for the tk2d camera: an orthographic camera set by pixels per meter at a native
// resolution of 1136 x 640, its view anchored at the lower left of the native view.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public class Settings
	{
		internal Camera m_camera;
		float m_pixelsPerMeter = 100f;

		public Rect rect = new Rect(0, 0, 1, 1);

		public float orthographicPixelsPerMeter
		{
			get { return m_pixelsPerMeter; }
			set
			{
				m_pixelsPerMeter = value;
				m_camera.orthographicSize = 320f / value;
			}
		}
	}

	Settings m_settings;

	public Settings CameraSettings
	{
		get
		{
			if (m_settings == null)
			{
				m_settings = new Settings();
				m_settings.m_camera = camera;
				m_settings.orthographicPixelsPerMeter = 100f;
			}
			return m_settings;
		}
	}

	public Camera camera
	{
		get
		{
			Camera c = GetComponent<Camera>();
			if (c == null)
			{
				c = gameObject.AddComponent<Camera>();
				c.viewCenterOffset = new Vector2(5.68f, 3.2f);
			}
			return c;
		}
	}

	public Camera ScreenCamera { get { return camera; } }
}
