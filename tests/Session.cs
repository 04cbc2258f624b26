/*
 * Gives each test a temporary save folder holding the named characters and captures everything
 * written to the console. Run passes script lines to Host and returns the output printed since the
 * previous Run. Tests run one at a time because the console, the scene objects and the input
 * players are shared static state.
 */
using System;
using System.IO;
using UnityEngine;
using TMPro;
using Xunit;
using Example;
using ELLEDEX.GameState;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Tests
{
	public sealed class Session : IDisposable
	{
		private readonly string m_strFolder = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
		private readonly StringWriter m_output = new StringWriter();
		private readonly Host m_host;

		// A character is given as its name, with "=" and its progression where it has one.
		public Session( params string[] _arCharacters )
		{
			foreach( string strCharacter in _arCharacters )
			{
				string[] arNameAndProgression = strCharacter.Split( '=' );
				Directory.CreateDirectory( strPath( "Characters", arNameAndProgression[0] ) );
				// Every character gets an empty Character.json, and the text after = becomes
				// Progression.json: Ada={} has an empty progression, while plain Ada has none.
				File.WriteAllText( strPath( "Characters", arNameAndProgression[0], "Character.json" ), "{}" );
				if( arNameAndProgression.Length > 1 )
				{
					File.WriteAllText( strPath( "Characters", arNameAndProgression[0], "Progression.json" ), arNameAndProgression[1] );
				}
			}

			// The files are written and the console captured before Host starts, so the host finds
			// the characters and its startup log reaches the first Run.
			Console.SetOut( m_output );
			GameStateManager.SetGameState( GameStateManager.GameState.Initialization );
			m_host = new Host( m_strFolder );
		}

		public string strPath( params string[] _arParts )
		{
			return Path.Combine( m_strFolder, Path.Combine( _arParts ) );
		}

		public string Run( params string[] _arLines )
		{
			Array.ForEach( _arLines, m_host.RunLine );
			string strOutput = m_output.ToString();
			m_output.GetStringBuilder().Clear();
			return strOutput;
		}

		public static void AssertShown( bool _bShown, params string[] _arNames )
		{
			// GameObject.Find only sees objects active in the hierarchy, so "shown" means the
			// object and all of its parents are active.
			Array.ForEach( _arNames, _strName => Assert.True( _bShown == ( GameObject.Find( _strName ) != null ), _strName ) );
		}

		public static string strText( string _strName )
		{
			return GameObject.Find( _strName ).GetComponent<TextMeshProUGUI>().text;
		}

		public void Dispose()
		{
			m_host.Dispose();
			Directory.Delete( m_strFolder, true );
		}
	}
}
