/*
 * Runs listeners once a subclass calls SetInitialized; listeners added afterwards run at once.
 * Destroying any instance of T resets this.
 */
using System;
using UnityEngine;

namespace LB_Utility.Unity
{
	public class OrderedInitializer<T> : MonoBehaviour where T : OrderedInitializer<T>
	{
		private static readonly OnceEvent s_initialized = new OnceEvent();

		public static void AddInitializedListener( Action _onInitialized )
		{
			s_initialized.AddListener( _onInitialized );
		}

		protected void SetInitialized()
		{
			s_initialized.Raise();
		}

		protected virtual void OnDestroy()
		{
			s_initialized.Reset();
		}
	}
}
