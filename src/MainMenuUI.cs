/*
 * Controls the main menu and its paths into the game. Initialize loads the character library
 * scene; once the CharacterLibraryManager exists it loads in the MainMenu context, and its
 * initialization updates buttons, fades out the loading screen and pushes the MainMenu controller
 * rules. Starts from a saved progression file, a character chosen in the library, or an accepted
 * new character all end in StartGameWithCharacter, which switches input rules and game state,
 * fades to loading and raises the static OnStartGame. Sub menus and the library hide this screen
 * and restore it through their hide or Inactive events.
 */
using System;
using ELLEDEX.SaveLoad;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using LB_Utility.Unity;
using LB_Utility.Singletons;
using ELLEDEX.InputUtils;
using ELLEDEX.CharacterCreation;
using ELLEDEX.CharacterCreation.CharacterLibrary;
using ELLEDEX.SceneManagement;
using ELLEDEX.UI.Core.GameSettings;
using ELLEDEX.LoadingScreenSystem;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ELLEDEX.GameState;

namespace ELLEDEX.UI.MainMenu
{
	public class MainMenuUI : UIScreenBase
	{
		/// <summary>
		/// Static, so OnDestroy sets it to null, dropping every handler when this menu is
		/// destroyed.
		/// </summary>
		public static event Action OnStartGame;

		[SerializeField]
		private AssetReferenceSceneAsset m_characterLibraryScene = null;

		[SerializeField]
		private UIButton m_exitGameButton                        = null;

		[SerializeField]
		private Animation m_steamWishlistHighlightFlashAnim      = null;

		[SerializeField]
		private GameObject[] m_arDisableInSubMenus               = null;

		[SerializeField]
		private GameObject m_goEnableInCredits                   = null;

		[SerializeField]
		private GameObject m_goButtonSpacing                     = null;

		[SerializeField]
		private GameObject m_goCharacterLibraryButton            = null;


		// SubMenus
		UIScreenBase m_activeSubMenu                             = null;

		protected override void OnDestroy()
		{
			base.OnDestroy();

			OnStartGame = null;

			MkMovementChoiceMenu.OnShow -= OnShowMkMovementChoice;
			CharacterCreator.OnCharacterCreationFinished -= OnCharacterCreationFinished;
		}

		protected override void Awake()
		{
			base.Awake();

			GameProgressionLoader.OnBackToMainMenu();

			m_exitGameButton.OnPointerEntered     += OnPointerEnteredExitGameButton;
			m_exitGameButton.OnStartButtonHold    += OnStartHoldExitGameButton;

			MkMovementChoiceMenu.OnShow           += OnShowMkMovementChoice;
		}

		public void Initialize( bool _bShow )
		{
			if( _bShow )
			{
				Show();
			}

			// Registered before the scene load starts; OnCharacterLibraryLoaded continues the
			// setup.
			MonoBehaviourSingleton<CharacterLibraryManager>.AddInstanceCreatedListener( OnCharacterLibraryLoaded );
			UnitySceneManager.LoadScene( m_characterLibraryScene );
		}

		public void OnGameStartTransitionBegin()
		{
			SetVisualState( true );
		}

		public void OnGameStartTransitionFinish()
		{
			Show( true );
		}

		public void OnPlayButtonClicked()
		{
			string strLastSavedCharacterName;
			// A usable last saved progression file starts the game at once with no loading delay,
			// bypassing the library.
			bool bCanStartWithLastSavedProgressionFile = MonoBehaviourSingleton<SaveLoadManager>.Instance.bCanStartGameWithLastSavedProgressionFile( out strLastSavedCharacterName );
			if( bCanStartWithLastSavedProgressionFile )
			{
				TryStartGameWithCharacterFromMainMenu( strLastSavedCharacterName );
				return;
			}

			UIManager.PlayButtonPressSFX();

			Hide();

			// Otherwise the library opens, or creation starts when it is empty; the state handler
			// brings this menu back when the library turns Inactive.
			bool bHasAnyCharacterInLibrary = MonoBehaviourSingleton<CharacterLibraryManager>.Instance.bHasAnyCharacterInLibrary();
			if( bHasAnyCharacterInLibrary )
			{
				MonoBehaviourSingleton<CharacterLibraryManager>.Instance.EnterLibrary();
			}
			else
			{
				MonoBehaviourSingleton<CharacterLibraryManager>.Instance.CreateNewCharacter();
			}

			MonoBehaviourSingleton<CharacterLibraryManager>.Instance.OnActiveStateChanged += OnCharacterLibraryActiveStateChanged;
		}

		/// <summary>
		/// Starts from a library choice or creation use a 1 second loading delay, direct starts
		/// from the main menu use 0; both go through TryStartGameWithCharacter.
		/// </summary>
		private static void TryStartGameWithCharacterAnimation( string _strCharacterName )
		{
			const float c_fLoadingScreenDelay = 1f;

			TryStartGameWithCharacter( _strCharacterName, c_fLoadingScreenDelay );
		}

		private static void TryStartGameWithCharacterFromMainMenu( string _strCharacterName )
		{
			const float c_fLoadingScreenDelay = 0f;

			TryStartGameWithCharacter( _strCharacterName, c_fLoadingScreenDelay );
		}
		public static void TryStartGameWithCharacter( string _strCharacterName, float _fLoadingScreenDelay )
		{
			StartGameWithCharacter( _strCharacterName, _fLoadingScreenDelay );
		}

		private void OnShowMkMovementChoice()
		{
			SetSubMenuObjectsEnabledState( false );
		}

		private static void StartGameWithCharacter( string _strCharacterName, float _fLoadingScreenDelay = 0f )
		{
			DebugHelper.Log( "Starting Game with Character " + _strCharacterName );

			UIManager.PlayOneShotSFX( UIManager.UIConstants.StartGameSFX );
			SaveLoadManager.SetPlayerOneCharacterName( _strCharacterName );

			// The loading rule set takes the menu's place for all players.
			MonoBehaviourSingleton<RewiredControllerManager>.Instance.PushControllerMapRuleSetAllPlayers( ControllerMapRuleSet.MainMenuLoading );
			MonoBehaviourSingleton<RewiredControllerManager>.Instance.PopControllerMapRuleSetAllPlayers( ControllerMapRuleSet.MainMenu );
			GameStateManager.SetGameState( GameStateManager.GameState.GameLoading );

			// The fade-in callback saves the last played character name and passes
			// LoadStartGameScene along to that save call.
			LoadingScreen.RequestFadeIn( TransitionType.Game, delegate
			{
				SaveLoadManager.SaveLastPlayedCharacter( SaveLoadManager.strProgressionCharacterName, MonoBehaviourSingleton<UnitySceneManager>.Instance.LoadStartGameScene );
			}
			, false, _fLoadingScreenDelay );

			// Raised right after the fade is requested, not when it completes;
			// CharacterLibraryMenu uses it for the teleport animation.
			OnStartGame?.Invoke();
		}

		public void OnCharacterLibraryButtonClicked()
		{
			Hide();

			MonoBehaviourSingleton<CharacterLibraryManager>.Instance.EnterLibrary();
			MonoBehaviourSingleton<CharacterLibraryManager>.Instance.OnActiveStateChanged += OnCharacterLibraryActiveStateChanged;
		}

		private void OnCharacterLibraryActiveStateChanged( CharacterLibraryManager.ActiveState _eActiveState )
		{
			// States other than Inactive are ignored; on Inactive the handler removes itself, so
			// each play or library click adds one subscription that ends when the library closes.
			if( _eActiveState != CharacterLibraryManager.ActiveState.Inactive )
			{
				return;
			}

			MonoBehaviourSingleton<CharacterLibraryManager>.Instance.OnActiveStateChanged -= OnCharacterLibraryActiveStateChanged;

			Show();
		}

		public void OnSubMenuButtonClicked( UIScreenBase _subMenu )
		{
			// A null sub menu is ignored.
			if( _subMenu == null )
			{
				return;
			}

			SetSubMenuObjectsEnabledState( false );

			m_activeSubMenu = _subMenu;
			m_activeSubMenu.OnHide += OnHideActiveSubMenu;
			m_activeSubMenu.Show();

			TryStopCursorCounterMovement();
		}

		private void OnHideActiveSubMenu()
		{
			m_activeSubMenu.OnHide -= OnHideActiveSubMenu;
			m_activeSubMenu = null;

			SetSubMenuObjectsEnabledState( true );

			TryStartCursorCounterMovement();
		}

		private void OnCharacterLibraryLoaded()
		{
			// Runs once the library manager instance exists: subscribes to character choice and
			// initialization before loading the library in the MainMenu context.
			MonoBehaviourSingleton<CharacterLibraryManager>.Instance.OnCharacterChosen += OnLibraryCharacterChosen;
			CharacterLibraryManager.AddLibraryInitializedListener( OnCharacterLibraryInitialized );

			MonoBehaviourSingleton<CharacterLibraryManager>.Instance.LoadCharacterLibrary( CharacterLibraryContext.MainMenu );
		}

		private void OnCharacterLibraryInitialized()
		{
			CharacterCreator.OnCharacterCreationFinished += OnCharacterCreationFinished;

			// Buttons are updated here, once the library can report its characters; the MainMenu
			// rules pushed below are the ones StartGameWithCharacter later pops.
			UpdateButtonEnabledStates();

			LoadingScreen.RequestFadeOut();

			MonoBehaviourSingleton<RewiredControllerManager>.Instance.PushControllerMapRuleSetAllPlayers( ControllerMapRuleSet.MainMenu );
		}

		private static void OnLibraryCharacterChosen( string _strCharacterName )
		{
			TryStartGameWithCharacterAnimation( _strCharacterName );
		}

		private void OnCharacterCreationFinished( FinishCustomizationMode _eFinishMode )
		{
			// Only accepted creations start a game, using the name from the creator's
			// configuration.
			if( _eFinishMode != FinishCustomizationMode.Accept )
			{
				return;
			}

			TryStartGameWithCharacterAnimation( MonoBehaviourSingleton<CharacterCreator>.Instance.CharacterConfiguration.m_strCharacterName );
		}

		public void QuitGame()
		{
			// Audio is muted before quitting.
			AudioListener.volume = 0f;

			Application.Quit();
		}

		public void OnSteamWishlistButtonClicked()
		{
			Application.OpenURL( "steam://openurl/https://store.example/app/wishlist" );
		}

		public void OnJoinDiscordButtonClicked()
		{
			Application.OpenURL( "https://community.example/invite" );
		}

		private void OnPointerEnteredExitGameButton()
		{
			// Hovering and starting to hold the exit button both restart the highlight flash from
			// its beginning by stopping and then playing it.
			m_steamWishlistHighlightFlashAnim.Stop();
			m_steamWishlistHighlightFlashAnim.Play();
		}

		private void OnStartHoldExitGameButton()
		{
			m_steamWishlistHighlightFlashAnim.Stop();
			m_steamWishlistHighlightFlashAnim.Play();
		}

		private void SetSubMenuObjectsEnabledState( bool _bEnable )
		{
			// Each object is set to the given state; an empty array does nothing.
			for( int i = 0; i < m_arDisableInSubMenus.Length; i++ )
			{
				m_arDisableInSubMenus[i].SetActive( _bEnable );
			}
		}

		private void UpdateButtonEnabledStates()
		{
			if( MonoBehaviourSingleton<CharacterLibraryManager>.Instance == null )
			{
				return;
			}

			bool bHasAnyCharacterInLibrary = MonoBehaviourSingleton<CharacterLibraryManager>.Instance.bHasAnyCharacterInLibrary();
			m_goCharacterLibraryButton.SetActive( bHasAnyCharacterInLibrary );
			// Spacing follows activeInHierarchy, so it stays off when the library button is hidden
			// or any parent is inactive.
			m_goButtonSpacing.SetActive( m_goCharacterLibraryButton.activeInHierarchy );
		}

		protected override void OnShowInternal()
		{
			// Each show refreshes the library button from the current character count.
			UpdateButtonEnabledStates();
		}
	}
}
