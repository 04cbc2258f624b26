/*
 * Holds the configuration of the character being created and shows the creator object while it is
 * made. Awake hides the object; StartNewConfiguration begins a blank configuration and shows it.
 * FinishCustomization hides it again and raises the static finish event, unless it refuses an
 * accept.
 */
using System;
using UnityEngine;
using LB_Utility.Singletons;
using ELLEDEX.SaveLoad;

namespace ELLEDEX.CharacterCreation
{
	public enum FinishCustomizationMode { Accept, Cancel }

	public enum BodyArea { Head }

	public class CharacterConfiguration
	{
		public string m_strCharacterName = string.Empty;
	}

	/// <summary>Creates a new character configuration; its object is shown while a character is being created.</summary>
	public class CharacterCreator : MonoBehaviourSingleton<CharacterCreator>
	{
		public static event Action<FinishCustomizationMode> OnCharacterCreationFinished;

		[SerializeField]
		private Transform[] m_arBodyAreaAnchors = null;

		public CharacterConfiguration CharacterConfiguration { get; private set; }

		protected override void Awake()
		{
			gameObject.SetActive( false );

			base.Awake();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The event is static, so clearing it on destroy drops every handler attached while
			// this creator lived.
			OnCharacterCreationFinished = null;
		}

		public void SetBodyAreaFocusForCamera( CharacterCreatorCamera _camera, BodyArea _eBodyArea )
		{
			// The enum value is the index: Head, 0, picks the first anchor.
			_camera.ISetCameraAnchor( m_arBodyAreaAnchors[(int)_eBodyArea] );
		}

		public void StartNewConfiguration()
		{
			CharacterConfiguration = new CharacterConfiguration();
			gameObject.SetActive( true );
		}

		public void FinishCustomization( FinishCustomizationMode _eFinishMode )
		{
			// A character needs a name that the library does not hold yet.
			string strName = CharacterConfiguration.m_strCharacterName;
			if( _eFinishMode == FinishCustomizationMode.Accept && ( string.IsNullOrEmpty( strName ) || SaveLoadManager.bCharacterExists( strName ) ) )
			{
				// A refused accept returns without hiding or raising the event, so creation stays
				// open.
				return;
			}

			gameObject.SetActive( false );
			OnCharacterCreationFinished?.Invoke( _eFinishMode );
		}
	}
}
