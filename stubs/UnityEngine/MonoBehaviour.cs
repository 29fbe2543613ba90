// Stand-in for UnityEngine's Behaviour and MonoBehaviour (Unity 3 API): `enabled` with OnEnable/OnDisable, coroutines
// owned by the script they are started on, and Invoke timers by method name (private methods too) in scaled time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour s = this as MonoBehaviour;
				if (s != null && s.m_awoken && !s.m_destroyed && gameObject.m_active && !gameObject.m_asset)
					Engine.Send(s, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		internal List<Coroutine> m_coroutines = new List<Coroutine>();

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public bool cancelled;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			// A name with no matching method gives null here, with no message. Unity logs an error
			// that the coroutine couldn't be started.
			IEnumerator routine = (IEnumerator)Engine.Call(this, Engine.Message(GetType(), methodName), null);
			return routine == null ? null : Coroutine.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				if (c.method == methodName) c.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				if (c.routine == routine) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_coroutines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Invocation { owner = this, method = methodName, due = Time.now + time });
		}

		public void CancelInvoke()
		{
			foreach (Invocation i in Engine.invokes) if (ReferenceEquals(i.owner, this)) i.cancelled = true;
		}

		public void CancelInvoke(string methodName)
		{
			foreach (Invocation i in Engine.invokes) if (ReferenceEquals(i.owner, this) && i.method == methodName) i.cancelled = true;
		}

		public bool IsInvoking(string methodName)
		{
			foreach (Invocation i in Engine.invokes)
				if (ReferenceEquals(i.owner, this) && i.method == methodName && !i.cancelled) return true;
			return false;
		}
	}
}
