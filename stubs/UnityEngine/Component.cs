// stand-in of UnityEngine.Component, Behaviour and MonoBehaviour (invokes and coroutines)
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Components reach their object only through the go field set when they are attached, and
	/// MonoBehaviour hands its invokes to UnityHost and its coroutines to the Coroutine scheduler
	/// in place of the engine's loop.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Camera camera { get { return go.camera; } }
		public Animation animation { get { return go.animation; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
	}

	public class Behaviour : Component
	{
		internal bool bEnabled = true;

		public bool enabled
		{
			get { return bEnabled; }
			set
			{
				if (bEnabled == value) return;
				bEnabled = value;
				if (this is MonoBehaviour) UnityHost.Refresh((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, running, started;

		public void Invoke(string methodName, float time) { UnityHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { UnityHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { UnityHost.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { UnityHost.CancelInvokes(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!go.scene || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		//as Unity: only a coroutine started by its name can be stopped by its name
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			System.Reflection.MethodInfo m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value }));
			if (c != null) c.byName = true;
			return c;
		}

		public void StopCoroutine(string methodName) { Coroutine.Stop(this, methodName); }
		public void StopAllCoroutines() { Coroutine.Stop(this, null); }
	}
}
