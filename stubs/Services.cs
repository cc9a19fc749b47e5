/*
 * Stand-in of the Unity engine's services, not Unity itself: Debug, Application, Resources, PlayerPrefs,
 * Screen, Input, Camera, Physics2D with box colliders, SpriteRenderer, Animator and WaitForSeconds, with the
 * members the game calls. Nothing is drawn: a renderer only holds its settings, an animator plays nothing.
 * PlayerPrefs are kept in a text file (path), written by Save, so progress survives a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("[log] " + message);
		}
	}

	public static class Application
	{
		public static string loadedLevelName
		{
			get { return Engine.sceneName; }
		}

		// The scene loads at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.nextScene = name;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			return Engine.assets.TryGetValue(path, out asset) ? asset : null;
		}
	}

	public static class PlayerPrefs
	{
		private static string file = "playerprefs.txt";
		private static Dictionary<string, string> values;

		// Setting the path reads that file again, dropping what was not saved.
		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				values = null;
			}
		}

		// Each value keeps its kind in front: "i:" for an int, "s:" for a string.
		private static Dictionary<string, string> data()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] kv = line.Split('\t');
						values[kv[0]] = kv[1];
					}
			}
			return values;
		}

		private static string get(string key, string kind)
		{
			string v;
			return data().TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = get(key, "i:");
			return v == null ? defaultValue : int.Parse(v);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return get(key, "s:") ?? defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			data()[key] = "i:" + value;
		}

		public static void SetString(string key, string value)
		{
			data()[key] = "s:" + value;
		}

		public static void DeleteKey(string key)
		{
			data().Remove(key);
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in data())
				lines.Add(kv.Key + "\t" + kv.Value.Replace('\n', ' '));
			File.WriteAllLines(file, lines);
		}
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool mouseDown;

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		// Host: the left button goes down at this screen point for the next frame.
		public static void click(Vector3 screenPoint)
		{
			mousePosition = screenPoint;
			mouseDown = true;
		}
	}

	public class Camera : Component
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.objects(false))
					if (g.tag == "MainCamera" && g.GetComponent<Camera>() != null)
						return g.GetComponent<Camera>();
				return null;
			}
		}

		private float unit
		{
			get { return orthographicSize * 2 / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return new Vector3(transform.position.x + (p.x - Screen.width / 2f) * unit, transform.position.y + (p.y - Screen.height / 2f) * unit, 0);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			return new Vector3((p.x - transform.position.x) / unit + Screen.width / 2f, (p.y - transform.position.y) / unit + Screen.height / 2f, 0);
		}
	}

	public class Collider2D : Component
	{
	}

	// Unrotated and unscaled: size in world units around the object's position plus offset.
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (GameObject g in Engine.objects(false))
			{
				BoxCollider2D box = g.GetComponent<BoxCollider2D>();
				Vector3 c = box == null ? Vector3.zero : g.transform.position + box.offset;
				if (box != null && Math.Abs(point.x - c.x) <= box.size.x / 2 && Math.Abs(point.y - c.y) <= box.size.y / 2)
					return box;
			}
			return null;
		}
	}

	public class SpriteRenderer : Component
	{
		public bool enabled = true;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Animator : Component
	{
		public void SetTrigger(string name)
		{
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
