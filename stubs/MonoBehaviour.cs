// Stand-in for UnityEngine.MonoBehaviour: Invoke, coroutines, print; and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = EngineHost.clock + time });
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.startCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = EngineHost.call(this, methodName, value) as IEnumerator;
			if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return EngineHost.startCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in EngineHost.coroutines) if (c.owner == (object)this && c.methodName == methodName) c.done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.coroutines) if (c.owner == (object)this) c.done = true;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;
		internal int stepFrame;
		internal double resumeAt;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
