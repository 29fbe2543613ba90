// Stand-in for UnityEngine's coroutine types (Unity 3 API): WaitForSeconds (scaled time), WaitForEndOfFrame and
// Coroutine (a running routine, owned by the script it was started on, that another coroutine can wait on).
// Engine.Step resumes them at their points of the frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public partial class WaitForEndOfFrame { }

	public partial class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		object wait;
		int frame;
		double until;
		Coroutine waiter;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner.gameObject.m_active)
			{
				Console.WriteLine("StartCoroutine: '" + owner.name + "' is inactive, the coroutine does not run");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
			owner.m_coroutines.Add(c);
			Engine.coroutines.Add(c);
			c.Resume();
			return c;
		}

		internal void Stop()
		{
			done = true;
			owner.m_coroutines.Remove(this);
		}

		// Runs the routine to its next yield; the step in progress finishes even if the routine is stopped meanwhile.
		void Resume()
		{
			object current;
			try
			{
				if (!routine.MoveNext()) { Finish(); return; }
				current = routine.Current;
			}
			catch (Exception e)
			{
				Engine.LogException(e);
				Finish();
				return;
			}
			if (done) return;
			wait = current;
			frame = Time.frameCount;
			if (current is WaitForSeconds w) until = Time.current + w.seconds;
			Coroutine child = current as Coroutine;
			if (child != null)
			{
				if (child.done) wait = null;
				else child.waiter = this;
			}
		}

		void Finish()
		{
			Stop();
			if (waiter != null && !waiter.done) waiter.Resume();
		}

		bool Ready()
		{
			if (wait is WaitForEndOfFrame || wait is Coroutine || frame >= Time.frameCount) return false;
			return !(wait is WaitForSeconds) || Time.now + 1e-5 >= until;
		}

		// phase 0: after Update (null, WaitForSeconds, anything else), 1: end of frame.
		internal static void Run(int phase)
		{
			int n = Engine.coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = Engine.coroutines[i];
				if (c.done) continue;
				if (phase == 0 ? c.Ready() : c.wait is WaitForEndOfFrame) c.Resume();
			}
		}
	}
}
