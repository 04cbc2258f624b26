/*
 * Base for screens that start hidden and show or hide by setting their GameObject active. They
 * join or leave UIManager's input stack as they do. Show and Hide act only on a change of state
 * unless forced, and call internal hooks that subclasses extend. Hide raises OnHide last, after
 * the screen has unregistered.
 */
using System;
using UnityEngine;
using Rewired;
using LB_Utility.Singletons;

namespace ELLEDEX.UI.Core
{
	/// <summary>A screen that is shown and hidden, and takes the UI input while it is the newest receiver.</summary>
	public class UIScreenBase : MonoBehaviour
	{
		public event Action OnHide;

		[SerializeField]
		private Behaviour m_cursorCounterMovement = null;

		protected virtual void Awake()
		{
			SetVisualState( false );
		}

		protected virtual void OnDestroy()
		{
			// The manager may already be destroyed when screens are torn down, so it is checked
			// before unregistering.
			if( MonoBehaviourSingleton<UIManager>.Instance != null )
			{
				MonoBehaviourSingleton<UIManager>.Instance.RemoveActiveInputReceiver( this );
			}
		}

		public void Show( bool _bForce = false )
		{
			// A forced show on a visible screen reruns OnShowInternal, which moves the screen to
			// the top of the input stack.
			if( gameObject.activeSelf && !_bForce )
			{
				return;
			}

			SetVisualState( true );
			OnShowInternal();
		}

		public void Hide()
		{
			if( !gameObject.activeSelf )
			{
				return;
			}

			SetVisualState( false );
			OnHideInternal();
			OnHide?.Invoke();
		}

		public void SetVisualState( bool _bVisible )
		{
			gameObject.SetActive( _bVisible );
		}

		protected virtual void OnShowInternal()
		{
			MonoBehaviourSingleton<UIManager>.Instance.AddActiveInputReceiver( this );
		}

		protected virtual void OnHideInternal()
		{
			MonoBehaviourSingleton<UIManager>.Instance.RemoveActiveInputReceiver( this );
		}

		public virtual void MenuBack()
		{
			Hide();
		}

		public virtual bool bHandleUiInput( Player _reUiPlayer )
		{
			// Returning false lets UIManager treat UIBack as a request to go back.
			return false;
		}

		protected void TryStopCursorCounterMovement()
		{
			if( m_cursorCounterMovement != null )
			{
				m_cursorCounterMovement.enabled = false;
			}
		}

		protected void TryStartCursorCounterMovement()
		{
			if( m_cursorCounterMovement != null )
			{
				m_cursorCounterMovement.enabled = true;
			}
		}
	}
}
