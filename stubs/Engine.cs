/*
 * Stand-in of the Unity engine's player loop, not Unity itself. The host registers scenes and assets,
 * loads the first scene and calls frame(): each frame wakes new scripts (Awake, OnEnable), starts them,
 * calls Update, resumes coroutines, plays tweens, then carries out destroys and a scene load asked for.
 * An exception in a script is printed and the frame goes on, as Unity's console would show it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float time;
		public static float deltaTime = 0.02f;
		private static int frameCount;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<Object, float>> dying = new List<KeyValuePair<Object, float>>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static bool loading;
		internal static string sceneName = string.Empty;
		internal static string nextScene;

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float resumeAt;
			public int frame;
		}

		public static void addScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// The asset leaves the scene: nothing finds, wakes or updates it; Resources.Load hands it out.
		public static void addAsset(string path, Object asset)
		{
			assets[path] = asset;
			roots.Remove(asset as GameObject);
		}

		public static void loadScene(string name)
		{
			nextScene = null;
			foreach (GameObject g in roots.ToArray())
				if (!g.kept)
					kill(g);
			sceneName = name;
			loading = true;
			scenes[name]();
			loading = false;
		}

		public static void run(float seconds)
		{
			for (float t = 0; t < seconds - 0.0001f; t += deltaTime)
				frame();
		}

		public static void frame()
		{
			time += deltaTime;
			frameCount++;
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject g in objects(false))
				all.AddRange(g.GetComponents<MonoBehaviour>());
			foreach (MonoBehaviour b in all)
				if (!b.destroyed && !b.isOn && b.gameObject.activeInHierarchy)
					wakeOne(b);
			foreach (MonoBehaviour b in all)
				if (!b.destroyed && !b.started && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					// A Start that returns IEnumerator is called but its body is never run here,
					// unlike Unity, which runs such a Start as a coroutine.
					call(b, "Start");
				}
			foreach (MonoBehaviour b in all)
				if (!b.destroyed && b.started && b.gameObject.activeInHierarchy)
					call(b, "Update");
			Input.mouseDown = false;
			foreach (Routine r in routines.ToArray())
				if (r.owner.destroyed)
					routines.Remove(r);
				else if (r.frame < frameCount && time + 0.0001f >= r.resumeAt)
					advance(r);
			DG.Tweening.DOTween.step(deltaTime);
			foreach (KeyValuePair<Object, float> d in dying.ToArray())
				if (d.Value <= time + 0.0001f)
				{
					dying.Remove(d);
					kill(d.Key);
				}
			if (nextScene != null)
				loadScene(nextScene);
		}

		// Active objects of the scene, the newest first at each level.
		public static List<GameObject> objects(bool includeInactive)
		{
			List<GameObject> found = new List<GameObject>();
			for (int i = roots.Count - 1; i >= 0; i--)
				collect(roots[i], includeInactive, found);
			return found;
		}

		private static void collect(GameObject g, bool includeInactive, List<GameObject> found)
		{
			if (!includeInactive && !g.activeSelf)
				return;
			found.Add(g);
			for (int i = g.transform.children.Count - 1; i >= 0; i--)
				collect(g.transform.children[i].gameObject, includeInactive, found);
		}

		internal static void addRoot(GameObject g)
		{
			if (!roots.Contains(g))
				roots.Add(g);
		}

		internal static void wake(GameObject g)
		{
			Transform top = g.transform;
			while (top.parent != null)
				top = top.parent;
			if (loading || !roots.Contains(top.gameObject) || !g.activeInHierarchy)
				return;
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(false))
				if (!b.isOn)
					wakeOne(b);
		}

		private static void wakeOne(MonoBehaviour b)
		{
			b.isOn = true;
			if (!b.awoken)
			{
				b.awoken = true;
				call(b, "Awake");
			}
			call(b, "OnEnable");
		}

		internal static void destroyLater(Object obj, float delay)
		{
			dying.Add(new KeyValuePair<Object, float>(obj, time + delay));
		}

		internal static void kill(Object obj)
		{
			GameObject g = obj as GameObject;
			if (g == null)
			{
				if (obj is Component && obj != null)
					((Component)obj).gameObject.components.Remove((Component)obj);
				obj.destroyed = true;
				return;
			}
			if (g.transform.parent != null)
				g.transform.parent.children.Remove(g.transform);
			else
				roots.Remove(g);
			markDestroyed(g);
		}

		private static void markDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components)
				c.destroyed = true;
			foreach (Transform child in g.transform)
				markDestroyed(child.gameObject);
		}

		internal static void startCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			if (steps == null)
				return;
			Routine r = new Routine();
			r.owner = owner;
			r.steps = steps;
			routines.Add(r);
			advance(r);
		}

		private static void advance(Routine r)
		{
			try
			{
				if (!r.steps.MoveNext())
				{
					routines.Remove(r);
					return;
				}
			}
			catch (Exception e)
			{
				routines.Remove(r);
				Console.Error.WriteLine("[error] " + e);
				return;
			}
			// Any yielded value but WaitForSeconds, a nested coroutine included, only waits one
			// frame here; Unity waits for a yielded coroutine to finish.
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.resumeAt = time + (wait == null ? 0 : wait.seconds);
			r.frame = frameCount;
		}

		// Calls a script's method by name, private ones too; no such method is no call.
		internal static object call(object target, string name, params object[] args)
		{
			string key = target.GetType().FullName + "." + name + "/" + args.Length;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == args.Length)
						method = m;
				methods[key] = method;
			}
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("[error] " + e.InnerException);
				return null;
			}
		}
	}
}
