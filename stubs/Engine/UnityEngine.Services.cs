// Stand-in for the Unity engine's services (UnityEngine): time, input, cameras and rays, platform,
// settings store, resources, sound device and log. State a device would give is set by the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime = 1f / 60f;
		public static float time;
		/// <summary>
		/// Mirrors time here; in Unity it is real time since startup, apart from time and time
		/// scale.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition;
		public static bool[] mouseButtons = new bool[3];
		public static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetMouseButton(int button) { return mouseButtons[button]; }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}
	}

	public static class Screen
	{
		public static int width = 1136;
		public static int height = 640;
	}

	/// <summary>
	/// An orthographic camera whose view centre sits viewCenterOffset from its position.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public Vector2 viewCenterOffset;

		float _HalfWidth() { return orthographicSize * Screen.width / Screen.height; }
		Vector3 _Center() { return transform.position + (Vector3)viewCenterOffset; }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 c = _Center();
			float x = c.x + (position.x / Screen.width - 0.5f) * 2f * _HalfWidth();
			float y = c.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
			return new Ray(new Vector3(x, y, c.z), new Vector3(0, 0, 1));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = _Center();
			return new Vector3((position.x - c.x) / (2f * _HalfWidth()) + 0.5f, (position.y - c.y) / (2f * orthographicSize) + 0.5f, position.z - c.z);
		}
	}

	/// <summary>A box collider: size in world units around the object's position.</summary>
	public class Collider : Behaviour
	{
		public Vector3 size = Vector3.one;

		internal bool _Under(Vector3 point)
		{
			Vector3 p = transform.position;
			return gameObject.activeInHierarchy && Math.Abs(point.x - p.x) <= size.x / 2 && Math.Abs(point.y - p.y) <= size.y / 2;
		}
	}

	public class Collider2D : Collider { }

	public struct RaycastHit
	{
		public Collider collider;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		// The nearest active collider under the ray's x,y, ahead of its origin within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.MaxValue, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c is Collider2D || (layerMask & (1 << c.gameObject.layer)) == 0 || !c._Under(ray.origin))
					continue;
				// The ray's direction is ignored: a collider counts when its box covers the
				// origin's x,y and it sits ahead along z, while Unity casts along the direction.
				float distance = c.transform.position.z - ray.origin.z;
				if (distance < 0 || distance > maxDistance || distance >= best)
					continue;
				best = distance;
				hit.collider = c;
			}
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			// Direction and distance are ignored and the first collider found over the origin is
			// returned, where Unity returns the nearest hit along the ray.
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c._Under(origin))
				{
					hit.collider = c;
					break;
				}
			}
			return hit;
		}
	}

	public static class LayerMask
	{
		static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "WorldMap" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(s_layers, layerName); }
	}

	public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer, WP8Player }

	public enum SystemLanguage { English, Portuguese }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName = string.Empty;

		public static bool isEditor
		{
			get { return platform == RuntimePlatform.WindowsEditor; }
		}

		/// <summary>
		/// Only records the name; no scene loads, unlike Unity.
		/// </summary>
		public static void LoadLevel(string levelName) { loadedLevelName = levelName; }
	}

	public static class SystemInfo
	{
		static readonly string s_id = Guid.NewGuid().ToString("N");

		public static string deviceUniqueIdentifier { get { return s_id; } }
	}

	/// <summary>In-memory settings store.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return s_values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return s_values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static void DeleteAll() { s_values.Clear(); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object { }

	public static class Resources
	{
		// Reads Resources/<path>.csv beside the program; null when there is none.
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".csv");
			if (!File.Exists(file))
				return null;
			TextAsset asset = new TextAsset();
			asset.name = path;
			asset.text = File.ReadAllText(file);
			// Only a TextAsset is made, so any other requested type gives null, where Unity loads
			// an asset of that type.
			return asset as T;
		}

		public static void UnloadUnusedAssets() { }
	}

	public class AudioClip : Object { }

	/// <summary>The sound device: remembers what it was told to play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public List<string> played = new List<string>();

		public void Play()
		{
			played.Add(clip.name);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}
}
