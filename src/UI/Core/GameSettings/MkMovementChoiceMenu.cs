/*
 * Raises a static event whenever any instance is shown. It also edits the saved JSON list of
 * character names without needing an instance. The event fires after the base class has registered
 * the screen as the newest input receiver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ELLEDEX.SaveLoad;

namespace ELLEDEX.UI.Core.GameSettings
{
	/// <summary>The mouse-and-keyboard movement choice; the saved list names the characters that have made it.</summary>
	public class MkMovementChoiceMenu : UIScreenBase
	{
		public static event Action OnShow;

		protected override void OnShowInternal()
		{
			base.OnShowInternal();

			OnShow?.Invoke();
		}

		/// <summary>
		/// A missing file is left missing. Every exact, case-sensitive match is removed and the
		/// whole list is written back: for example ["Ada","Bo"] without Ada becomes ["Bo"], and a
		/// name not in the list rewrites the file unchanged.
		/// </summary>
		public static void RemoveCharacterFromMovementChoiceList( string _strCharacterName )
		{
			string strPath = SaveLoadManager.strGetSavePath( "MkMovementChoiceList.json" );
			if( !File.Exists( strPath ) )
			{
				return;
			}

			List<string> listCharacterNames = JsonSerializer.Deserialize<List<string>>( File.ReadAllText( strPath ) );
			listCharacterNames.RemoveAll( _strName => _strName == _strCharacterName );
			File.WriteAllText( strPath, JsonSerializer.Serialize( listCharacterNames ) );
		}
	}
}
