// Stand-in engine internals: object registry, lifecycle messages, coroutines, Invoke, destroys, scene loads and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Hosting;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<PendingLoad> loads = new List<PendingLoad>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Dictionary<string, Type> typeNames = new Dictionary<string, Type>();
		static readonly List<Action> posted = new List<Action>();
		internal static bool inFrame;
		internal static int suspend;

		class InvokeEntry { public MonoBehaviour mb; public string name; public double at; public float rate; public int frame; public bool gone; }
		class PendingLoad { public string name; public bool additive; public AsyncOperation op; }

		static int CurrentFrame { get { return inFrame ? Time.frameCount : Time.frameCount - 1; } }

		// ---- messages by name ----
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || n > 1 || m.IsGenericMethodDefinition) continue;
					if (found == null || n == (withArg ? 1 : 0)) found = m;
				}
			methods[key] = found;
			return found;
		}

		static object Invoke(object target, MethodInfo m, object value)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static object CallByName(MonoBehaviour mb, string name, object value, out bool found)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value != null);
			found = m != null;
			return found ? Invoke(mb, m, value) : null;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0) return;
			if (Invoke(mb, m, null) is IEnumerator e) StartCoroutine(mb, e, name);
		}

		internal static bool Send(GameObject go, string name, object value, bool broadcast)
		{
			if (!go.activeInHierarchy) return true;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, value != null);
				if (m == null) continue;
				any = true;
				Invoke(mb, m, value);
			}
			if (broadcast)
				foreach (Transform t in go.transform.children.ToArray())
					any |= Send(t.gameObject, name, value, true);
			return any;
		}

		internal static void SendToAll(string name, object value)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || !mb.go.activeInHierarchy || mb.go.IsAsset) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, value != null);
				if (m != null) Invoke(mb, m, value);
			}
		}

		internal static Type FindComponentType(string name)
		{
			if (typeNames.TryGetValue(name, out Type found)) return found;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
						return typeNames[name] = t;
			}
			return null;
		}

		// ---- lifecycle ----
		internal static void Refresh(GameObject go)
		{
			if (suspend > 0 || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Refresh(mb);
			foreach (Transform t in go.transform.children.ToArray())
				Refresh(t.gameObject);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (suspend > 0 || mb.destroyed) return;
			GameObject go = mb.go;
			if (!mb.awoken && Live(go))
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.destroyed) return;
			}
			bool on = mb.on && Live(go);
			if (on && !mb.isOn)
			{
				mb.isOn = true;
				if (!mb.started && !mb.queued)
				{
					mb.queued = true;
					startQueue.Add(mb);
				}
				Call(mb, "OnEnable");
			}
			else if (!on && mb.isOn)
			{
				mb.isOn = false;
				Call(mb, "OnDisable");
			}
			if (!Live(go)) StopCoroutines(mb, null);
		}

		static bool Live(GameObject go) { return !go.destroyed && go.activeInHierarchy && !go.IsAsset; }

		static void RunStarts()
		{
			for (int round = 0; round < 100 && startQueue.Count > 0; round++)
			{
				MonoBehaviour[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.queued = false;
					if (mb.destroyed || mb.started || !mb.isOn) continue;
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isOn && mb.started && !mb.destroyed) Call(mb, name);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (mb.destroyed || !Live(mb.go))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb, method = name };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.wait = y;
				co.yieldFrame = CurrentFrame;
				if (y is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool fixedPhase)
		{
			object w = co.wait;
			if (w is WaitForFixedUpdate) return fixedPhase;
			if (fixedPhase) return false;
			if (w is WaitForSeconds) return Time.now >= co.resumeAt - 1e-5 && CurrentFrame > co.yieldFrame;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			// Any other yielded value resumes on a later frame, including WaitForEndOfFrame, which
			// Unity resumes at the end of the same frame.
			return CurrentFrame > co.yieldFrame;
		}

		static void ResumeCoroutines(bool fixedPhase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !Live(co.owner.go)) co.done = true;
				else if (Ready(co, fixedPhase)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)mb && (name == null || co.method == name)) co.done = true;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.now + time, rate = rate, frame = CurrentFrame });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (InvokeEntry e in invokes)
				if (e.mb == (object)mb && (name == null || e.name == name)) e.gone = true;
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return invokes.Exists(e => !e.gone && e.mb == (object)mb && (name == null || e.name == name));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.gone || e.mb.destroyed) { e.gone = true; continue; }
				if (Time.now < e.at - 1e-5 || CurrentFrame <= e.frame) continue;
				if (e.rate > 0) e.at += e.rate;
				else e.gone = true;
				e.frame = CurrentFrame;
				CallByName(e.mb, e.name, null, out bool found);
				if (!found) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
			}
			invokes.RemoveAll(e => e.gone);
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		static void ProcessDestroys()
		{
			for (int round = 0; round < 10; round++)
			{
				List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(d => d.Value <= Time.now + 1e-5);
				if (due.Count == 0) return;
				destroyQueue.RemoveAll(d => d.Value <= Time.now + 1e-5);
				foreach (var d in due) DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.dying) return;
				go.dying = true;
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyComponent(c);
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				go.destroyed = go.transform.destroyed = true;
				go.transform.Detach();
				objects.Remove(go);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component comp)
				DestroyComponent(comp);
			else
				obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.isOn)
				{
					mb.isOn = false;
					Call(mb, "OnDisable");
				}
				if (mb.awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, null);
				CancelInvoke(mb, null);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
			c.go.components.Remove(c);
		}

		// ---- find ----
		internal static Object[] Find(Type type, bool includeAssets)
		{
			var list = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (g.destroyed || (!includeAssets && (g.IsAsset || !g.activeInHierarchy))) continue;
				if (type.IsInstanceOfType(g)) list.Add(g);
				foreach (Component c in g.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			if (includeAssets)
				foreach (Object o in Resources.assets.Values)
					if (!(o is GameObject) && !o.destroyed && type.IsInstanceOfType(o) && !list.Contains(o)) list.Add(o);
			Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Object[])arr;
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.CloneBare();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			suspend++;
			try
			{
				root = CopyTree(src, map, pairs);
				root.name = src.name + "(Clone)";
				root.transform.lp = position ?? src.transform.position;
				root.transform.lr = rotation ?? src.transform.rotation;
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			}
			finally { suspend--; }
			Refresh(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.ls = src.transform.ls;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy;
				try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); continue; }
				go.Attach(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform ch in src.transform.children)
			{
				if (ch.destroyed) continue;
				Transform t = CopyTree(ch.gameObject, map, pairs).transform;
				t.SetParent(go.transform, false);
				t.lp = ch.lp;
				t.lr = ch.lr;
			}
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).on = b.on;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyDeclaredFields(t, src, dst, map, 0);
		}

		static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, object> map, int depth)
		{
			// Private fields are copied here even without SerializeField, whereas Unity's
			// Instantiate leaves such fields at their defaults in the clone.
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Copyable(f.FieldType))
					f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
		}

		static bool Copyable(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t == typeof(string) || t.IsArray || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
			// A field of a class Unity does not serialize (no [Serializable], e.g. Attackable's BuffContainer) is not copied: the clone keeps its own.
			return !typeof(IEnumerable).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 7) return v;
			if (v is Array a)
			{
				if (a.Rank != 1) return v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) list.Add(CloneValue(x, map, depth + 1));
				return list;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) || !Copyable(t)) return v;
			object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				CopyDeclaredFields(k, v, clone, map, depth + 1);
			return clone;
		}

		// ---- scenes ----
		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			if (op == null && !inFrame) DoLoad(name, additive);
			else loads.Add(new PendingLoad { name = name, additive = additive, op = op });
		}

		static void ProcessLoads(bool async)
		{
			foreach (PendingLoad p in loads.ToArray())
			{
				if ((p.op != null) != async) continue;
				loads.Remove(p);
				DoLoad(p.name, p.additive);
				if (p.op != null) p.op.done = true;
			}
		}

		static void DoLoad(string name, bool additive)
		{
			Action build = Scenes.Get(name);
			if (build == null)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parent == null && !g.assetFlag && !g.keepOnLoad) DestroyNow(g);
				Application.loadedLevelNameValue = name;
			}
			int first = objects.Count;
			suspend++;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { suspend--; }
			Network.SceneBuilt(name, objects.GetRange(first, objects.Count - first));
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null) Refresh(g);
		}

		// ---- frame ----
		internal static void Post(Action a) { posted.Add(a); }

		static void RunPosted()
		{
			Action[] due = posted.ToArray();
			posted.Clear();
			foreach (Action a in due) a();
		}

		internal static void RunFrame()
		{
			inFrame = true;
			try
			{
				Time.BeginFrame();
				ProcessLoads(true);
				RunPosted();
				RunStarts();
				Network.Dispatch();
				CallAll("Update");
				ResumeCoroutines(false);
				RunInvokes();
				CallAll("LateUpdate");
				// Unity calls FixedUpdate on a fixed timestep, zero or several times per frame and
				// before Update, but here it runs exactly once per frame after LateUpdate, so
				// WaitForFixedUpdate also resumes once per frame.
				CallAll("FixedUpdate");
				ResumeCoroutines(true);
				ImGui.BeginFrame();
				CallAll("OnGUI");
				ImGui.EndFrame();
				ProcessDestroys();
				ProcessLoads(false);
			}
			finally { inFrame = false; }
			Time.EndFrame();
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null) DestroyNow(g);
			objects.Clear();
			behaviours.Clear();
			startQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			loads.Clear();
			posted.Clear();
			suspend = 0;
			inFrame = false;
		}
	}
}
