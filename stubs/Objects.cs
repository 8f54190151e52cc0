// Stand-in for the game engine's objects and components: only the members the game's scripts
// call. Destroy takes effect at the end of the frame; a destroyed object is == null and false.
using System;
using System.Collections;
using System.Collections.Generic;
using EngineStandIn;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		public static void Destroy(Object obj) => Host.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Host.Destroy(obj, t);

		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		public string tag = "Untagged";

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.Enter(this);
		}

		// An inactive object and its children get no calls and take no part in triggers.
		public bool active
		{
			get => activeSelf;
			set => Host.SetActive(this, value);
		}

		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			c.Added();
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		// Calls the method on every script of this object that has it.
		public void SendMessage(string method, object arg)
		{
			if (!this || !activeInHierarchy)
				return;
			// An object with no script that has the method gets no error here, unlike Unity, whose
			// SendMessage by default logs that the message has no receiver.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour script && !c.destroyed)
					Host.Call(script, method, arg);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public string tag
		{
			get => gameObject.tag;
			set => gameObject.tag = value;
		}

		public Component GetComponent(Type type) => gameObject.GetComponent(type);

		internal virtual void Added() { }
	}

	public sealed class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 pos;
		Quaternion rot = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 localPosition
		{
			get => pos;
			set => pos = value;
		}

		public Vector3 position
		{
			get => parentTransform == null ? pos : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, pos);
			set
			{
				if (parentTransform == null)
				{
					pos = value;
					return;
				}
				Vector3 s = parentTransform.lossyScale;
				Vector3 p = parentTransform.rotation.inverse * (value - parentTransform.position);
				pos = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? rot : parentTransform.rotation * rot;
			set => rot = parentTransform == null ? value : parentTransform.rotation.inverse * value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public Vector3 localEulerAngles
		{
			get => rot.eulerAngles;
			set => rot = Quaternion.Euler(value);
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		public void Rotate(float x, float y, float z) => rot = rot * Quaternion.Euler(x, y, z);

		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

		internal override void Added() => Host.Added(this);
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
		}

		/// <summary>
		/// Both do nothing here, unlike Unity, where RecalculateNormals computes normals from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void Optimize() { }

		internal Vector3 boundsSize
		{
			get
			{
				if (vertices.Length == 0)
					return new Vector3(0, 0, 0);
				Vector3 min = vertices[0], max = vertices[0];
				foreach (Vector3 v in vertices)
				{
					min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
					max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
				}
				return max - min;
			}
		}
	}

	public class MeshFilter : Component
	{
		Mesh made;

		public Mesh mesh => made ??= new Mesh();
	}

	public class Renderer : Component
	{
		Material made;

		public Material material => made ??= new Material();
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// No physics runs in this stub, so gravity never moves a body, unlike Unity. A rigidbody
		/// only lets its box take part in triggers.
		/// </summary>
		public bool useGravity = true;
		public bool isKinematic;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size;

		// The box starts as the bounds of the object's mesh, else 1, 1, 1.
		internal override void Added()
		{
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			size = filter ? filter.mesh.boundsSize : Vector3.one;
		}
	}

	public class AudioSource : Component
	{
		// A sound played while the listener is muted is not heard, so it is not logged.
		public void Play()
		{
			if (AudioListener.volume > 0)
				Host.Log("sound: " + gameObject.name);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
