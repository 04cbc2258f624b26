/*
 * Drives the character library screen from the CharacterLibraryManager's events: active state,
 * character count and selection decide whether this screen shows, which of the play, create and
 * delete buttons appear, the selected name and the "+N" scroll counters. While shown it registers
 * with UIManager as an input receiver, and bHandleUiInput passes pointer hover, select and
 * left/right navigation to the manager singleton. ShowLifetimeStatsUI hides the screen, isolates
 * the front character and lets it be rotated, and OnHideLifetimeStats undoes each step. In the
 * MainMenu context it also hooks MainMenuUI.OnStartGame after library initialization to play the
 * front character's teleport animation.
 */
using TMPro;
using UnityEngine;
using LB_Utility.Singletons;
using ELLEDEX.InputUtils;
using ELLEDEX.CharacterCreation;
using ELLEDEX.CharacterCreation.CharacterLibrary;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.GameSettings;
using ELLEDEX.UI.Miscellaneous.LifetimeStats;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.GameState;

namespace ELLEDEX.UI.MainMenu.CharacterLibrary
{
	public class CharacterLibraryMenu : UIScreenBase
	{
		[SerializeField]
		private CharacterLibraryManager m_characterLibrary                   = null;

		[SerializeField]
		private CharacterProgressionInfoDisplay m_progressionInfoDisplay     = null;

		[SerializeField]
		private LifetimeStatsUI m_lifetimeStatsUI                          = null;

		[SerializeField]
		private Transform m_tCameraAnchorLifetimeStats                       = null;

		[SerializeField]
		private UiTransformRotationHandler m_characterRotationInputHandler   = null;

		[SerializeField]
		private GameObject m_goButtonSpacingLeft                             = null;

		[SerializeField]
		private GameObject m_goPlayButton                                    = null;

		[SerializeField]
		private GameObject m_goCreateButtonBig                               = null;

		[SerializeField]
		private GameObject m_goCreateButtonSmall                             = null;

		[SerializeField]
		private GameObject m_goDeleteButton                                  = null;

		[SerializeField]
		private GameObject m_goButtonSpacingRight                            = null;

		[SerializeField]
		private GameObject m_goScrollAmountLeft                              = null;

		[SerializeField]
		private GameObject m_goScrollAmountRight                             = null;

		[SerializeField]
		private TextMeshProUGUI m_txtSelectedCharacterName                   = null;

		[SerializeField]
		private TextMeshProUGUI m_txtScrollAmountLeft                        = null;

		[SerializeField]
		private TextMeshProUGUI m_txtScrollAmountRight                       = null;

		/// <summary>
		/// Rewired action id read in bHandleUiInput; a press of it is passed to the manager's
		/// bOnSelectCharacterInput.
		/// </summary>
		[SerializeField, Rewired.ActionIdProperty( typeof( RewiredConsts.Actions ) )]
		private int m_iSelectCharacterAction                                 = 0;

		/// <summary>
		/// Last count received from OnCharacterCountChanged; UpdateScrollAmountTexts uses it for
		/// the right-hand scroll count, so that count reflects the most recent count event.
		/// </summary>
		private int m_iCharactersInLibrary                                   = 0;
		/// <summary>
		/// Name from the latest selection event, set to empty in Awake; DeleteCharacter and the
		/// lifetime stats view act on it.
		/// </summary>
		private string m_strSelectedCharacter                                = null;
		
		/// <summary>
		/// The UIManager singleton may already be gone during teardown, so the receiver is removed
		/// only when it still exists; the OnStartGame unsubscribe uses the same context check as
		/// OnLibraryInitialized.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			MkMovementChoiceMenu.OnShow -= OnShowMkMovementChoiceMenu;

			if( MonoBehaviourSingleton<UIManager>.Instance != null )
			{
				MonoBehaviourSingleton<UIManager>.Instance.RemoveActiveInputReceiver( this );
			}

			if( m_characterLibrary.eContext == CharacterLibraryContext.MainMenu )
			{
				MainMenuUI.OnStartGame -= OnStartGame;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			SetVisualState( false );
			
			// An empty name clears the label and also clears the progression display, because
			// empty names pass the check in OnSelectedCharacterChanged in any context.
			OnSelectedCharacterChanged( string.Empty );

			CharacterLibraryManager.AddLibraryInitializedListener( OnLibraryInitialized );
			m_characterLibrary.OnActiveStateChanged      += OnCharacterLibraryActiveStateChanged;
			m_characterLibrary.OnCharacterCountChanged   += OnCharacterCountChanged;
			m_characterLibrary.OnSelectedCharacterChanged += OnSelectedCharacterChanged;

			MkMovementChoiceMenu.OnShow  += OnShowMkMovementChoiceMenu;

			// The stats button is wired only when a LifetimeStatsUI is assigned, since
			// ShowLifetimeStatsUI uses it directly.
			if( m_lifetimeStatsUI != null )
			{
				m_progressionInfoDisplay.LifetimeStatsButton.OnPointerEntered	+= OnPointerEnteredLifetimeStatsButton;
				m_progressionInfoDisplay.LifetimeStatsButton.OnPointerExited	+= OnPointerExitedLifetimeStatsButton;
				m_progressionInfoDisplay.LifetimeStatsButton.onClick.AddListener( ShowLifetimeStatsUI );
			}
		}

		/// <summary>
		/// Runs when the library reports it is initialized; only the MainMenu context subscribes to
		/// MainMenuUI.OnStartGame.
		/// </summary>
		private void OnLibraryInitialized()
		{
			if( m_characterLibrary.eContext == CharacterLibraryContext.MainMenu )
			{
				MainMenuUI.OnStartGame += OnStartGame;
			}
		}

		/// <summary>
		/// Only the Default state shows this screen; every other state, including the Inactive
		/// state set by MenuBack, hides it.
		/// </summary>
		private void OnCharacterLibraryActiveStateChanged( CharacterLibraryManager.ActiveState _eActiveState )
		{
			if( _eActiveState == CharacterLibraryManager.ActiveState.Default )
			{
				Show();
			}
			else
			{
				Hide();
			}
		}

		private void OnCharacterCountChanged( int _iCharacters )
		{
			m_iCharactersInLibrary = _iCharacters;
			// bHasCharacters also requires a context other than CharacterSelect, so the delete
			// button and left spacer stay off there. Example: 0 characters shows only the big
			// create button and right spacer; 3 characters in MainMenu shows left spacer, play,
			// small create and delete.
			bool bHasCharacters = _iCharacters > 0 && m_characterLibrary.eContext != CharacterLibraryContext.CharacterSelect;

			m_goButtonSpacingLeft.SetActive( bHasCharacters );
			m_goPlayButton.SetActive( _iCharacters > 0 );
			m_goCreateButtonBig.SetActive( _iCharacters == 0 );
			m_goCreateButtonSmall.SetActive( _iCharacters > 0 );
			m_goDeleteButton.SetActive( bHasCharacters );
			m_goButtonSpacingRight.SetActive( _iCharacters == 0 );
		}

		private void OnSelectedCharacterChanged( string _strName )
		{
			m_strSelectedCharacter = _strName;
			m_txtSelectedCharacterName.text = _strName;

			UpdateScrollAmountTexts();

			// The progression display follows the selection only in the MainMenu context, but an
			// empty name always clears it.
			if( string.IsNullOrEmpty( _strName ) || m_characterLibrary.eContext == CharacterLibraryContext.MainMenu )
			{
				m_progressionInfoDisplay.SetCharacter( _strName );
			}
		}

		protected override void OnShowInternal()
		{
			MonoBehaviourSingleton<UIManager>.Instance.AddActiveInputReceiver( this );
		}

		protected override void OnHideInternal()
		{
			MonoBehaviourSingleton<UIManager>.Instance.RemoveActiveInputReceiver( this );
		}

		public override void MenuBack()
		{
			// When the manager raises its state event, the handler hides this screen, since
			// Inactive is not Default.
			m_characterLibrary.SetActiveState( CharacterLibraryManager.ActiveState.Inactive );

			UIManager.PlayMenuBackSFX();
		}

		public void CreateNewCharacter()
		{
			m_characterLibrary.CreateNewCharacter();
			Hide();
		}

		public void StartGame()
		{
			Hide();
			MonoBehaviourSingleton<CharacterLibraryManager>.Instance.ChooseCurrentCharacter();

			// In the MainMenu context the teleport is not played here; MainMenuUI raises
			// OnStartGame, and OnStartGame below plays it while the library is not Inactive. Other
			// contexts play it right after the character is chosen.
			if( m_characterLibrary.eContext != CharacterLibraryContext.MainMenu )
			{
				PlayTeleportAnimation();
			}
		}

		private void OnStartGame()
		{
			// Subscribed only in the MainMenu context; the animation is skipped when the game
			// starts while the library is Inactive.
			if( m_characterLibrary.eActiveState != CharacterLibraryManager.ActiveState.Inactive )
			{
				PlayTeleportAnimation();
			}
		}

		private void PlayTeleportAnimation()
		{
			m_characterLibrary.FrontCharacterSlot.LibraryCharacter.PlayTeleportAnimation();
		}

		public void DeleteCharacter()
		{
			// The movement choice entry is removed by the stored name before the library deletes
			// the selection.
			MkMovementChoiceMenu.RemoveCharacterFromMovementChoiceList( m_strSelectedCharacter );

			m_characterLibrary.DeleteSelectedCharacter();
		}

		public override bool bHandleUiInput( Rewired.Player _reUiPlayer )
		{
			// Without a library manager no input is consumed.
			if( MonoBehaviourSingleton<CharacterLibraryManager>.Instance == null )
			{
				return false;
			}

			// Pointer hover goes to the manager on every call before any button check. The select
			// action is checked before navigation, and left before right, so pressing both moves
			// left. True is returned, with a page-switch sound, only when the manager reports it
			// acted.
			MonoBehaviourSingleton<CharacterLibraryManager>.Instance.HandlePointerOverCharacterSelection( MonoBehaviourSingleton<UIManager>.Instance.PlayerMouse.screenPosition );

			bool bButtonPressed = MonoBehaviourSingleton<UIManager>.Instance.bButtonDown( m_iSelectCharacterAction );
			if( bButtonPressed && MonoBehaviourSingleton<CharacterLibraryManager>.Instance.bOnSelectCharacterInput() )
			{
				UIManager.PlaySwitchPageSFX();
				return true;
			}

			if( MonoBehaviourSingleton<UIManager>.Instance.bUiSwitchLeftPrimaryInputDown() )
			{
				if( MonoBehaviourSingleton<CharacterLibraryManager>.Instance.bNavigateSlots( -1 ) )
				{
					UIManager.PlaySwitchPageSFX();
					return true;
				}
			}
			else if( MonoBehaviourSingleton<UIManager>.Instance.bUiSwitchRightPrimaryInputDown() )
			{
				if( MonoBehaviourSingleton<CharacterLibraryManager>.Instance.bNavigateSlots( 1 ) )
				{
					UIManager.PlaySwitchPageSFX();
					return true;
				}
			}

			return false;
		}

		private void UpdateScrollAmountTexts()
		{
			// Left subtracts 2 from the front index; right subtracts the front index and 3 from
			// the cached count. Example: 10 characters with front index 5 gives 5-2=3 and
			// 10-5-3=2, shown as "+3" and "+2".
			int iScrollAmountLeft = m_characterLibrary.iFrontCharacterIndex - 2;
			int iScrollAmountRight = m_iCharactersInLibrary - m_characterLibrary.iFrontCharacterIndex - 3;

			UpdateScrollAmountTexts( iScrollAmountLeft, iScrollAmountRight );
		}

		private void UpdateScrollAmountTexts( int _iScrollAmountLeft, int _iScrollAmountRight )
		{
			// The text is written even for zero or negative values; the counter object is just
			// hidden then.
			m_txtScrollAmountLeft.text = string.Format( "+{0}", _iScrollAmountLeft );
			m_goScrollAmountLeft.SetActive( _iScrollAmountLeft > 0 );

			m_txtScrollAmountRight.text = string.Format("+{0}", _iScrollAmountRight);
			m_goScrollAmountRight.SetActive(_iScrollAmountRight > 0);
		}

		private void ShowLifetimeStatsUI()
		{
			// Highlight left over from hovering the stats button is cleared before the other
			// characters are hidden.
			m_characterLibrary.FrontCharacterSlot.LibraryCharacter.SetHighlightEnabled( false );

			Hide();

			m_characterLibrary.ShowCharactersExceptFront( false );
			m_characterLibrary.EnableSlotAnchors( false, true );

			// The player one name is set to the selected character before its lifetime stats are
			// loaded under the same name.
			SaveLoad.SaveLoadManager.SetPlayerOneCharacterName( m_strSelectedCharacter );
			m_lifetimeStatsUI.LoadStatValues( StatTracker.Instance.LifeTimeStats, m_strSelectedCharacter );
			m_lifetimeStatsUI.Show();
			// Subscribed here and removed first thing in OnHideLifetimeStats, so each show adds
			// one handler.
			m_lifetimeStatsUI.OnHide += OnHideLifetimeStats;
			
			// The camera moves to the stats anchor and the front slot becomes rotatable;
			// OnHideLifetimeStats refocuses on the head and resets the rotation.
			m_characterLibrary.CharacterCreatorCamera.ISetCameraAnchor( m_tCameraAnchorLifetimeStats );
			EnableCharacterRotationInput();
		}

		/// <summary>
		/// Undoes ShowLifetimeStatsUI step by step: unsubscribes, reshows this screen and the other
		/// characters, re-enables the slot anchors, refocuses the camera on the head and stops
		/// rotation input.
		/// </summary>
		private void OnHideLifetimeStats()
		{
			m_lifetimeStatsUI.OnHide -= OnHideLifetimeStats;

			Show();

			m_characterLibrary.ShowCharactersExceptFront( true );
			m_characterLibrary.EnableSlotAnchors( true, true );
			CharacterCreator.Instance.SetBodyAreaFocusForCamera( m_characterLibrary.CharacterCreatorCamera, BodyArea.Head );
			DisableCharacterRotationInput();
		}

		private void EnableCharacterRotationInput()
		{
			m_characterRotationInputHandler.SetTarget( m_characterLibrary.FrontCharacterSlot.transform );
			m_characterRotationInputHandler.EnableInputs();
		}

		private void DisableCharacterRotationInput()
		{
			// Inputs stop first, the rotation is reset while the front slot is still the target,
			// and the target is cleared last.
			m_characterRotationInputHandler.DisableInputs();
			m_characterRotationInputHandler.ResetRotation();
			m_characterRotationInputHandler.SetTarget( null );
		}

		private void OnPointerEnteredLifetimeStatsButton()
		{
			// The front slot can hold no character, so highlight changes are skipped then.
			if( m_characterLibrary.FrontCharacterSlot.LibraryCharacter == null )
			{
				return;
			}

			m_characterLibrary.FrontCharacterSlot.LibraryCharacter.SetHighlightEnabled( true );
		}

		private void OnPointerExitedLifetimeStatsButton()
		{
			if( m_characterLibrary.FrontCharacterSlot.LibraryCharacter == null )
			{
				return;
			}

			m_characterLibrary.FrontCharacterSlot.LibraryCharacter.SetHighlightEnabled( false );
		}

		private void OnShowMkMovementChoiceMenu()
		{
			// Any showing of the movement choice menu hides this screen.
			Hide();
		}
	}
}
