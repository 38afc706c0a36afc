// Stand-in for the Unity player itself: the object registry, the player loop, scenes, input feeding and the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>
		/// Each Frame adds exactly this step to the clock, so simulated time runs at 30 frames a
		/// second whatever the real time; Unity's player measures each frame's real duration.
		/// </summary>
		const float FrameStep = 1f / 30f;
		public static bool quitRequested;
		public static Action<string> log = s => Console.Out.WriteLine(s);

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static double clock, levelLoadTime;
		internal static int frameCount;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";
		internal static object pendingLevel;
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int deferDepth;
		static List<Component> deferred = new List<Component>();

		internal class Invocation { public MonoBehaviour owner; public string method; public double due; }

		/// <summary>
		/// Scenes get their level index in order of registration, where Unity takes the build
		/// settings order.
		/// </summary>
		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		/// <summary>
		/// Unity has no such call: every object is marked destroyed without OnDisable or OnDestroy,
		/// and the clock, input, level and caches start again from zero.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); scenes.Clear(); deferred.Clear();
			deferDepth = 0;
			clock = levelLoadTime = 0; frameCount = 0;
			loadedLevel = -1; loadedLevelName = ""; pendingLevel = null; quitRequested = false;
			keysDown.Clear(); keysHeld.Clear(); keysUp.Clear(); pendingKeys.Clear(); typed = pendingTyped = "";
			mouseEvents.Clear(); mouseDown = mouseHeld = mouseUp = false; touches.Clear(); touchFrames.Clear();
			PlayerPrefs.loaded = null;
			Resources.cache.Clear();
		}

		public static void RunSeconds(float seconds)
		{
			double end = clock + seconds;
			while (clock < end - 1e-6) Frame();
		}

		public static void Frame()
		{
			frameCount++;
			clock += FrameStep;
			beginFrameInput();
			for (bool again = true; again; ) {
				again = false;
				foreach (GameObject go in objects.ToArray())
					foreach (Component c in each(go)) {
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb == null || mb.started || !mb.awoken || !mb.enabled || mb.destroyed) continue;
						mb.started = again = true;
						message(mb, "Start", null);
					}
			}
			everyBehaviour("Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.stepFrame < frameCount && ready(co)) step(co);
			foreach (Invocation inv in invokes.ToArray()) {
				if (!invokes.Contains(inv) || clock < inv.due - 1e-6) continue;
				invokes.Remove(inv);
				if (inv.owner == null) continue;
				message(inv.owner, inv.method, null);
			}
			everyBehaviour("LateUpdate");
			coroutines.RemoveAll(co => co.done);
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				destroyNow(o);
			}
			if (pendingLevel != null) loadLevel();
			endFrameInput();
		}

		// Components of an active object, the list copied so that handlers may add or remove.
		static IEnumerable<Component> each(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) yield break;
			foreach (Component c in go.components.ToArray()) if (!go.destroyed && go.activeInHierarchy) yield return c;
		}

		internal static void everyBehaviour(string method, object arg = null)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in each(go)) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.started && mb.enabled && !mb.destroyed) message(mb, method, arg);
				}
		}

		/// <summary>The app goes to the background (true) or comes back (false), as a device reports it.</summary>
		public static void Pause(bool paused) { everyBehaviour("OnApplicationPause", paused); }

		// ---- scenes ----

		static void loadLevel()
		{
			object level = pendingLevel;
			pendingLevel = null;
			int index = level is int ? (int)level : scenes.FindIndex(s => s.Key == (string)level);
			if (index < 0 || index >= scenes.Count) { Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) destroyNow(go);
			loadedLevel = index;
			loadedLevelName = scenes[index].Key;
			levelLoadTime = clock;
			deferDepth++;
			try { scenes[index].Value(); }
			catch (Exception e) { logException(e); }
			endDefer();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in each(go)) message(c, "OnLevelWasLoaded", index);
		}

		// ---- object life ----

		internal static Component newComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			// As Unity's serialization does, a public list or field of a [Serializable] class of the game's is never null.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				Type t = f.FieldType;
				bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
				if (f.GetValue(c) == null && (list || t.IsClass && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false)))
					f.SetValue(c, Activator.CreateInstance(t, true));
			}
			go.components.Add(c);
			return c;
		}

		// Awake (once) and OnEnable for a component whose object is active; deferred while a scene or a copy is being built.
		internal static void wake(Component c)
		{
			if (deferDepth > 0) { deferred.Add(c); return; }
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; message(c, "Awake", null); }
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !b.enableSent && !b.destroyed && b.go.activeInHierarchy) { b.enableSent = true; message(b, "OnEnable", null); }
		}

		internal static void sleep(Component c, bool objectOff)
		{
			if (c.enableSent) { c.enableSent = false; message(c, "OnDisable", null); }
			if (objectOff) foreach (Coroutine co in coroutines) if (co.owner == (object)c) co.done = true;
		}

		static void endDefer()
		{
			if (--deferDepth > 0) return;
			List<Component> list = new List<Component>(deferred);
			deferred.Clear();
			foreach (Component c in list) wake(c);
		}

		// After SetActive or re-parenting: wake or put to sleep the objects whose activeInHierarchy changed.
		internal static void updateActive(GameObject go)
		{
			bool now = go.activeInHierarchy;
			if (now != go.activeCache) {
				go.activeCache = now;
				foreach (Component c in go.components.ToArray()) if (now) wake(c); else sleep(c, true);
			}
			foreach (Transform child in go.transform) updateActive(child.gameObject);
		}

		static void destroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null) {
				for (int i = go.transform.childCount - 1; i >= 0; i--) destroyNow(go.transform.GetChild(i).gameObject);
				foreach (Component c in go.components.ToArray()) destroyComponent(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = o as Component;
			// A Transform is left in place without a message; Unity refuses to destroy one and
			// logs an error.
			if (comp is Transform) return;
			if (comp != null) { destroyComponent(comp); comp.go.components.Remove(comp); return; }
			o.destroyed = true;
		}

		static void destroyComponent(Component c)
		{
			sleep(c, true);
			if (c.awoken) message(c, "OnDestroy", null);
			c.destroyed = true;
			invokes.RemoveAll(i => i.owner == (object)c);
		}

		// ---- messages ----

		static Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

		// A method by name on any access level, the type's own or inherited, with 0 or 1 parameter.
		// With an argument: the overload that takes it, else one with no parameter, else any with one.
		static MethodInfo findMethod(Type type, string name, Type argType)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, argType), out found)) return found;
			MethodInfo zero = null, one = null, fits = null;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && zero == null) zero = m;
					if (ps.Length == 1 && one == null) one = m;
					if (ps.Length == 1 && fits == null && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)) fits = m;
				}
			found = argType != null ? fits ?? zero ?? one : zero ?? one;
			methods[(type, name, argType)] = found;
			return found;
		}

		// Calls the method and returns what it returned (null when missing or when it threw, which is logged).
		internal static object call(Component c, string name, object arg)
		{
			MethodInfo m = findMethod(c.GetType(), name, arg == null ? null : arg.GetType());
			return m == null ? null : invoke(c, m, arg);
		}

		static object invoke(Component c, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) args = new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { logException(e.InnerException); }
			catch (Exception e) { logException(e); }
			return null;
		}

		// A message as Unity sends it to scripts: false when there is no such method; a coroutine method is started.
		internal static bool message(Component c, string name, object arg)
		{
			MethodInfo m = c is MonoBehaviour ? findMethod(c.GetType(), name, arg == null ? null : arg.GetType()) : null;
			if (m == null) return false;
			IEnumerator routine = invoke(c, m, arg) as IEnumerator;
			if (routine != null && c is MonoBehaviour) startCoroutine((MonoBehaviour)c, routine, name);
			return true;
		}

		internal static bool send(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (Component c in each(go)) received |= message(c, name, arg);
			return received;
		}

		internal static void noReceiver(string name, bool received, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void logException(Exception e)
		{
			string trace = e.StackTrace ?? "";
			int nl = trace.IndexOf('\n');
			// Only the first line of the stack trace is kept; Unity's console shows the whole
			// trace.
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + (nl < 0 ? trace : trace.Substring(0, nl)).Trim());
		}

		// ---- coroutines ----

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(co);
			step(co);
			return co;
		}

		static bool ready(Coroutine co)
		{
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			if (co.wait is WWW) { while (!((WWW)co.wait).isDone) System.Threading.Thread.Sleep(1); return true; } // a download ends within the frame, so runs repeat exactly
			if (co.wait is WaitForSeconds) return clock >= co.resumeAt - 1e-6;
			return true;
		}

		static void step(Coroutine co)
		{
			co.stepFrame = frameCount;
			bool more = false;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { logException(e); }
			if (!more || co.owner == null) { co.done = true; return; }
			object wait = co.routine.Current;
			if (wait is WaitForSeconds) co.resumeAt = clock + ((WaitForSeconds)wait).seconds;
			if (wait is IEnumerator) wait = startCoroutine(co.owner, (IEnumerator)wait, null);
			co.wait = wait;
		}

		// ---- Instantiate ----

		internal static Object instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name;
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			deferDepth++;
			GameObject root = copyObjects(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) copyFields(pair.Key, pair.Value, map);
			root.name = source.name + "(Clone)";
			// A prefab is an inactive object at the root; its copies come out active.
			if (!source.activeSelf && source.transform.parent == null) root.SetActive(true);
			if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
			endDefer();
			return map[original];
		}

		static GameObject copyObjects(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			Transform st = source.transform, ct = copy.transform;
			map[st] = ct;
			ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component cc = newComponent(copy, c.GetType());
				if (c is Behaviour) ((Behaviour)cc).enabled = ((Behaviour)c).enabled;
				map[c] = cc;
				wake(cc);
			}
			foreach (Transform child in st) {
				Transform ch = copyObjects(child.gameObject, map).transform;
				ch.SetParent(ct, false);
			}
			return copy;
		}

		// Unity's serialization: every field of the engine's own types, the public ones of the game's.
		static void copyFields(object from, object to, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Object).Assembly;
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					// Only public fields count for the game's types, so a private field marked
					// SerializeField is not copied, though Unity copies it.
					if (t.Assembly != engine && (!f.IsPublic || !serialized(f.FieldType))) continue;
					f.SetValue(to, copyValue(f.GetValue(from), map));
				}
		}

		// The field types Unity saves; a copy keeps its own initial value of any other.
		static bool serialized(Type t)
		{
			// Jagged arrays and nested lists pass this test, and a [Serializable] struct of the
			// game's fails it; Unity saves neither of the first two and does save such structs.
			if (t.IsArray) return serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serialized(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly
				|| t.IsClass && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object copyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
			Type t = v.GetType();
			if (t.IsArray) {
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(copyValue(a.GetValue(i), map), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) b.Add(copyValue(e, map));
				return b;
			}
			if (t.IsClass && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false)) {
				object b = Activator.CreateInstance(t, true);
				copyFields(v, b, map);
				return b;
			}
			return v;
		}

		// ---- input (read by Input) ----

		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static string typed = "";
		internal static Vector3 mousePosition;
		internal static bool mouseDown, mouseHeld, mouseUp;
		internal static List<Touch> touches = new List<Touch>();
		static List<KeyCode> pendingKeys = new List<KeyCode>();
		static string pendingTyped = "";
		static Queue<KeyValuePair<int, Vector3>> mouseEvents = new Queue<KeyValuePair<int, Vector3>>();
		static Queue<Touch[]> touchFrames = new Queue<Touch[]>();

		public static void KeyDown(KeyCode key) { pendingKeys.Add(key); }
		public static void TypeText(string s) { pendingTyped += s; }
		public static void MouseMove(Vector3 p) { mouseEvents.Enqueue(new KeyValuePair<int, Vector3>(0, p)); }
		public static void MouseDown(Vector3 p) { mouseEvents.Enqueue(new KeyValuePair<int, Vector3>(1, p)); }
		public static void MouseUp(Vector3 p) { mouseEvents.Enqueue(new KeyValuePair<int, Vector3>(2, p)); }
		public static void Tap(Vector3 screenPoint) { MouseDown(screenPoint); MouseUp(screenPoint); }
		public static void TouchFrame(params Touch[] frame) { touchFrames.Enqueue(frame); } // the touches of one frame; none once the queue is empty

		// A key fed by KeyDown is down and held on the next frame and up on the frame after; one mouse event a frame.
		internal static void beginFrameInput()
		{
			keysUp.UnionWith(keysHeld);
			keysHeld.Clear();
			foreach (KeyCode k in pendingKeys) { keysDown.Add(k); keysHeld.Add(k); keysUp.Remove(k); }
			pendingKeys.Clear();
			typed = pendingTyped;
			pendingTyped = "";
			touches.Clear();
			if (touchFrames.Count > 0) touches.AddRange(touchFrames.Dequeue());
			if (mouseEvents.Count > 0) {
				KeyValuePair<int, Vector3> e = mouseEvents.Dequeue();
				mousePosition = e.Value;
				if (e.Key == 1) mouseDown = mouseHeld = true;
				if (e.Key == 2) { mouseUp = true; mouseHeld = false; }
			}
		}

		internal static void endFrameInput()
		{
			keysDown.Clear();
			keysUp.Clear();
			typed = "";
			mouseDown = mouseUp = false;
		}
	}
}
