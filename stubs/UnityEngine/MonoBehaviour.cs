// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and the messages found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, live, pending;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			Message m = Message.Find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.method.ReturnType)) {
				Host.Print("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Host.StartRoutine(this, (IEnumerator)m.method.Invoke(this, m.Args(value)), methodName);
		}
		public void StopCoroutine(string methodName) { Host.StopRoutines(this, methodName); }
		public void StopAllCoroutines() { Host.StopRoutines(this, null); }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal object wait;
		internal int frame;
		internal double until;

		internal bool Ready {
			get {
				if (frame >= Time.frameCount)
					return false;
				if (wait is WaitForSeconds)
					return Time.now >= until;
				return !(wait is Coroutine) || ((Coroutine)wait).done;
			}
		}
	}

	public sealed class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A script method called by name (Awake, Update, OnTriggerEnter, SendMessage targets...): private and inherited ones too.
	internal sealed class Message {
		static readonly Dictionary<Type, Dictionary<string, Message>> cache = new Dictionary<Type, Dictionary<string, Message>>();
		internal MethodInfo method;
		Type param;

		internal static Message Find(Type type, string name) {
			Dictionary<string, Message> byName;
			if (!cache.TryGetValue(type, out byName))
				cache[type] = byName = new Dictionary<string, Message>();
			Message m;
			if (byName.TryGetValue(name, out m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					ParameterInfo[] ps = mi.GetParameters();
					if (mi.Name == name && ps.Length <= 1 && !mi.IsGenericMethodDefinition && (m == null || ps.Length > 0)) {
						m = new Message();
						m.method = mi;
						m.param = ps.Length == 1 ? ps[0].ParameterType : null;
					}
				}
			byName[name] = m;
			return m;
		}

		internal object[] Args(object value) {
			if (param == null)
				return null;
			if (value == null)
				return new object[] { param.IsValueType ? Activator.CreateInstance(param) : null };
			if (!param.IsInstanceOfType(value) && param.IsPrimitive && value is IConvertible)
				value = Convert.ChangeType(value, param);
			return new object[] { value };
		}

		// Calls it; exceptions are printed and the frame goes on; an IEnumerator result runs as a coroutine.
		internal void Call(MonoBehaviour b, object value) {
			try {
				IEnumerator e = method.Invoke(b, Args(value)) as IEnumerator;
				if (e != null)
					Host.StartRoutine(b, e, method.Name);
			} catch (TargetInvocationException ex) {
				Host.PrintException(ex.InnerException);
			} catch (ArgumentException ex) {
				Host.PrintException(ex);
			}
		}

		internal static bool Send(MonoBehaviour b, string name, object value = null) {
			Message m = Find(b.GetType(), name);
			if (m != null)
				m.Call(b, value);
			return m != null;
		}
	}
}
