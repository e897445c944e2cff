// The stand-in engine's own part, for the host and the tests: it runs frames of game time
// (start, fixed steps with physics, update, coroutines, invokes, GUI, end-of-frame destruction,
// level load), takes input and GUI clicks, and keeps what was drawn, played and logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class StandIn
	{
		public const float FrameTime = 1f / 60f;
		const float FixedTime = 0.02f;

		internal static readonly object NoArg = new object();
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> timedDestroy = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly HashSet<string> held = new HashSet<string>(), released = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly List<string> clicks = new List<string>();
		internal static string typed;
		internal static float? slider;
		internal static List<string> gui = new List<string>();
		internal static readonly List<string> sounds = new List<string>();
		static List<KeyValuePair<string, Rect>> drawn = new List<KeyValuePair<string, Rect>>();
		static readonly List<string> logged = new List<string>();
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static double now;
		static double fixedAccumulator;
		static int frame;

		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		/// <summary>Builds the scene for a level name; the host sets it.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>When false, an exception in a script is logged and play goes on, as in the engine.</summary>
		public static bool ThrowOnError = true;
		public static bool QuitRequested { get; internal set; }
		/// <summary>GUI calls of the last frame (labels, buttons, toggles, grids, text fields, windows).</summary>
		public static IReadOnlyList<string> Gui { get; private set; } = new List<string>();
		/// <summary>Textures drawn in the last frame, with where they were drawn.</summary>
		public static IReadOnlyList<KeyValuePair<string, Rect>> DrawnTextures { get; private set; } = new List<KeyValuePair<string, Rect>>();
		/// <summary>Clips played (name@volume) and animations started since the last reset.</summary>
		public static IReadOnlyList<string> Sounds { get { return sounds; } }
		/// <summary>Lines logged since the last reset.</summary>
		public static IReadOnlyList<string> Logged { get { return logged; } }
		public static int QualityLevel { get { return QualitySettings.level; } }

		public static string PrefsPath
		{
			get { return PlayerPrefs.path; }
			set { PlayerPrefs.path = value; PlayerPrefs.Load(); }
		}

		public static void Reset()
		{
			foreach (GameObject go in all) go.destroyed = true;
			all.Clear(); pendingDestroy.Clear(); timedDestroy.Clear(); coroutines.Clear(); invokes.Clear(); contacts.Clear();
			held.Clear(); released.Clear(); axes.Clear(); clicks.Clear(); typed = null; slider = null;
			gui.Clear(); sounds.Clear(); drawn.Clear(); logged.Clear();
			Gui = new List<string>(); DrawnTextures = new List<KeyValuePair<string, Rect>>();
			now = fixedAccumulator = 0; frame = 0;
			Time.now = Time.delta = Time.levelStart = 0;
			PlayerPrefs.path = null; PlayerPrefs.DeleteAll();
			Screen.SetResolution(1920, 1080, true); Screen.showCursor = true;
			QualitySettings.level = 5;
			GUI.skin = null; GUI.color = new Color(1, 1, 1, 1);
			Application.platform = RuntimePlatform.WindowsPlayer; Application.pendingLevel = null; Application.loadedLevelName = null;
			QuitRequested = false;
			SceneBuilder = null;
			cInput.Reset();
		}

		/// <summary>A prefab: a GameObject kept out of the scene, for Instantiate to copy.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name) { isPrefab = true }; }

		/// <summary>The scene's active objects, in the order they were made.</summary>
		public static IEnumerable<GameObject> Objects { get { return all.FindAll(go => go.activeInHierarchy); } }

		public static void Press(string input) { held.Add(input); }
		public static void Release(string input) { if (held.Remove(input)) released.Add(input); }
		public static void SetAxis(string axis, float value) { axes[axis] = value; }
		public static void Click(string text) { clicks.Add(text); }
		public static void Type(string text) { typed = text; }
		public static void SetSlider(float value) { slider = value; }

		/// <summary>Loads a level at once, as the engine does for the first scene.</summary>
		public static void LoadLevel(string name)
		{
			Application.pendingLevel = name;
			LoadPendingLevel();
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
		}

		public static void Frame()
		{
			frame++;
			now += FrameTime;
			Time.now = (float)now;
			StartPending();
			for (fixedAccumulator += FrameTime; fixedAccumulator >= FixedTime - 1e-6; fixedAccumulator -= FixedTime)
			{
				Time.delta = FixedTime;
				foreach (MonoBehaviour b in Behaviours()) Call(b, "FixedUpdate", NoArg);
				foreach (GameObject go in all.ToArray())
					if (go.activeInHierarchy && go.rigidbody != null) go.rigidbody.Integrate(FixedTime);
				Contacts();
			}
			Time.delta = FrameTime;
			foreach (MonoBehaviour b in Behaviours())
			{
				StartOnce(b);
				if (Eligible(b)) Call(b, "Update", NoArg);
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				// Unity stops a behaviour's coroutines when its GameObject is deactivated; here
				// they keep stepping until the routine ends or the owner or its GameObject is
				// destroyed.
				if (co.done || !co.owner || !co.owner.gameObject) { coroutines.Remove(co); continue; }
				if (co.waitFor != null) { if (!co.waitFor.isDone) continue; co.waitFor = null; }
				if (frame < co.readyFrame || now + 1e-4 < co.resumeAt) continue;
				Step(co);
			}
			foreach (Invocation inv in invokes.ToArray())
			{
				if (now + 1e-4 < inv.at) continue;
				invokes.Remove(inv);
				if (inv.owner) Call(inv.owner, inv.method, NoArg);
			}
			gui = new List<string>();
			drawn = new List<KeyValuePair<string, Rect>>();
			// OnGUI runs once per frame here; Unity calls it at least twice, for layout and for
			// repaint, and again for each input event.
			foreach (MonoBehaviour b in Behaviours()) Call(b, "OnGUI", NoArg);
			cInput.OnGUI();
			Gui = gui;
			DrawnTextures = drawn;
			clicks.Clear(); typed = null; slider = null;
			foreach (var due in timedDestroy.FindAll(d => now + 1e-4 >= d.Value)) { timedDestroy.Remove(due); Object.Destroy(due.Key); }
			DestroyPending();
			released.Clear();
			LoadPendingLevel();
		}

		internal static void Drawn(Texture texture, Rect where) { drawn.Add(new KeyValuePair<string, Rect>(texture.name, where)); }

		internal static void Log(string line) { logged.Add(line); }

		internal static void DestroyAt(Object obj, double time) { timedDestroy.Add(new KeyValuePair<Object, double>(obj, time)); }

		static bool Eligible(MonoBehaviour b) { return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in all.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b && Eligible(b)) list.Add(b);
			return list;
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in Behaviours()) StartOnce(b);
		}

		// Start runs once, before the behaviour's first Update, while it is enabled on an active object.
		static void StartOnce(MonoBehaviour b)
		{
			if (!b.started && Eligible(b)) { b.started = true; Call(b, "Start", NoArg); }
		}

		internal static IEnumerable<SphereCollider> ActiveColliders()
		{
			foreach (GameObject go in all.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is SphereCollider s && s.enabled && !s.destroyed) yield return s;
		}

		static void Contacts()
		{
			// Only SphereColliders take part in contacts here; Unity tests every collider shape.
			var list = new List<SphereCollider>(ActiveColliders());
			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++)
				{
					SphereCollider a = list[i], b = list[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb) continue;
					if (Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius) touching.Add((a, b));
				}
			foreach (var pair in touching) Touch(pair.Item1, pair.Item2, contacts.Contains(pair) ? "Stay" : "Enter");
			foreach (var pair in contacts)
				if (!touching.Contains(pair) && pair.Item1 && pair.Item2) Touch(pair.Item1, pair.Item2, "Exit");
			contacts.Clear();
			contacts.UnionWith(touching);
		}

		static void Touch(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				a.gameObject.SendToComponents("OnTrigger" + phase, b);
				b.gameObject.SendToComponents("OnTrigger" + phase, a);
			}
			else
			{
				a.gameObject.SendToComponents("OnCollision" + phase, new Collision { gameObject = b.gameObject, collider = b, transform = b.transform });
				b.gameObject.SendToComponents("OnCollision" + phase, new Collision { gameObject = a.gameObject, collider = a, transform = a.transform });
			}
		}

		internal static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { co.done = true; Fail(e); return; }
				if (!more) { co.stack.Pop(); continue; }
				object wait = top.Current;
				if (wait is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (wait is WaitForSeconds w) co.resumeAt = now + w.seconds;
				else if (wait is WWW www) co.waitFor = www;
				else co.readyFrame = frame + 1;
				return;
			}
			co.done = true;
		}

		static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (o.destroyed) continue;
				if (o is GameObject go) DestroyTree(go, true);
				else if (o is Component c) DestroyComponent(c);
			}
		}

		static void DestroyComponent(Component c)
		{
			// Unity sends OnDisable before OnDestroy; this stub sends only OnDestroy, both here
			// and in DestroyTree.
			if (c.awoken) Call(c, "OnDestroy", NoArg);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		static void DestroyTree(GameObject go, bool detach)
		{
			foreach (Component c in go.components.ToArray())
				if (c.awoken && !c.destroyed) Call(c, "OnDestroy", NoArg);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject, false);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			all.Remove(go);
			if (detach) go.transform.parent = null;
		}

		static void LoadPendingLevel()
		{
			string level = Application.pendingLevel;
			if (level == null) return;
			Application.pendingLevel = null;
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyTree(go, false);
			all.Clear(); pendingDestroy.Clear(); timedDestroy.Clear(); coroutines.Clear(); invokes.Clear(); contacts.Clear();
			Application.loadedLevelName = level;
			Time.levelStart = (float)now;
			SceneBuilder?.Invoke(level);
		}

		// Messages are found by name at any access level; a method with one parameter takes the
		// argument, one without takes none.
		internal static void Call(Component target, string name, object arg)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
				methods[(type, name)] = found = list.ToArray();
			}
			MethodInfo method = Array.Find(found, m => m.GetParameters().Length == (arg == NoArg ? 0 : 1)) ?? Array.Find(found, m => m.GetParameters().Length == 0);
			if (method == null) return;
			try { method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Fail(e.InnerException); }
		}

		static void Fail(Exception e)
		{
			if (ThrowOnError) ExceptionDispatchInfo.Capture(e).Throw();
			Log("Exception: " + e.GetType().Name + ": " + e.Message);
		}
	}
}
