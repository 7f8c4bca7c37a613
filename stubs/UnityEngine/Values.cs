// Stand-in of the Unity engine: maths, time, input, saved preferences, the camera, and the parts
// that Unity would draw, held here as plain values. Not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }

		public float this[int i]
		{
			// Any index other than 0 or 1 reads or writes z here, unlike Unity, which throws for
			// an index outside 0 to 2.
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}

		public static Vector3 Normalize(Vector3 v) { return v.magnitude > 1e-5f ? v / v.magnitude : zero; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
		public static Vector3 operator /(Vector3 v, float f) { return new Vector3(v.x / f, v.y / f, v.z / f); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity { get { return new Quaternion { w = 1f }; } }

		/// <summary>Degrees about z, then x, then y, as Unity turns.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			float r = MathF.PI / 360f;
			float cx = MathF.Cos(x * r), sx = MathF.Sin(x * r), cy = MathF.Cos(y * r), sy = MathF.Sin(y * r), cz = MathF.Cos(z * r), sz = MathF.Sin(z * r);
			return new Quaternion
			{
				w = cy * cx * cz + sy * sx * sz,
				x = cy * sx * cz + sy * cx * sz,
				y = sy * cx * cz - cy * sx * sz,
				z = cy * cx * sz - sy * sx * cz
			};
		}
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
		public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	/// <summary>
	/// These values simply count 0 to 7 in this order, unlike Unity's key codes, so Mouse0 + button
	/// in Input matches a listed key only for button 0, where Unity has a code for each mouse
	/// button.
	/// </summary>
	public enum KeyCode { Space, A, D, W, LeftArrow, RightArrow, UpArrow, Mouse0 }

	/// <summary>Fed by the host between frames; a press or release shows for the next frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed ? held.Add(key) : held.Remove(key)) (pressed ? down : up).Add(key);
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>Floats kept in a plain text file, one "key=value" a line, written on every change.</summary>
	public static class PlayerPrefs
	{
		static string file = "playerprefs.txt";
		static Dictionary<string, float> values;

		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				values = null;
			}
		}

		static Dictionary<string, float> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, float>();
				if (File.Exists(file))
					foreach (string[] kv in File.ReadAllLines(file).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
						values[kv[0]] = float.Parse(kv[1], CultureInfo.InvariantCulture);
				return values;
			}
		}

		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out float v) ? v : defaultValue; }

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
		}
	}

	/// <summary>A perspective camera looking along +z; the newest one is the main camera.</summary>
	public class Camera : Behaviour
	{
		public static Camera main { get; private set; }
		public float fieldOfView = 60f;
		public int pixelWidth = 1280, pixelHeight = 720;

		/// <summary>
		/// Each new camera becomes main, unlike Unity, which gives the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public Camera() { main = this; }

		/// <summary>p.z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float halfHeight = p.z * MathF.Tan(fieldOfView * MathF.PI / 360f);
			float halfWidth = halfHeight * pixelWidth / pixelHeight;
			Vector3 c = transform.position;
			return new Vector3(c.x + (2f * p.x / pixelWidth - 1f) * halfWidth, c.y + (2f * p.y / pixelHeight - 1f) * halfHeight, c.z + p.z);
		}
	}

	/// <summary>Shader properties held as values; nothing is drawn.</summary>
	public class Material
	{
		readonly Dictionary<string, float> floats;

		public Material() { floats = new Dictionary<string, float>(); }
		public Material(Material source) { floats = new Dictionary<string, float>(source.floats); }

		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetInt(string name, int value) { floats[name] = value; }
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material() };
		public Material material
		{
			// Gives the stored material itself, unlike Unity, which hands the renderer its own
			// copy on first read.
			get { return materials[0]; }
			set { materials[0] = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		/// <summary>Nothing is drawn, so there is no trail to clear.</summary>
		public void Clear() { }
	}

	/// <summary>Triggers held as a set of names.</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] public readonly HashSet<string> triggers = new HashSet<string>();
		/// <summary>
		/// A trigger stays in the set until ResetTrigger, unlike Unity, where a transition that
		/// uses it consumes it.
		/// </summary>
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class HideInInspector : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	/// <summary>The editor's context menu entry; the host finds the method by this name.</summary>
	public class ContextMenu : Attribute
	{
		public readonly string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}
}

// Placeholders, so the scripts' using lines compile.
namespace UnityEngine.UI { internal class Placeholder { } }
namespace UnityEngine.Rendering { internal class Placeholder { } }
namespace UnityEngine.SceneManagement { internal class Placeholder { } }

namespace TMPro
{
	/// <summary>Stand-in of TextMeshPro's label: its text held as a value.</summary>
	public class TextMeshProUGUI : UnityEngine.Component
	{
		public string text = "";
	}
}
