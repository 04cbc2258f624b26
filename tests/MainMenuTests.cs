/*
 * Checks the main menu through the printed log. The tests cover the title screen and its one-time
 * start, and where Play leads depending on the saved last played character and its progression.
 * They also cover creating the first character, and the submenus, links and quit.
 */
using System.IO;
using Xunit;

namespace Tests
{
	public class MainMenuTests
	{
		[Fact]
		public void TitleLeadsToMainMenuOnceAndIsSkippedOnReturn()
		{
			using Session session = new Session();
			// Run with no lines returns what startup printed, which ends when the loading screen
			// hides.
			string strStart = session.Run();
			Assert.Contains( "TitleScreen shown\nIntro plays Intro\nscene CharacterLibrary loaded\n", strStart );
			Assert.EndsWith( "LoadingScreen hidden\n", strStart );

			string strPressed = session.Run( "press Start 1" );
			Assert.StartsWith( "UIAudio plays Start\nPressStart hidden\nMainMenuScreen shown\n", strPressed );
			Assert.EndsWith( "Logo plays\nMainTheme plays MainTheme\nIntro stops\nTitleScreen hidden\n", strPressed );
			// Once the menu is up, a second Start press prints nothing.
			Assert.Equal( "", session.Run( "press Start" ) );

			// Returning to the menu plays the theme and shows the menu without the title.
			string strReturned = session.Run( "menu" );
			Assert.DoesNotContain( "TitleScreen shown", strReturned );
			Assert.Contains( "MainTheme plays MainTheme\nMainMenuScreen shown\n", strReturned );
		}

		[Fact]
		public void PlayStartsTheLastPlayedCharacterAtOnceWhenItsProgressionExists()
		{
			using Session session = new Session( "Ada={}", "Bo" );
			session.Run( "press Start" );
			File.WriteAllText( session.strPath( "LastPlayedCharacter.txt" ), "Ada" );

			Assert.Equal( "Starting Game with Character Ada\nUIAudio plays StartGame\nLoadingScreen shown\nscene StartGame loaded\n", session.Run( "click Play" ) );
			// Starting the game also turns off player 0's input.
			Assert.False( Rewired.ReInput.players.GetPlayer( 0 ).isPlaying );
		}

		[Fact]
		public void PlayAndLibraryOpenTheLibraryOtherwise()
		{
			using Session session = new Session( "Ada", "Bo" );
			session.Run( "press Start" );
			// Bo has no progression, so Play opens the library with the button sound rather than
			// starting the game.
			File.WriteAllText( session.strPath( "LastPlayedCharacter.txt" ), "Bo" );
			Session.AssertShown( true, "Library", "ButtonSpacing" );

			Assert.Equal( "UIAudio plays ButtonPress\nMainMenuScreen hidden\nLibraryScreen shown\n", session.Run( "click Play" ) );
			Assert.Equal( "LibraryScreen hidden\nMainMenuScreen shown\nUIAudio plays MenuBack\n", session.Run( "press UIBack" ) );
			Assert.Equal( "MainMenuScreen hidden\nLibraryScreen shown\n", session.Run( "click Library" ) );
		}

		[Fact]
		public void AnEmptyLibraryCreatesTheFirstCharacterAndStartsWithIt()
		{
			using Session session = new Session();
			session.Run( "press Start" );
			// With no characters, the Library button and its spacer are hidden and Play opens the
			// creator.
			Session.AssertShown( false, "Library", "ButtonSpacing" );

			Assert.EndsWith( "CharacterCreator hidden\nMainMenuScreen shown\n", session.Run( "click Play", "cancel" ) );
			// Accepting with no name entered leaves the creator open.
			Assert.EndsWith( "CharacterCreator shown\n", session.Run( "click Play", "accept" ) );
			Assert.EndsWith( "scene StartGame loaded\n", session.Run( "name Ada", "accept" ) );
			Assert.True( File.Exists( session.strPath( "Characters", "Ada", "Character.json" ) ) );
			// Creating the first character saves it and records it as last played.
			Assert.Equal( "Ada", File.ReadAllText( session.strPath( "LastPlayedCharacter.txt" ) ) );
		}

		[Fact]
		public void SubmenusLinksAndQuit()
		{
			using Session session = new Session();
			session.Run( "press Start" );

			Assert.Equal( "Buttons hidden\nWishlist hidden\nDiscord hidden\nCreditsScreen shown\n", session.Run( "click Credits" ) );
			Assert.Equal( "CreditsScreen hidden\nButtons shown\nWishlist shown\nDiscord shown\n", session.Run( "press UIBack" ) );
			// Hovering and holding Quit each stop and restart the wishlist flash.
			Assert.Equal( "WishlistFlash stops\nWishlistFlash plays\nWishlistFlash stops\nWishlistFlash plays\n", session.Run( "hover Quit", "hold Quit" ) );
			Assert.Equal( "open steam://openurl/https://store.example/app/wishlist\nopen https://community.example/invite\nquit\n", session.Run( "click Wishlist", "click Discord", "click Quit" ) );
		}
	}
}
