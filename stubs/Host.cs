// Stand-in for the game engine's player loop and scene loading: the host's side, which the example
// program and the tests drive. Frames of 1/60 s: pending Start calls; the fixed steps that fit
// (FixedUpdate, then triggers); the frame's input; Update; coroutines due; LateUpdate; OnGUI;
// pending destroys; a pending level load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineStandIn
{
	// One control drawn by OnGUI: its kind, text or texture name, screen rect and enabled state.
	public record Control(string Kind, string Text, Rect Rect, bool Enabled)
	{
		public override string ToString() => $"{Kind} \"{Text}\" at {Rect.x:0},{Rect.y:0} {Rect.width:0}x{Rect.height:0}{(Enabled ? "" : " (disabled)")}";
	}

	public static class Host
	{
		/// <summary>
		/// Each frame advances time by exactly 1/60 s times timeScale, unlike Unity, where a
		/// frame's time follows the real time it took.
		/// </summary>
		internal const float FrameTime = 1 / 60f;
		internal const float FixedStep = 0.02f;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public double wake;
			public int frame;
		}

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static readonly Dictionary<int, Touch> fingers = new Dictionary<int, Touch>();
		static readonly List<string> log = new List<string>();
		static List<MonoBehaviour> building;
		static List<Control> drawing = new List<Control>();
		static Vector2? press;
		static Vector2 release;
		static bool clickTaken;
		static double fixedNow;
		static int frame, logRead;
		internal static string pendingLevel;

		public static string Scene { get; private set; }
		public static IReadOnlyList<Control> Gui { get; private set; } = new List<Control>();
		public static IEnumerable<GameObject> Objects => objects.ToArray();

		public static void Register(string scene, Action build) => scenes[scene] = build;

		// Loads the first scene afresh: time, input and the log start over.
		public static void Start(string scene)
		{
			Time.now = fixedNow = 0;
			Time.timeScale = AudioListener.volume = 1;
			fingers.Clear();
			log.Clear();
			logRead = 0;
			Load(scene);
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		public static void Seconds(float s) => Frames((int)Math.Round(s / FrameTime));

		// A finger's press, move or release at a screen point (from the top left), then one frame.
		public static void Down(int finger, float x, float y) => Finger(finger, x, y, TouchPhase.Began);
		public static void Move(int finger, float x, float y) => Finger(finger, x, y, TouchPhase.Moved);
		public static void Up(int finger, float x, float y) => Finger(finger, x, y, TouchPhase.Ended);

		static void Finger(int finger, float x, float y, TouchPhase phase)
		{
			fingers[finger] = new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase };
			Frame();
		}

		// The log lines written since the last call.
		public static List<string> NewLog()
		{
			List<string> lines = log.Skip(logRead).ToList();
			logRead = log.Count;
			return lines;
		}

		// The objects drawn now: name, position, heading and texture.
		public static List<string> Drawn() => objects
			.Where(go => go.activeInHierarchy && go.GetComponent<MeshRenderer>())
			.Select(go => $"{go.name} at {go.transform.position} heading {go.transform.eulerAngles.y:0} texture {go.GetComponent<MeshRenderer>().material.mainTexture?.name ?? "-"}")
			.ToList();

		internal static void Log(string line) => log.Add(line);

		static void Frame()
		{
			frame++;
			Time.now += FrameTime * Time.timeScale;

			foreach (MonoBehaviour script in scripts.ToArray())
				if (!script.started && Active(script))
				{
					script.started = true;
					if (Call(script, "Start") is IEnumerator steps)
						StartCoroutine(script, steps);
				}

			while (fixedNow + FixedStep <= Time.now + 1e-6)
			{
				fixedNow += FixedStep;
				Time.inFixedStep = true;
				Each("FixedUpdate");
				Time.inFixedStep = false;
				Triggers();
			}

			Input.touches = fingers.Values.Select(t => new Touch { fingerId = t.fingerId, phase = t.phase, position = new Vector2(t.position.x, Screen.height - t.position.y) }).ToArray();
			fingers.TryGetValue(0, out Touch first);
			bool held = fingers.ContainsKey(0);
			Input.mouseDown = held && first.phase == TouchPhase.Began;
			Input.mouseUp = held && first.phase == TouchPhase.Ended;
			if (held)
			{
				release = first.position;
				Input.mousePosition = new Vector3(first.position.x, Screen.height - first.position.y, 0);
			}
			if (Input.mouseDown)
				press = first.position;

			Each("Update");
			foreach (Routine routine in routines.ToArray())
				if (!Active(routine.owner))
					routines.Remove(routine);
				else if (routine.frame < frame && Time.now >= routine.wake - 1e-6 && !Step(routine))
					routines.Remove(routine);
			Each("LateUpdate");

			drawing = new List<Control>();
			clickTaken = false;
			foreach (MonoBehaviour script in scripts.ToArray())
				if (script.started && Active(script) && Method(script.GetType(), "OnGUI") != null)
				{
					GUI.BeginCall();
					Call(script, "OnGUI");
				}
			Gui = drawing;
			if (Input.mouseUp)
				press = null;

			foreach (var (obj, at) in doomed.ToArray())
				if (at <= Time.now)
				{
					doomed.Remove((obj, at));
					Kill(obj);
				}

			foreach (int id in fingers.Keys.ToArray())
				if (fingers[id].phase == TouchPhase.Ended)
					fingers.Remove(id);
				else
					fingers[id] = new Touch { fingerId = id, position = fingers[id].position, phase = TouchPhase.Stationary };

			if (pendingLevel != null)
				Load(pendingLevel);
		}

		// Every object of the old scene goes, then the build runs, then Awake and OnEnable for the
		// scripts it made, so fields the build sets are in place before Awake.
		static void Load(string scene)
		{
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					Kill(go);
			routines.Clear();
			doomed.Clear();
			touching.Clear();
			press = null;
			Time.levelStart = Time.now;
			Scene = scene;
			Log("scene: " + scene);
			building = new List<MonoBehaviour>();
			scenes[scene]();
			List<MonoBehaviour> made = building;
			building = null;
			foreach (MonoBehaviour script in made)
				Wake(script);
		}

		internal static void Enter(GameObject go) => objects.Add(go);

		internal static void Added(MonoBehaviour script)
		{
			scripts.Add(script);
			if (building != null)
				building.Add(script);
			else
				Wake(script);
		}

		static void Wake(MonoBehaviour script)
		{
			Call(script, "Awake");
			if (Active(script))
				Call(script, "OnEnable");
		}

		static bool Active(MonoBehaviour script) => script && script.gameObject && script.gameObject.activeInHierarchy;

		static void Each(string method)
		{
			foreach (MonoBehaviour script in scripts.ToArray())
				if (script.started && Active(script))
					Call(script, method);
		}

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo method))
				methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method;
		}

		// An exception is logged and the frame goes on, as in the engine.
		internal static object Call(MonoBehaviour script, string name, params object[] args)
		{
			MethodInfo method = Method(script.GetType(), name);
			if (method == null)
				return null;
			try
			{
				return method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
			}
			catch (Exception e)
			{
				Failed(e);
				return null;
			}
		}

		static void Failed(Exception e) => Log($"error: {e.GetType().Name}: {e.Message}");

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine routine = new Routine { owner = owner, steps = steps };
			if (Step(routine))
				routines.Add(routine);
		}

		// Runs to the next yield; false once the coroutine has ended.
		static bool Step(Routine routine)
		{
			try
			{
				if (!routine.steps.MoveNext())
					return false;
			}
			catch (Exception e)
			{
				Failed(e);
				return false;
			}
			routine.frame = frame;
			// Any other yielded value, such as WaitForFixedUpdate or WaitForEndOfFrame, resumes on
			// a later frame after Update here. Unity resumes those after the physics step or at
			// the end of the frame.
			routine.wake = Time.now + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
			return true;
		}

		internal static void SetActive(GameObject go, bool value)
		{
			bool was = go.activeInHierarchy;
			go.activeSelf = value;
			if (was != go.activeInHierarchy)
				Switched(go, value);
		}

		static void Switched(GameObject go, bool on)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour script && !c.destroyed)
				{
					if (!on)
						routines.RemoveAll(r => r.owner == script);
					Call(script, on ? "OnEnable" : "OnDisable");
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Switched(child.gameObject, on);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj is Transform)
				Log("error: Destroying the transform component is not allowed.");
			else if (obj)
				doomed.Add((obj, t <= 0 ? double.MinValue : Time.now + t));
		}

		/// <summary>
		/// A destroyed script gets OnDisable but never OnDestroy here, unlike Unity, which calls
		/// OnDestroy on each destroyed MonoBehaviour.
		/// </summary>
		static void Kill(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
					Kill(child.gameObject);
				foreach (Component c in go.components.ToArray())
					Kill(c);
				go.transform.parent = null;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour script)
				{
					if (Active(script))
						Call(script, "OnDisable");
					scripts.Remove(script);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		// Triggers: each pair of active box colliders, one a trigger and one with a rigidbody,
		// whose boxes begin to overlap, calls OnTriggerEnter on the scripts of both objects.
		static void Triggers()
		{
			// Only OnTriggerEnter is sent, unlike Unity, which also sends OnTriggerStay while
			// boxes overlap and OnTriggerExit when they part.
			List<BoxCollider> boxes = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<BoxCollider>()).ToList();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if (!a || !b || !(a.isTrigger || b.isTrigger) || !(a.GetComponent(typeof(Rigidbody)) || b.GetComponent(typeof(Rigidbody))) || !Overlap(a, b))
						continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)))
					{
						a.gameObject.SendMessage("OnTriggerEnter", b);
						b.gameObject.SendMessage("OnTriggerEnter", a);
					}
				}
			touching = now;
		}

		// Boxes turned about y: separated in height, or along one of their four edge directions.
		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 pa = a.transform.position, pb = b.transform.position;
			Vector3 sa = Vector3.Scale(a.size, a.transform.lossyScale), sb = Vector3.Scale(b.size, b.transform.lossyScale);
			if (Math.Abs(pa.y - pb.y) * 2 >= Math.Abs(sa.y) + Math.Abs(sb.y))
				return false;
			Vector3[] axes = { a.transform.right, a.transform.forward, b.transform.right, b.transform.forward };
			foreach (Vector3 axis in axes)
			{
				float gap = Math.Abs((pa.x - pb.x) * axis.x + (pa.z - pb.z) * axis.z);
				if (gap * 2 >= Extent(a.transform, sa, axis) + Extent(b.transform, sb, axis))
					return false;
			}
			return true;
		}

		static float Extent(Transform t, Vector3 size, Vector3 axis)
		{
			Vector3 right = t.right, forward = t.forward;
			return Math.Abs(size.x * (right.x * axis.x + right.z * axis.z)) + Math.Abs(size.z * (forward.x * axis.x + forward.z * axis.z));
		}

		internal static void Draw(Control control) => drawing.Add(control);

		// Only the first button under the release takes it.
		internal static bool Clicked(Control control)
		{
			if (!control.Enabled || clickTaken || !Input.mouseUp || press == null || !control.Rect.Contains(press.Value) || !control.Rect.Contains(release))
				return false;
			return clickTaken = true;
		}
	}
}
