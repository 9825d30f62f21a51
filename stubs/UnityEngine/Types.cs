// Stand-in for the Unity engine (UnityEngine): values, time, input, screen, saved preferences,
// camera, sound, particles, 2D colliders and textures, with only the members the game calls.
// Nothing is drawn or played: sound and URLs print, the camera only maps screen and world.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static float Distance(Vector2 a, Vector2 b)
		{
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		internal static float Mathf01(float t)
		{
			return t < 0 ? 0 : t > 1 ? 1 : t;
		}
	}

	public struct Quaternion
	{
		/// <summary>
		/// No fields, so identity holds no rotation here, unlike Unity, where identity is (0, 0, 0,
		/// 1).
		/// </summary>
		public static Quaternion identity = new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp(Color x, Color y, float t)
		{
			t = Vector3.Mathf01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public enum KeyCode
	{
		Escape
	}

	public enum TextureFormat
	{
		RGB24
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	/// <summary>What the player holds or presses; the start feeds it between frames.</summary>
	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();
		public static bool mouseHeld;
		public static Vector3 mousePosition;
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		/// <summary>
		/// Ignores the button and reports mouseHeld for any, unlike Unity, which answers for the
		/// given button only.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return mouseHeld;
		}

		/// <summary>
		/// True for as long as the key stays in keysDown, whereas Unity's GetKeyDown is true only
		/// in the frame the key went down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}
	}

	public static class Screen
	{
		public static int width = 480, height = 800;

		/// <summary>
		/// Gives the window size, unlike Unity, where currentResolution is the display's
		/// resolution, which can differ in windowed mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	/// <summary>Values kept in a file in the working folder, so they last from one start to the next.</summary>
	public static class PlayerPrefs
	{
		const string File = "ProjectJ.prefs";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return values;
			}
		}

		public static int GetInt(string key)
		{
			return Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
		}

		public static float GetFloat(string key)
		{
			return Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Only this call writes the file here; Unity also writes preferences when the application
		/// quits, which Application.Quit in this stub does not do.
		/// </summary>
		public static void Save()
		{
			System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll()
		{
			values = new Dictionary<string, string>();
			System.IO.File.Delete(File);
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static bool quitting;

		public static void OpenURL(string url)
		{
			Debug.Log("open URL: " + url);
		}

		/// <summary>Sends OnApplicationQuit, then destroys every object; prefabs (inactive) go last.</summary>
		public static void Quit()
		{
			GameObject[] active = Engine.objects.Where(o => o.activeInHierarchy).ToArray();
			foreach (GameObject go in active)
				Engine.Send(go, "OnApplicationQuit");
			foreach (GameObject go in active.Concat(Engine.objects.ToArray()))
				Engine.Kill(go);
			quitting = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	/// <summary>An orthographic camera: maps screen pixels (0,0 bottom left) to world units and back.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor;

		public static Camera main
		{
			get { return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(); }
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / HalfWidth + 1) * Screen.width / 2, ((p.y - c.y) / orthographicSize + 1) * Screen.height / 2, p.z - c.z);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
			Debug.Log("sound: " + (clip ? clip.name : "(no clip)"));
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public float startSize;
	}

	/// <summary>A box trigger centred on its object.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);

		internal bool Overlaps(Collider2D other)
		{
			Vector3 a = transform.position, b = other.transform.position;
			return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
		}

		internal bool Contains(Vector3 p)
		{
			Vector3 a = transform.position;
			return Math.Abs(a.x - p.x) * 2 <= size.x && Math.Abs(a.y - p.y) * 2 <= size.y;
		}
	}

	public static class Physics2D
	{
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			// Passing false does nothing here, while Unity lets the two layers collide again.
			if (ignore)
			{
				Engine.ignoredLayers.Add((layer1, layer2));
				Engine.ignoredLayers.Add((layer2, layer1));
			}
		}
	}

	/// <summary>With no renderer, the screen read back is the camera's background colour.</summary>
	public class Texture2D : Object
	{
		public int width, height;
		Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color background = Camera.main ? Camera.main.backgroundColor : new Color(0, 0, 0);
			for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
				for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
					pixels[y * width + x] = background;
		}

		// Uploads the pixels to the graphics card; there is none here.
		public void Apply()
		{
		}
	}
}
