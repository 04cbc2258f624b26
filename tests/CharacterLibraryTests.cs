/*
 * Drives the character library through a scripted Session and checks the printed log and which
 * objects are active. The tests cover the browsing limits, playing, creating and deleting, the
 * character-select context, the progression panel and the lifetime stats view. Most tests reach
 * the library through InLibrary; one loads the scenes directly instead.
 */
using System.IO;
using UnityEngine;
using Xunit;
using Example;
using ELLEDEX.CharacterCreation.CharacterLibrary;
using ELLEDEX.SceneManagement;

namespace Tests
{
	public class CharacterLibraryTests
	{
		/// <summary>
		/// Presses Start and then clicks Play with no last played character saved; the tests below
		/// rely on this landing on the library screen.
		/// </summary>
		private static Session InLibrary( params string[] _arCharacters )
		{
			Session session = new Session( _arCharacters );
			session.Run( "press Start", "click Play" );
			return session;
		}

		[Fact]
		public void BrowsingMovesTheFrontCharacterWithinTheEnds()
		{
			using Session session = InLibrary( "Ada", "Bo", "Cy", "Di", "Ed", "Fay", "Gus" );
			// With the first character in front, ScrollLeft and the big create button are hidden
			// and ScrollRight shows +4.
			Assert.Equal( "+4", Session.strText( "ScrollRight" ) );
			Session.AssertShown( false, "ScrollLeft", "CreateBig", "ButtonSpacingRight" );
			Session.AssertShown( true, "PlayCharacter", "CreateSmall", "Delete", "ButtonSpacingLeft" );

			// Switching left at the left end and selecting at x 400 and x 640 change nothing, so
			// nothing is printed.
			Assert.Equal( "", session.Run( "press UISwitchLeftPrimary", "mouse 400 300", "press UISelect", "mouse 640 300", "press UISelect" ) );
			// Selecting at x 1120 plays the page sound and brings Cy to the front.
			Assert.EndsWith( "UIAudio plays SwitchPage\n", session.Run( "mouse 1120 300", "press UISelect" ) );
			Assert.Equal( "Cy", Session.strText( "SelectedName" ) );

			// Two more selects at the same point reach the right end: ScrollLeft then shows +4,
			// and further selects or right switches print nothing.
			session.Run( "press UISelect", "press UISelect" );
			Assert.Equal( "+4", Session.strText( "ScrollLeft" ) );
			Assert.Equal( "", session.Run( "press UISelect", "press UISwitchRightPrimary" ) );
		}

		[Fact]
		public void PlayCharacterTeleportsItOnceThenStartsTheGame()
		{
			using Session session = InLibrary( "Ada", "Bo" );
			// The order is checked exactly: the screen hides, then the start sound and Slot2's
			// animation play once, then the loading screen shows and the StartGame scene loads.
			Assert.Equal( "LibraryScreen hidden\nStarting Game with Character Ada\nUIAudio plays StartGame\nSlot2 plays\nLoadingScreen shown\nscene StartGame loaded\n", session.Run( "click PlayCharacter" ) );
		}

		[Fact]
		public void CreatingInTheLibraryTakesOnlyANewName()
		{
			using Session session = InLibrary( "Ada", "Bo" );
			// Ada already exists, so accepting that name leaves the creator open; cancel returns
			// to the library.
			Assert.Equal( "LibraryScreen hidden\nCharacterCreator shown\n", session.Run( "click CreateSmall", "name Ada", "accept" ) );
			Assert.Equal( "CharacterCreator hidden\nLibraryScreen shown\n", session.Run( "cancel" ) );

			string strOutput = session.Run( "click CreateSmall", "name Cy", "accept" );
			Assert.Contains( "SelectedName: Cy\n", strOutput );
			Assert.Contains( "Starting Game with Character Cy\nUIAudio plays StartGame\nSlot2 plays\n", strOutput );
		}

		[Fact]
		public void DeleteRemovesTheFrontCharacterEverywhere()
		{
			using Session session = InLibrary( "Ada", "Bo" );
			// The movement choice list is seeded first so the test can see deletion reach it:
			// Ada's folder goes, the list keeps only Bo, and Bo becomes the front character.
			File.WriteAllText( session.strPath( "MkMovementChoiceList.json" ), "[\"Ada\",\"Bo\"]" );

			session.Run( "click Delete" );
			Assert.False( Directory.Exists( session.strPath( "Characters", "Ada" ) ) );
			Assert.Equal( "[\"Bo\"]", File.ReadAllText( session.strPath( "MkMovementChoiceList.json" ) ) );
			Assert.Equal( "Bo", Session.strText( "SelectedName" ) );

			// Deleting the last character leaves the big create button and hides the rest, the
			// progression panel included.
			session.Run( "click Delete" );
			Session.AssertShown( true, "CreateBig" );
			Session.AssertShown( false, "PlayCharacter", "CreateSmall", "Delete", "ProgressionPanel" );
		}

		[Fact]
		public void TheCharacterSelectContextHidesDeleteAndLeavesThePanelEmpty()
		{
			using Session session = new Session( "Ada={}" );
			UnityEngine.SceneManagement.SceneManager.LoadScene( "StartGame" );
			// The listener runs when CharacterLibraryManager's instance awakes, or at once if an
			// instance is already current. It opens the library in the CharacterSelect context.
			CharacterLibraryManager.AddInstanceCreatedListener( () => CharacterLibraryManager.Instance.LoadCharacterLibrary( CharacterLibraryContext.CharacterSelect ) );
			UnitySceneManager.LoadScene( new AssetReferenceSceneAsset( "CharacterLibrary" ) );
			CharacterLibraryManager.Instance.EnterLibrary();

			Session.AssertShown( true, "PlayCharacter" );
			// Ada has a progression, yet in this context the panel stays hidden along with Delete.
			Session.AssertShown( false, "Delete", "ButtonSpacingLeft", "ProgressionPanel" );
		}

		[Fact]
		public void TheProgressionPanelShowsEachFrontCharactersOwnProgress()
		{
			using Session session = InLibrary( "Ada={\"CurrentStoryAct\":\"" + Host.s_arStoryActGuids[1] + "\"}",
				"Bo={\"CurrentStoryAct\":\"" + Host.s_arStoryActGuids[3] + "\",\"DungeonRunSaveData\":1}", "Cy={\"CurrentStoryAct\":\"unknown\"}", "Di" );
			// Ada's saved act is s_arStoryActGuids[1] and shows as Act 2. Then Bo, with a dungeon
			// run, shows Epilogue under the dungeon icon, and Cy, with an unknown act, shows the
			// hub icon. Di, with no progression, shows as new with Stats hidden.
			Assert.Equal( "Act 2", Session.strText( "StoryAct" ) );
			Session.AssertShown( true, "Stats" );

			Assert.Contains( "Icon: Dungeon\nStoryAct: Epilogue\n", session.Run( "press UISwitchRightPrimary" ) );
			Assert.Contains( "Icon: Hub\nStoryAct: NO STORY ACT SAVED\n", session.Run( "press UISwitchRightPrimary" ) );
			Assert.Contains( "Icon: New\nStoryAct: New character\nStats hidden\n", session.Run( "press UISwitchRightPrimary" ) );
		}

		[Fact]
		public void TheLifetimeStatsViewShowsTheStatsAndTurnsTheFrontCharacter()
		{
			using Session session = InLibrary( "Ada", "Bo={\"LifetimeStats\":{\"Kills\":12,\"Deaths\":3}}", "Cy" );
			session.Run( "press UISwitchRightPrimary" );
			Assert.Equal( "Highlight shown\nHighlight hidden\n", session.Run( "hover Stats", "leave Stats" ) );
			Transform tCamera = GameObject.Find( "CharacterCreatorCamera" ).transform;
			Transform tFront = GameObject.Find( "Slot2" ).transform;

			// Opening the stats hides the side slots and fills in Bo's stats. With UIRotate, the
			// camera moves to x 4 and Slot2 turns to y 3, compared to three decimal places.
			string strOpened = session.Run( "click Stats", "press UIRotate" );
			Assert.StartsWith( "LibraryScreen hidden\nSlot1 hidden\nSlot3 hidden\n", strOpened );
			Assert.EndsWith( "CharacterName: Bo\nStatValues: Kills: 12\nDeaths: 3\nStatsScreen shown\n", strOpened );
			Session.AssertShown( false, "Anchor" );
			Assert.Equal( 4f, tCamera.position.x );
			Assert.Equal( 3f, tFront.localEulerAngles.y, 3 );

			// Back undoes it all: the slots and Anchor reappear, the camera returns to x 0 and the
			// rotation to 0.
			Assert.StartsWith( "StatsScreen hidden\nLibraryScreen shown\nSlot1 shown\nSlot3 shown\n", session.Run( "press UIBack" ) );
			Session.AssertShown( true, "Anchor" );
			Assert.Equal( 0f, tCamera.position.x );
			Assert.Equal( 0f, tFront.localEulerAngles.y );
		}
	}
}
