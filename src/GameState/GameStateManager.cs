/*
 * Keeps the game state in a static property that starts at Initialization and is set, without
 * checks, by SetGameState.
 */
namespace ELLEDEX.GameState
{
	public static class GameStateManager
	{
		public enum GameState { Initialization, MainMenu, GameLoading }

		public static GameState eGameState { get; private set; } = GameState.Initialization;

		public static void SetGameState( GameState _eGameState )
		{
			eGameState = _eGameState;
		}
	}
}
