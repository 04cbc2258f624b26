/*
 * Keeps a stack of UI screens that take input, and each frame passes player 0's input to the
 * newest one. It also wraps Rewired button checks and the menu sound effects. Screens push
 * themselves as they show and pop themselves as they hide, so the last screen shown that is still
 * visible is the one that receives input.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using RewiredConsts;
using LB_Utility.Singletons;
using ELLEDEX.Audio;

namespace ELLEDEX.UI.Core
{
	public class UIManager : MonoBehaviourSingleton<UIManager>
	{
		public static class UIConstants
		{
			public static readonly AudioClipData StartGameSFX   = new AudioClipData( new AudioClip { name = "StartGame" } );
			public static readonly AudioClipData MenuBackSFX    = new AudioClipData( new AudioClip { name = "MenuBack" } );
			public static readonly AudioClipData SwitchPageSFX  = new AudioClipData( new AudioClip { name = "SwitchPage" } );
			public static readonly AudioClipData ButtonPressSFX = new AudioClipData( new AudioClip { name = "ButtonPress" } );
		}

		/// <summary>
		/// The newest receiver is last in the list, and no screen appears twice.
		/// </summary>
		private readonly List<UIScreenBase> m_listActiveInputReceivers = new List<UIScreenBase>();

		public PlayerMouse PlayerMouse { get; } = new PlayerMouse();

		public void AddActiveInputReceiver( UIScreenBase _receiver )
		{
			// Removing first moves a screen that is already present to the top instead of adding
			// it twice: with [A, B], adding A gives [B, A].
			m_listActiveInputReceivers.Remove( _receiver );
			m_listActiveInputReceivers.Add( _receiver );
		}

		public void RemoveActiveInputReceiver( UIScreenBase _receiver )
		{
			m_listActiveInputReceivers.Remove( _receiver );
		}

		private void Update()
		{
			if( m_listActiveInputReceivers.Count == 0 )
			{
				return;
			}

			UIScreenBase receiver = m_listActiveInputReceivers[m_listActiveInputReceivers.Count - 1];
			Player player = ReInput.players.GetPlayer( 0 );
			// The screen gets the first look at the input. Only when it reports that it did not
			// handle this frame's input is UIBack checked and MenuBack called, which by default
			// hides the screen and so pops it.
			if( !receiver.bHandleUiInput( player ) && player.GetButtonDown( Actions.UIBack ) )
			{
				receiver.MenuBack();
			}
		}

		public bool bButtonDown( int _iAction )
		{
			return ReInput.players.GetPlayer( 0 ).GetButtonDown( _iAction );
		}

		public bool bUiSwitchLeftPrimaryInputDown()
		{
			return bButtonDown( Actions.UISwitchLeftPrimary );
		}

		public bool bUiSwitchRightPrimaryInputDown()
		{
			return bButtonDown( Actions.UISwitchRightPrimary );
		}

		public static void PlayMenuBackSFX()
		{
			PlayOneShotSFX( UIConstants.MenuBackSFX );
		}

		public static void PlaySwitchPageSFX()
		{
			PlayOneShotSFX( UIConstants.SwitchPageSFX );
		}

		public static void PlayButtonPressSFX()
		{
			PlayOneShotSFX( UIConstants.ButtonPressSFX );
		}

		public static void PlayOneShotSFX( AudioClipData _clipData )
		{
			UIAudio.PlayOneShot( _clipData );
		}
	}
}
