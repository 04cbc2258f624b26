/*
 * On return to the main menu, clears the progression cached by SaveLoadManager.
 */
namespace ELLEDEX.SaveLoad
{
	public static class GameProgressionLoader
	{
		public static void OnBackToMainMenu()
		{
			SaveLoadManager.RemoveProgressionFromCache();
		}
	}
}
