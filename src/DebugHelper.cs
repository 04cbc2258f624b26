/*
 * Passes a message straight to Unity's Debug.Log.
 */
using UnityEngine;

namespace ELLEDEX
{
	public static class DebugHelper
	{
		public static void Log( string _strMessage )
		{
			Debug.Log( _strMessage );
		}
	}
}
