/*
 * Shows and hides the loading screen object after timed waits, run as coroutines on the singleton.
 */
using System;
using System.Collections;
using UnityEngine;
using LB_Utility.Singletons;

namespace ELLEDEX.LoadingScreenSystem
{
	public enum TransitionType { Game }

	public class LoadingScreen : MonoBehaviourSingleton<LoadingScreen>
	{
		[SerializeField]
		private float m_fFadeTime = 0.5f;

		public static void RequestFadeIn( TransitionType _eTransitionType, Action _onFadedIn, bool _bInstant, float _fDelay )
		{
			// An instant request skips the fade wait but still waits _fDelay.
			Instance.StartCoroutine( Instance.coroFadeIn( _onFadedIn, _bInstant ? 0f : Instance.m_fFadeTime, _fDelay ) );
		}

		public static void RequestFadeOut()
		{
			Instance.StartCoroutine( Instance.coroFadeOut() );
		}

		private IEnumerator coroFadeIn( Action _onFadedIn, float _fFadeTime, float _fDelay )
		{
			// Unscaled time keeps these waits running while the time scale is zero.
			for( float fTime = 0f; fTime < _fDelay; fTime += Time.unscaledDeltaTime )
			{
				yield return null;
			}

			gameObject.SetActive( true );

			for( float fTime = 0f; fTime < _fFadeTime; fTime += Time.unscaledDeltaTime )
			{
				yield return null;
			}

			// With no delay and an instant fade neither loop yields, so the object is shown and
			// the callback runs inside the StartCoroutine call.
			_onFadedIn?.Invoke();
		}

		private IEnumerator coroFadeOut()
		{
			for( float fTime = 0f; fTime < m_fFadeTime; fTime += Time.unscaledDeltaTime )
			{
				yield return null;
			}

			gameObject.SetActive( false );
		}
	}
}
