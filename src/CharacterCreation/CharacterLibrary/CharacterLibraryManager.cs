/*
 * Keeps an ordinal-sorted list of saved character names and a front index into it, and shows that
 * character in the middle slot with its neighbours on each side. LoadCharacterLibrary reads the
 * names, refreshes at index 0 and raises a static initialized event. CreateNewCharacter switches
 * state and opens CharacterCreator; the creator's finish event saves an accepted character,
 * rereads the list and brings the new name to the front. Navigation, pointer selection and
 * deletion move the front index, refill the slots and announce the selected name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LB_Utility;
using LB_Utility.Singletons;
using ELLEDEX.SaveLoad;

namespace ELLEDEX.CharacterCreation.CharacterLibrary
{
	public enum CharacterLibraryContext { MainMenu, CharacterSelect }

	/// <summary>Holds the saved characters in order and shows the front one with two on each side in its slots.</summary>
	public class CharacterLibraryManager : MonoBehaviourSingleton<CharacterLibraryManager>
	{
		public enum ActiveState { Inactive, Default, CharacterCreation }

		public event Action<ActiveState> OnActiveStateChanged;
		public event Action<int> OnCharacterCountChanged;
		public event Action<string> OnSelectedCharacterChanged;
		public event Action<string> OnCharacterChosen;

		[SerializeField]
		private CharacterSlot[] m_arCharacterSlots = null;

		[SerializeField]
		private GameObject[] m_arSlotAnchors = null;

		[SerializeField]
		private CharacterCreatorCamera m_characterCreatorCamera = null;

		[SerializeField]
		private float m_fPointerSelectionRadius = 100f;

		/// <summary>
		/// Static, so listeners can be added through the static method before a manager exists;
		/// OnDestroy resets it.
		/// </summary>
		private static readonly OnceEvent s_libraryInitialized = new OnceEvent();

		/// <summary>
		/// Names in the order SaveLoadManager returns them, which is an ordinal sort.
		/// </summary>
		private List<string> m_listCharacterNames = new List<string>();
		/// <summary>
		/// Index of the slot under the pointer, or -1 when there is none.
		/// </summary>
		private int m_iPointerOverSlot = -1;

		public ActiveState eActiveState { get; private set; }

		public CharacterLibraryContext eContext { get; private set; }

		public int iFrontCharacterIndex { get; private set; }

		private int iFrontSlot
		{
			// The middle slot: with five slots, 5 / 2 = 2.
			get { return m_arCharacterSlots.Length / 2; }
		}

		public CharacterSlot FrontCharacterSlot
		{
			get { return m_arCharacterSlots[iFrontSlot]; }
		}

		public CharacterCreatorCamera CharacterCreatorCamera
		{
			get { return m_characterCreatorCamera; }
		}

		public static void AddLibraryInitializedListener( Action _onLibraryInitialized )
		{
			s_libraryInitialized.AddListener( _onLibraryInitialized );
		}

		protected override void Awake()
		{
			// Subscribed first, so a new character stands in the front slot before the others hear of it.
			CharacterCreator.OnCharacterCreationFinished += OnCharacterCreationFinished;

			base.Awake();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			s_libraryInitialized.Reset();
		}

		public void LoadCharacterLibrary( CharacterLibraryContext _eContext )
		{
			eContext = _eContext;
			ReadCharacters();
			RefreshLibrary( 0 );

			s_libraryInitialized.Raise();
		}

		private void ReadCharacters()
		{
			m_listCharacterNames = new List<string>( MonoBehaviourSingleton<SaveLoadManager>.Instance.arGetCharacterNames() );
		}

		private void RefreshLibrary( int _iFrontCharacterIndex )
		{
			// Clamps into 0 to Count - 1; with no characters Min gives -1 and Max lifts it to 0,
			// which strFrontCharacterName turns into an empty name.
			iFrontCharacterIndex = Math.Max( 0, Math.Min( _iFrontCharacterIndex, m_listCharacterNames.Count - 1 ) );

			FillSlots();
			OnCharacterCountChanged?.Invoke( m_listCharacterNames.Count );
			OnSelectedCharacterChanged?.Invoke( strFrontCharacterName() );
		}

		private void FillSlots()
		{
			for( int i = 0; i < m_arCharacterSlots.Length; i++ )
			{
				// Slot i shows the character i - iFrontSlot places from the front. With front
				// index 0 and three names, slots 0 and 1 map to -2 and -1 and are hidden, and
				// slots 2 to 4 show names 0 to 2.
				int iCharacter = iFrontCharacterIndex + i - iFrontSlot;
				m_arCharacterSlots[i].SetCharacter( iCharacter >= 0 && iCharacter < m_listCharacterNames.Count );
			}
		}

		private string strFrontCharacterName()
		{
			return m_listCharacterNames.Count > 0 ? m_listCharacterNames[iFrontCharacterIndex] : string.Empty;
		}

		public bool bHasAnyCharacterInLibrary()
		{
			return m_listCharacterNames.Count > 0;
		}

		public void SetActiveState( ActiveState _eActiveState )
		{
			eActiveState = _eActiveState;
			OnActiveStateChanged?.Invoke( _eActiveState );
		}

		public void EnterLibrary()
		{
			SetActiveState( ActiveState.Default );
		}

		public void CreateNewCharacter()
		{
			SetActiveState( ActiveState.CharacterCreation );
			CharacterCreator.Instance.StartNewConfiguration();
		}

		private void OnCharacterCreationFinished( FinishCustomizationMode _eFinishMode )
		{
			// Finish events that arrive outside the creation state are ignored.
			if( eActiveState != ActiveState.CharacterCreation )
			{
				return;
			}

			if( _eFinishMode != FinishCustomizationMode.Accept )
			{
				// A cancel returns to Default if the library holds any character, otherwise to
				// Inactive.
				SetActiveState( bHasAnyCharacterInLibrary() ? ActiveState.Default : ActiveState.Inactive );
				return;
			}

			CharacterConfiguration configuration = CharacterCreator.Instance.CharacterConfiguration;
			MonoBehaviourSingleton<SaveLoadManager>.Instance.SaveCharacter( configuration );
			ReadCharacters();
			// The new name's place in the re-sorted list becomes the front; a name that is not
			// found gives -1, which clamps to 0.
			RefreshLibrary( m_listCharacterNames.IndexOf( configuration.m_strCharacterName ) );
		}

		public void ChooseCurrentCharacter()
		{
			OnCharacterChosen?.Invoke( strFrontCharacterName() );
		}

		public void DeleteSelectedCharacter()
		{
			MonoBehaviourSingleton<SaveLoadManager>.Instance.DeleteCharacter( strFrontCharacterName() );
			ReadCharacters();
			// The same index is kept and clamped: deleting the last of four names moves the front
			// to the new last, index 2.
			RefreshLibrary( iFrontCharacterIndex );
		}

		/// <summary>
		/// Moves the front by _iDirection places; a move past either end changes nothing and
		/// returns false.
		/// </summary>
		public bool bNavigateSlots( int _iDirection )
		{
			int iNewFrontCharacterIndex = iFrontCharacterIndex + _iDirection;
			if( iNewFrontCharacterIndex < 0 || iNewFrontCharacterIndex >= m_listCharacterNames.Count )
			{
				return false;
			}

			iFrontCharacterIndex = iNewFrontCharacterIndex;
			FillSlots();
			OnSelectedCharacterChanged?.Invoke( strFrontCharacterName() );
			return true;
		}

		public void HandlePointerOverCharacterSelection( Vector2 _vScreenPosition )
		{
			// Picks the first slot that holds a character and lies within
			// m_fPointerSelectionRadius screen units of the pointer, or -1. The squares are
			// compared: offsets 60 and 80 give 3600 + 6400 = 10000, which is inside a radius of
			// 100.
			m_iPointerOverSlot = Array.FindIndex( m_arCharacterSlots, _slot =>
			{
				Vector3 vSlotScreenPosition = m_characterCreatorCamera.Camera.WorldToScreenPoint( _slot.transform.position );
				float fDistanceX = vSlotScreenPosition.x - _vScreenPosition.x;
				float fDistanceY = vSlotScreenPosition.y - _vScreenPosition.y;
				return _slot.LibraryCharacter != null && fDistanceX * fDistanceX + fDistanceY * fDistanceY <= m_fPointerSelectionRadius * m_fPointerSelectionRadius;
			} );
		}

		/// <summary>
		/// Returns false when no slot is under the pointer, when that slot is the front one, or
		/// when the move would leave the list; the pointer on slot 4 with front slot 2 moves the
		/// front index by +2.
		/// </summary>
		public bool bOnSelectCharacterInput()
		{
			// The slot under the pointer comes to the front.
			return m_iPointerOverSlot >= 0 && m_iPointerOverSlot != iFrontSlot && bNavigateSlots( m_iPointerOverSlot - iFrontSlot );
		}

		/// <summary>
		/// Non-front slots are shown only when asked and only if they hold a character; the front
		/// slot is left as it is.
		/// </summary>
		public void ShowCharactersExceptFront( bool _bShow )
		{
			for( int i = 0; i < m_arCharacterSlots.Length; i++ )
			{
				if( i != iFrontSlot )
				{
					m_arCharacterSlots[i].gameObject.SetActive( _bShow && m_arCharacterSlots[i].LibraryCharacter != null );
				}
			}
		}

		/// <summary>
		/// Turns slot anchors on or off, including the front slot's anchor only when _bIncludeFront
		/// is true.
		/// </summary>
		public void EnableSlotAnchors( bool _bEnable, bool _bIncludeFront )
		{
			for( int i = 0; i < m_arSlotAnchors.Length; i++ )
			{
				if( i != iFrontSlot || _bIncludeFront )
				{
					m_arSlotAnchors[i].SetActive( _bEnable );
				}
			}
		}
	}
}
