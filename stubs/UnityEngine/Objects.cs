// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform. Lifetime, messages and activation follow the rules in shared/DESIGN.md (1 to 6).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal bool destroyPending;
		public string name;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Unity's ToString gives the name followed by the type in brackets; this stub gives the
		/// bare name.
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Copy(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.AwakeHierarchy();
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			GameObject copy = Copy(original);
			copy.AwakeHierarchy();
			return copy;
		}

		static GameObject Copy(Object original)
		{
			// Any original that is not a GameObject throws here; Unity also accepts a Component,
			// clones its whole GameObject and returns the copied component.
			if (!(original is GameObject go) || !go) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = go.CloneTree(null, map);
			copy.name = go.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) ((Component)pair.Value).CopyFieldsFrom(src, map);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (obj && !obj.destroyPending) { obj.destroyPending = true; StandIn.pendingDestroy.Add(obj); }
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isPrefab;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			AddComponentInternal(new Transform());
			StandIn.all.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		internal bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelf) return false;
				Transform p = transform.parent;
				return p == null ? !isPrefab : p.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { activeSelf = value; if (value) AwakeHierarchy(); }
		}

		public void SetActiveRecursively(bool state)
		{
			activeSelf = state;
			foreach (Transform child in transform.children) child.gameObject.SetActiveRecursively(state);
			if (state) AwakeHierarchy();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = Construct(type);
			AddComponentInternal(c);
			c.TryAwake();
			return c;
		}

		// A script's constructor runs before the object is loaded, where Random is not allowed.
		static Component Construct(Type type)
		{
			Random.inConstructor = true;
			try { return (Component)Activator.CreateInstance(type, true); }
			finally { Random.inConstructor = false; }
		}

		void AddComponentInternal(Component c)
		{
			c.gameObject = this;
			c.name = name;
			components.Add(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, StandIn.NoArg); }
		public void SendMessageUpwards(string methodName, object value)
		{
			// Unity's default RequireReceiver option logs an error when nothing on the path has
			// the method; this stub, and BroadcastMessage below, stay silent.
			for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendToComponents(methodName, value);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, StandIn.NoArg); }
		public void BroadcastMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			SendToComponents(methodName, value);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, value);
		}

		internal void SendToComponents(string methodName, object value)
		{
			foreach (Component c in components.ToArray()) if (!c.destroyed) StandIn.Call(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			// Only whole names match here; Unity's Find also takes a path such as parent/child.
			foreach (GameObject go in StandIn.all) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (GameObject go in StandIn.all) if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		internal void AwakeHierarchy()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) c.TryAwake();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeHierarchy();
		}

		internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			for (int i = 1; i < components.Count; i++)
			{
				var c = Construct(components[i].GetType());
				copy.AddComponentInternal(c);
				map[components[i]] = c;
			}
			foreach (Transform child in transform.children) child.gameObject.CloneTree(copy.transform, map);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public void SendMessageUpwards(string methodName, object value) { gameObject.SendMessageUpwards(methodName, value); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { gameObject.BroadcastMessage(methodName, value); }

		internal void TryAwake()
		{
			if (awoken || !gameObject.activeInHierarchy) return;
			awoken = true;
			// Only Awake is sent; Unity follows it with OnEnable for an enabled behaviour, which
			// this stub never calls.
			StandIn.Call(this, "Awake", StandIn.NoArg);
		}

		// The copy takes the original's public fields (and every field of a stand-in component),
		// with references into the copied hierarchy pointed at the copy.
		internal void CopyFieldsFrom(Component src, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Component).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private script fields are skipped even when marked SerializeField, which
					// Unity does copy.
					if ((!stub && !f.IsPublic) || f.IsNotSerialized) continue;
					object v = f.GetValue(src);
					if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
					f.SetValue(this, v);
				}
			}
			if (src is Behaviour b) ((Behaviour)this).enabled = b.enabled;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double resumeAt;
		internal int readyFrame;
		internal WWW waitFor;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			StandIn.coroutines.Add(co);
			StandIn.Step(co);
			return co;
		}

		public void Invoke(string methodName, float time)
		{
			StandIn.invokes.Add(new StandIn.Invocation { owner = this, method = methodName, at = Time.time + time });
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			// The world position here ignores every parent's localScale; Unity scales the local
			// position by the parent's scale before rotating it.
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray()) child.parent = null;
		}

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
	}
}
