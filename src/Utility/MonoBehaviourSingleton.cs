/*
 * Makes the last awakened instance of T reachable through Instance, and lets callers wait for it
 * through a once event. The event resets when that instance is destroyed.
 */
using System;
using UnityEngine;

namespace LB_Utility.Singletons
{
	public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
	{
		/// <summary>
		/// A static field of a generic type exists once per T, so each singleton type has its own
		/// event.
		/// </summary>
		private static readonly OnceEvent s_instanceCreated = new OnceEvent();

		public static T Instance { get; private set; }

		public static void AddInstanceCreatedListener( Action _onInstanceCreated )
		{
			s_instanceCreated.AddListener( _onInstanceCreated );
		}

		protected virtual void Awake()
		{
			Instance = (T)this;
			s_instanceCreated.Raise();
		}

		protected virtual void OnDestroy()
		{
			if( Instance == this )
			{
				Instance = null;
				s_instanceCreated.Reset();
			}
		}
	}
}
