// stand-in of UnityEngine.YieldInstruction, WaitForSeconds and Coroutine: the coroutine scheduler
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines are stepped by UnityHost's frames through RunAll rather than by the engine, and
	/// the first step runs inside Start, as in Unity.
	/// </summary>
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float fSeconds;
		public WaitForSeconds(float seconds) { fSeconds = seconds; }
	}

	//yields: null or anything else (a WWW is done already) = next frame, WaitForSeconds = game time,
	//a Coroutine or a nested IEnumerator = until it ends
	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> all = new List<Coroutine>();

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done, byName;
		int resumeFrame;
		double resumeTime;
		Coroutine waitFor;
		List<Coroutine> waiters;

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.routine = routine;
			string n = routine.GetType().Name;
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			c.method = a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
			all.Add(c);
			c.Advance();
			return c;
		}

		void Advance()
		{
			if (done) return;
			if (owner.destroyed) { done = true; return; }
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { UnityHost.Report(e); more = false; }
			if (!more || done) { Finish(); return; }
			object y = routine.Current;
			resumeFrame = Time.frameCount + 1;
			resumeTime = 0;
			waitFor = null;
			if (y is WaitForSeconds) resumeTime = Time.now + ((WaitForSeconds)y).fSeconds;
			else if (y is IEnumerator) WaitOn(Start(owner, (IEnumerator)y));
			else if (y is Coroutine) WaitOn((Coroutine)y);
		}

		void WaitOn(Coroutine c)
		{
			if (c.done) return;
			waitFor = c;
			if (c.waiters == null) c.waiters = new List<Coroutine>();
			c.waiters.Add(this);
		}

		void Finish()
		{
			done = true;
			if (waiters == null) return;
			foreach (Coroutine w in waiters.ToArray())
				if (w.waitFor == this) { w.waitFor = null; w.Advance(); }
		}

		internal static void RunAll()
		{
			foreach (Coroutine c in all.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (((object)c.waitFor != null && !c.waitFor.done) || Time.frameCount < c.resumeFrame || Time.now + 1e-6 < c.resumeTime) continue;
				c.Advance();
			}
			all.RemoveAll(c => c.done);
		}

		//methodName null: every coroutine of the behaviour; else those started by that name
		internal static void Stop(MonoBehaviour mb, string methodName)
		{
			foreach (Coroutine c in all)
				if ((object)c.owner == mb && (methodName == null || (c.byName && c.method == methodName))) c.done = true;
		}
	}
}
