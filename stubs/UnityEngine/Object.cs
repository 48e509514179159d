// Stand-in of the Unity engine: objects, game objects, components and transforms, with Unity's rules
// (a destroyed object equals null, components live on a game object, the hierarchy is a tree).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object o) { Player.DestroyLater(o, 0f); }
		public static void Destroy(Object o, float t) { Player.DestroyLater(o, t); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Player.Instantiate(original); }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		[NonSerialized] internal bool prefab;

		public Transform transform { get; internal set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool joinScene)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			if (joinScene) Player.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Player.AwakeTree(this);
		}

		internal bool InScene
		{
			get
			{
				Transform t = transform;
				while (t.parentT != null) t = t.parentT;
				return !t.gameObject.prefab && Player.roots.Contains(t.gameObject);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			if (c is Transform t)
			{
				// Unity swaps the Transform for the RectTransform in the same place of the hierarchy
				Transform old = transform;
				t.parentT = old.parentT;
				t.children = old.children;
				t.localPosition = old.localPosition;
				t.localScale = old.localScale;
				t.localEulerAngles = old.localEulerAngles;
				foreach (Transform child in t.children) child.parentT = t;
				if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
				components[0] = t;
				transform = t;
				return t;
			}
			components.Add(c);
			Player.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found) return found;
			}
			return default(T);
		}

		internal IEnumerable<T> GetComponents<T>()
		{
			foreach (Component c in components.ToArray())
			{
				if (c is T found) yield return found;
			}
		}

		public static GameObject Find(string name)
		{
			if (name.StartsWith("/"))
			{
				foreach (GameObject root in Player.roots)
				{
					if (root.name == name.Substring(1) && root.activeInHierarchy) return root;
				}
				return null;
			}
			foreach (GameObject g in Player.SceneObjects())
			{
				// The name is matched whole, so "a/b" finds only an object literally named "a/b",
				// while Unity reads an inner slash as a path down the hierarchy.
				if (g.name == name && g.activeInHierarchy) return g;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Player.SceneObjects())
			{
				if (g.tag == tag && g.activeInHierarchy) found.Add(g);
			}
			return found.ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			g.AddComponent<MeshRenderer>();
			// Only a MeshRenderer is added, while Unity's primitives also get a MeshFilter and a
			// collider.
			return g;
		}
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		Vector3 position3;

		public virtual Vector3 localPosition { get { return position3; } set { position3 = value; } }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }
		public Transform parent { get { return parentT; } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			// With worldPositionStays only the world position is kept, whereas Unity also keeps
			// world rotation and scale.
			Vector3 world = position;
			if (parentT != null) parentT.children.Remove(this);
			else Player.roots.Remove(gameObject);
			parentT = p;
			if (p != null) p.children.Add(this);
			else Player.roots.Add(gameObject);
			if (worldPositionStays) position = world;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// 回転はZ軸のみ（このプロジェクトが回すのはZだけ）
		Matrix4x4 LocalMatrix { get { return Matrix4x4.TRS(localPosition, localEulerAngles.z, localScale); } }

		public Matrix4x4 localToWorldMatrix
		{
			get { return parentT == null ? LocalMatrix : parentT.localToWorldMatrix * LocalMatrix; }
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 p = parentT == null ? world : parentT.InverseTransformPoint(world);
			Vector3 d = p - localPosition;
			float rad = -localEulerAngles.z * Mathf.Deg2Rad;
			float x = d.x * Mathf.Cos(rad) - d.y * Mathf.Sin(rad);
			float y = d.x * Mathf.Sin(rad) + d.y * Mathf.Cos(rad);
			return new Vector3(x / localScale.x, y / localScale.y, d.z / localScale.z);
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		float depth;

		Rect ParentRect { get { return parentT is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				float w = pr.width * (anchorMax.x - anchorMin.x) + sizeDelta.x;
				float h = pr.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				return new Vector2(pr.x + pr.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
					pr.y + pr.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
			}
		}

		public override Vector3 localPosition
		{
			get { Vector2 r = AnchorReference; return new Vector3(r.x + anchoredPosition.x, r.y + anchoredPosition.y, depth); }
			set { Vector2 r = AnchorReference; anchoredPosition = new Vector2(value.x - r.x, value.y - r.y); depth = value.z; }
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 max = offsetMax; sizeDelta = max - value; anchoredPosition = value + Vector2.Scale(sizeDelta, pivot); }
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 min = offsetMin; sizeDelta = value - min; anchoredPosition = min + Vector2.Scale(sizeDelta, pivot); }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect pr = ParentRect;
			if (axis == Axis.Horizontal) sizeDelta.x = size - pr.width * (anchorMax.x - anchorMin.x);
			else sizeDelta.y = size - pr.height * (anchorMax.y - anchorMin.y);
		}
	}
}
