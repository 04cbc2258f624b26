/*
 * Drives the game from standard input: each typed line becomes one command, after which the game
 * is stepped a fixed number of frames. Host points the save folder at the given path and listens
 * for scene loads. Whenever the MainMenu or CharacterLibrary scene loads, it builds that scene's
 * objects in code and sets their serialized fields by name through Wire. RunLine turns a command
 * into a simulated action press, a button event, a pointer move or a direct call on the character
 * creator. RunFrames then advances time, calling ReleaseButtons for every player after each frame.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Rewired;
using ELLEDEX.Audio;
using ELLEDEX.CharacterCreation;
using ELLEDEX.CharacterCreation.CharacterLibrary;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.SceneManagement;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.MainMenu;
using ELLEDEX.UI.MainMenu.CharacterLibrary;
using ELLEDEX.UI.Miscellaneous.LifetimeStats;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Feeds each line of standard input to the host, one at a time, in order.
		/// </summary>
		public static void Main( string[] _arArgs )
		{
			// The first argument is required: it names the save folder.
			Host host = new Host( _arArgs[0] );

			string strLine;
			// ReadLine returns null at end of input, which ends the loop; hasQuit is checked
			// before reading, so no line is read once it is set.
			while( !Application.hasQuit && ( strLine = Console.ReadLine() ) != null )
			{
				host.RunLine( strLine );
			}
		}
	}

	/// <summary>The engine's part: builds the scenes, runs the frames and turns typed lines into input.</summary>
	public sealed class Host : IDisposable
	{
		/// <summary>
		/// Converted, in this order, into AssetReferences for the progression panel's m_arStoryActs
		/// in BuildCharacterLibrary.
		/// </summary>
		public static readonly string[] s_arStoryActGuids =
		{
			"3f9a2c7e5b1d4e8f9a0b6c2d7e1f4a53", "8c41d0e2b7a94f3c8d5e6f7a1b2c3d64", "b27e6f1a9c3d4b5e8f0a1c2d3e4f5a75", "e5d83a4b1c2f4e6a9b7c8d0e1f2a3b86"
		};

		/// <summary>
		/// Each command, and start-up, advances the game by 180 frames of 1/60 s, which is three
		/// seconds of game time.
		/// </summary>
		private const int c_iFramesPerLine = 180;

		public Host( string _strSaveFolder )
		{
			// The folder is created before persistentDataPath points at it, so later save reads
			// and writes find it.
			Directory.CreateDirectory( _strSaveFolder );
			Application.persistentDataPath = _strSaveFolder;
			// Attached before the first LoadScene, so that load is built too.
			SceneManager.sceneLoaded += OnSceneLoaded;

			SceneManager.LoadScene( "MainMenu" );
			RunFrames();
		}

		public void Dispose()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
			Application.Quit();
		}

		/// <summary>
		/// Parses a line into a command word and its argument, performs the command if its guard
		/// holds and otherwise prints it back, then steps the game in both cases.
		/// </summary>
		public void RunLine( string _strLine )
		{
			// Splits on single spaces only, so two spaces in a row yield an empty word.
			string[] arWords = _strLine.Trim().Split( ' ' );
			// Everything after the command word, rejoined: "name Ann Lee" gives "Ann Lee"; a
			// one-word line gives an empty string, since Join takes zero words.
			string strArgument = string.Join( " ", arWords, 1, arWords.Length - 1 );
			// Both lookups run for every command and stay null when nothing matches; the case
			// guards test them, so a wrong name falls through to the default.
			UIButton button = GameObject.Find( strArgument )?.GetComponent<UIButton>();
			// The second word names a constant in RewiredConsts.Actions, read by reflection:
			// "press UISelect" finds the field whose value is 1.
			FieldInfo action = typeof( RewiredConsts.Actions ).GetField( arWords.Length > 1 ? arWords[1] : string.Empty );
			int iPlayer = 0;
			float fX = 0f, fY = 0f;
			CharacterCreator creator = CharacterCreator.Instance;
			// Creation commands count only while the creator singleton exists and its object is
			// shown.
			bool bCreating = creator != null && creator.gameObject.activeSelf;

			switch( arWords[0] )
			{
				// An optional third word picks the player and must lie in 0 to playerCount - 1;
				// without it player 0 presses. RunFrames calls ReleaseButtons after every frame.
				case "press" when action != null && ( arWords.Length == 2 || int.TryParse( arWords[2], out iPlayer ) && iPlayer >= 0 && iPlayer < ReInput.players.playerCount ):
					ReInput.players.GetPlayer( iPlayer ).PressButton( (int)action.GetValue( null ) );
					break;
				// The click listeners are invoked directly; hover, leave and hold each send only
				// the single pointer call they name.
				case "click" when button != null:
					button.onClick.Invoke();
					break;
				case "hover" when button != null:
					button.OnPointerEnter();
					break;
				case "leave" when button != null:
					button.OnPointerExit();
					break;
				case "hold" when button != null:
					button.OnPointerDown();
					break;
				// Needs exactly two numbers: "mouse 640 300" puts the pointer at (640, 300) in
				// screen space.
				case "mouse" when arWords.Length == 3 && float.TryParse( arWords[1], out fX ) && float.TryParse( arWords[2], out fY ):
					UIManager.Instance.PlayerMouse.screenPosition = new Vector2 { x = fX, y = fY };
					break;
				// The whole argument becomes the name, spaces included.
				case "name" when bCreating:
					creator.CharacterConfiguration.m_strCharacterName = strArgument;
					break;
				// Both words share one call; an accept can leave the creator open, since
				// FinishCustomization refuses an empty or taken name.
				case "accept" when bCreating:
				case "cancel" when bCreating:
					creator.FinishCustomization( arWords[0] == "accept" ? FinishCustomizationMode.Accept : FinishCustomizationMode.Cancel );
					break;
				// Reloading the menu scene runs OnSceneLoaded again, which builds the menu objects
				// anew.
				case "menu":
					SceneManager.LoadScene( "MainMenu" );
					break;
				// Also reached when a guard fails, such as a click on a name with no UIButton.
				default:
					Console.WriteLine( "cannot do: " + _strLine );
					break;
			}

			// Frames run after every line, including rejected ones.
			RunFrames();
		}

		/// <summary>
		/// Steps 180 frames of 1/60 s each, calling ReleaseButtons on every player after each
		/// frame.
		/// </summary>
		private static void RunFrames()
		{
			for( int i = 0; i < c_iFramesPerLine; i++ )
			{
				Application.RunFrame( 1f / 60f );
				for( int iPlayer = 0; iPlayer < ReInput.players.playerCount; iPlayer++ )
				{
					ReInput.players.GetPlayer( iPlayer ).ReleaseButtons();
				}
			}
		}

		/// <summary>
		/// Only the two scenes named here are built; a load of any other scene adds nothing.
		/// </summary>
		private static void OnSceneLoaded( Scene _scene, LoadSceneMode _eMode )
		{
			if( _scene.name == "MainMenu" )
			{
				BuildMainMenu();
			}
			else if( _scene.name == "CharacterLibrary" )
			{
				BuildCharacterLibrary();
			}
		}

		/// <summary>
		/// Builds the main menu scene. The persistent managers' initializer comes first; it creates
		/// the managers only when no UIManager exists yet.
		/// </summary>
		private static void BuildMainMenu()
		{
			New( "PersistentManagers" ).AddComponent<PersistentManagersInitializer>();
			// "clip" is the AudioSource field that Wire sets; both sources are handed to the title
			// screen below.
			AudioSource audioIntro = Add<AudioSource>( New( "Intro" ), "clip", new AudioClip { name = "Intro" } );
			AudioSource audioMainTheme = Add<AudioSource>( New( "MainTheme" ), "clip", new AudioClip { name = "MainTheme" } );
			UIScreenBase credits = New( "CreditsScreen" ).AddComponent<UIScreenBase>();

			GameObject goMainMenu = New( "MainMenuScreen" );
			MainMenuUI mainMenu = goMainMenu.AddComponent<MainMenuUI>();
			GameObject goButtons = New( "Buttons", goMainMenu );
			NewButton( "Play", goButtons, mainMenu.OnPlayButtonClicked );
			GameObject goLibraryButton = NewButton( "Library", goButtons, mainMenu.OnCharacterLibraryButtonClicked ).gameObject;
			GameObject goButtonSpacing = New( "ButtonSpacing", goButtons );
			// Each button calls the given MainMenuUI method; Credits wraps its call in a lambda to
			// pass the credits screen.
			NewButton( "Credits", goButtons, () => mainMenu.OnSubMenuButtonClicked( credits ) );
			UIButton exitButton = NewButton( "Quit", goButtons, mainMenu.QuitGame );
			GameObject goWishlist = NewButton( "Wishlist", goMainMenu, mainMenu.OnSteamWishlistButtonClicked ).gameObject;
			GameObject goDiscord = NewButton( "Discord", goMainMenu, mainMenu.OnJoinDiscordButtonClicked ).gameObject;
			// Each name must match a field of MainMenuUI or of a base class, public or private,
			// and each value must fit that field's type.
			Wire( mainMenu, "m_characterLibraryScene", new AssetReferenceSceneAsset( "CharacterLibrary" ), "m_exitGameButton", exitButton,
				"m_steamWishlistHighlightFlashAnim", New( "WishlistFlash", goWishlist ).AddComponent<Animation>(),
				"m_arDisableInSubMenus", new[] { goButtons, goWishlist, goDiscord }, "m_goButtonSpacing", goButtonSpacing, "m_goCharacterLibraryButton", goLibraryButton );

			GameObject goTitle = New( "TitleScreen" );
			// The start input is the Start action, id 0; both audio curves run linearly from 0 to
			// 1 over one unit.
			Add<GameStartUI>( goTitle, "m_mainMenuUI", mainMenu, "m_goInput", New( "PressStart", goTitle ), "m_iStartInputAction", RewiredConsts.Actions.Start,
				"m_animLogo", New( "Logo", goTitle ).AddComponent<Animation>(), "m_animBackground", New( "Background", goTitle ).AddComponent<Animation>(),
				"m_audioSourceIntro", audioIntro, "m_audioSourceMainTheme", audioMainTheme,
				"m_audioCurveIntro", AnimationCurve.Linear( 0f, 0f, 1f, 1f ), "m_audioCurveMainTheme", AnimationCurve.Linear( 0f, 0f, 1f, 1f ),
				"m_inputSfx", new AudioClipData( new AudioClip { name = "Start" } ) );
		}

		/// <summary>
		/// Builds the library scene: the creator camera and creator, five character slots, the
		/// progression and stats panels, and last the library screen with its manager.
		/// </summary>
		private static void BuildCharacterLibrary()
		{
			// The camera starts at the head anchor, which is also the creator's only body area
			// anchor, index 0 for BodyArea.Head.
			Vector3 vHeadAnchor = new Vector3( 0f, 10f, -5f );
			GameObject goHeadAnchor = New( "HeadAnchor" );
			goHeadAnchor.transform.position = vHeadAnchor;
			GameObject goStatsAnchor = New( "CameraAnchorLifetimeStats" );
			goStatsAnchor.transform.position = new Vector3( 4f, 8f, -6f );
			GameObject goCamera = New( "CharacterCreatorCamera" );
			goCamera.transform.position = vHeadAnchor;
			CharacterCreatorCamera camera = Add<CharacterCreatorCamera>( goCamera, "m_camera", goCamera.AddComponent<Camera>() );
			Add<CharacterCreator>( New( "CharacterCreator" ), "m_arBodyAreaAnchors", new[] { goHeadAnchor.transform } );

			// Five slots put the library's front slot at index 5 / 2 = 2.
			CharacterSlot[] arSlots = new CharacterSlot[5];
			GameObject[] arSlotAnchors = new GameObject[5];
			for( int i = 0; i < arSlots.Length; i++ )
			{
				GameObject goSlot = New( "Slot" + i );
				// Slots stand 240 units apart from x = 160, giving 160, 400, 640, 880 and 1120,
				// all at y = 300.
				goSlot.transform.position = new Vector3( 160f + 240f * i, 300f, 0f );
				arSlotAnchors[i] = New( "Anchor", goSlot );
				// The highlight child is created inactive, so no slot starts highlighted.
				Add<LibraryCharacter>( goSlot, "m_animTeleport", goSlot.AddComponent<Animation>(), "m_goHighlight", New( "Highlight", goSlot, false ) );
				arSlots[i] = goSlot.AddComponent<CharacterSlot>();
			}

			GameObject goPanel = New( "ProgressionPanel" );
			// Each story-act GUID string becomes an AssetReference, keeping the order of
			// s_arStoryActGuids.
			CharacterProgressionInfoDisplay progressionInfoDisplay = Add<CharacterProgressionInfoDisplay>( goPanel,
				"m_imgIcon", New( "Icon", goPanel ).AddComponent<Image>(), "m_txtStoryAct", NewText( "StoryAct", goPanel ), "m_lifetimeStatsButton", NewButton( "Stats", goPanel, null ),
				"m_arStoryActs", Array.ConvertAll( s_arStoryActGuids, _strGuid => new AssetReference( _strGuid ) ),
				"m_newText", new LocalizedString( "New character" ), "m_act1Text", new LocalizedString( "Act 1" ), "m_act2Text", new LocalizedString( "Act 2" ),
				"m_act3Text", new LocalizedString( "Act 3" ), "m_epilogueText", new LocalizedString( "Epilogue" ),
				"m_newIcon", new Sprite { name = "New" }, "m_hubIcon", new Sprite { name = "Hub" }, "m_dungeonIcon", new Sprite { name = "Dungeon" } );
			UiTransformRotationHandler rotationHandler = New( "RotationHandler" ).AddComponent<UiTransformRotationHandler>();
			GameObject goStats = New( "StatsScreen" );
			LifetimeStatsUI lifetimeStatsUI = Add<LifetimeStatsUI>( goStats, "m_txtCharacterName", NewText( "CharacterName", goStats ), "m_txtStatValues", NewText( "StatValues", goStats ) );

			// The manager wakes last: the screens hear of the library only once they are awake.
			GameObject goLibrary = New( "LibraryScreen" );
			CharacterLibraryMenu libraryMenu = goLibrary.AddComponent<CharacterLibraryMenu>();
			CharacterLibraryManager libraryManager = Add<CharacterLibraryManager>( New( "CharacterLibraryManager" ),
				"m_arCharacterSlots", arSlots, "m_arSlotAnchors", arSlotAnchors, "m_characterCreatorCamera", camera );
			// Each scroll text fills two fields: once as an object to show or hide, once as a text
			// component.
			TextMeshProUGUI txtScrollLeft = NewText( "ScrollLeft", goLibrary );
			TextMeshProUGUI txtScrollRight = NewText( "ScrollRight", goLibrary );
			// The select input is the UISelect action, id 1; the Play, Create and Delete buttons
			// call the menu's own methods.
			Wire( libraryMenu, "m_characterLibrary", libraryManager, "m_progressionInfoDisplay", progressionInfoDisplay, "m_lifetimeStatsUI", lifetimeStatsUI,
				"m_tCameraAnchorLifetimeStats", goStatsAnchor.transform, "m_characterRotationInputHandler", rotationHandler,
				"m_goButtonSpacingLeft", New( "ButtonSpacingLeft", goLibrary ), "m_goPlayButton", NewButton( "PlayCharacter", goLibrary, libraryMenu.StartGame ).gameObject,
				"m_goCreateButtonBig", NewButton( "CreateBig", goLibrary, libraryMenu.CreateNewCharacter ).gameObject,
				"m_goCreateButtonSmall", NewButton( "CreateSmall", goLibrary, libraryMenu.CreateNewCharacter ).gameObject,
				"m_goDeleteButton", NewButton( "Delete", goLibrary, libraryMenu.DeleteCharacter ).gameObject, "m_goButtonSpacingRight", New( "ButtonSpacingRight", goLibrary ),
				"m_goScrollAmountLeft", txtScrollLeft.gameObject, "m_goScrollAmountRight", txtScrollRight.gameObject,
				"m_txtSelectedCharacterName", NewText( "SelectedName", goLibrary ), "m_txtScrollAmountLeft", txtScrollLeft, "m_txtScrollAmountRight", txtScrollRight,
				"m_iSelectCharacterAction", RewiredConsts.Actions.UISelect );
		}

		/// <summary>
		/// Creates a named object under the given parent, or at the scene root when the parent is
		/// null; _bActive false makes it start inactive.
		/// </summary>
		private static GameObject New( string _strName, GameObject _goParent = null, bool _bActive = true )
		{
			GameObject go = new GameObject( _strName );
			go.transform.parent = _goParent?.transform;
			go.SetActive( _bActive );
			return go;
		}

		/// <summary>
		/// Adds a UIButton to a new object and adds _onClick as a listener of its onClick event.
		/// </summary>
		private static UIButton NewButton( string _strName, GameObject _goParent, Action _onClick )
		{
			UIButton button = New( _strName, _goParent ).AddComponent<UIButton>();
			button.onClick.AddListener( _onClick );
			return button;
		}

		private static TextMeshProUGUI NewText( string _strName, GameObject _goParent )
		{
			return New( _strName, _goParent ).AddComponent<TextMeshProUGUI>();
		}

		/// <summary>
		/// Adds the component, sets its named fields and returns it.
		/// </summary>
		private static T Add<T>( GameObject _go, params object[] _arFieldsAndValues ) where T : Component, new()
		{
			return Wire( _go.AddComponent<T>(), _arFieldsAndValues );
		}

		// Sets serialized fields by name, as the engine does when it loads a scene.
		private static T Wire<T>( T _component, params object[] _arFieldsAndValues )
		{
			// Arguments alternate name and value, so their count must be even: ("m_camera", cam)
			// sets m_camera to cam.
			for( int i = 0; i < _arFieldsAndValues.Length; i += 2 )
			{
				FieldInfo field = null;
				for( Type type = _component.GetType(); field == null; type = type.BaseType )
				{
					// DeclaredOnly searches one class at a time, walking up from the runtime type,
					// which finds private fields of base classes. Each name must be declared
					// somewhere in that chain.
					field = type.GetField( (string)_arFieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				}

				// The value must be assignable to the field's type.
				field.SetValue( _component, _arFieldsAndValues[i + 1] );
			}

			return _component;
		}
	}
}
