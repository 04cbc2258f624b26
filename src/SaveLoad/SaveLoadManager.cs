/*
 * Maps the save folder onto files. Under persistentDataPath, LastPlayedCharacter.txt holds a name,
 * and Characters/<name>/ holds Character.json and Progression.json. A character counts as saved
 * only while its Character.json exists, both for the name list and for bCharacterExists.
 * Progression is parsed into one static JSON object shared by all callers, read by key and dropped
 * by RemoveProgressionFromCache. The callbacks are called directly once the file work is done.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using LB_Utility.Singletons;
using ELLEDEX.CharacterCreation;

namespace ELLEDEX.SaveLoad
{
	/// <summary>Reads and writes the save folder: the characters, their progression and the last played one.</summary>
	public class SaveLoadManager : MonoBehaviourSingleton<SaveLoadManager>
	{
		/// <summary>
		/// Null until progression is loaded; the key checks treat null as holding no keys.
		/// </summary>
		private static JsonObject s_progressionCache = null;

		public static string strProgressionCharacterName { get; private set; }

		public static string strGetSavePath( params string[] _arParts )
		{
			return Path.Combine( Application.persistentDataPath, Path.Combine( _arParts ) );
		}

		private static string strGetCharacterPath( string _strCharacterName, string _strFile )
		{
			return strGetSavePath( "Characters", _strCharacterName, _strFile );
		}

		public static void SetPlayerOneCharacterName( string _strCharacterName )
		{
			strProgressionCharacterName = _strCharacterName;
		}

		public static void RemoveProgressionFromCache()
		{
			s_progressionCache = null;
		}

		public static bool bAnyProgressionKeyExists()
		{
			return s_progressionCache != null && s_progressionCache.Count > 0;
		}

		public static bool bProgressionKeyExists( string _strKey )
		{
			return s_progressionCache != null && s_progressionCache.ContainsKey( _strKey );
		}

		public static void SaveLastPlayedCharacter( string _strCharacterName, Action _onSaved )
		{
			File.WriteAllText( strGetSavePath( "LastPlayedCharacter.txt" ), _strCharacterName );
			_onSaved();
		}

		public static bool bCharacterExists( string _strCharacterName )
		{
			return File.Exists( strGetCharacterPath( _strCharacterName, "Character.json" ) );
		}

		public void LoadProgressionSaveDataIntoCache( string _strCharacterName, Action _onLoaded )
		{
			string strPath = strGetCharacterPath( _strCharacterName, "Progression.json" );
			// A missing file yields an empty object, so a character without progression loads with
			// no keys.
			s_progressionCache = File.Exists( strPath ) ? JsonNode.Parse( File.ReadAllText( strPath ) ).AsObject() : new JsonObject();
			_onLoaded();
		}

		public T LoadProgressionDataWithKey<T>( string _strKey, T _default )
		{
			// Deserializes the stored node to T; a missing cache or key returns _default
			// unchanged.
			return bProgressionKeyExists( _strKey ) ? s_progressionCache[_strKey].Deserialize<T>() : _default;
		}

		public bool bCanStartGameWithLastSavedProgressionFile( out string _strCharacterName )
		{
			string strPath = strGetSavePath( "LastPlayedCharacter.txt" );
			_strCharacterName = File.Exists( strPath ) ? File.ReadAllText( strPath ) : null;
			// True only if the last-played file exists and that character still has a
			// Progression.json.
			return _strCharacterName != null && File.Exists( strGetCharacterPath( _strCharacterName, "Progression.json" ) );
		}

		public string[] arGetCharacterNames()
		{
			string strFolder = strGetSavePath( "Characters" );
			// Only subfolders that contain Character.json count, each named by its folder.
			string[] arNames = Directory.Exists( strFolder ) ? Array.ConvertAll( Array.FindAll( Directory.GetDirectories( strFolder ), _strPath => File.Exists( Path.Combine( _strPath, "Character.json" ) ) ), Path.GetFileName ) : new string[0];
			// An ordinal sort compares character codes, so "Zed" comes before "ann" because
			// uppercase letters sort first.
			Array.Sort( arNames, StringComparer.Ordinal );
			return arNames;
		}

		public void SaveCharacter( CharacterConfiguration _configuration )
		{
			// An empty file part yields the character's folder path, which is created before the
			// file is written.
			Directory.CreateDirectory( strGetCharacterPath( _configuration.m_strCharacterName, "" ) );
			// IncludeFields is needed because CharacterConfiguration keeps its name in a public
			// field, which the serializer otherwise skips.
			File.WriteAllText( strGetCharacterPath( _configuration.m_strCharacterName, "Character.json" ), JsonSerializer.Serialize( _configuration, new JsonSerializerOptions { IncludeFields = true } ) );
		}

		public void DeleteCharacter( string _strCharacterName )
		{
			// Deletes the folder together with everything in it.
			Directory.Delete( strGetCharacterPath( _strCharacterName, "" ), true );
		}
	}
}
