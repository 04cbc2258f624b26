using UnityEngine;

namespace ELLEDEX.CharacterCreation.CharacterLibrary
{
	/// <summary>A place in the library where a character stands; its object is hidden while it is empty.</summary>
	public class CharacterSlot : MonoBehaviour
	{
		public LibraryCharacter LibraryCharacter { get; private set; }

		public void SetCharacter( bool _bHasCharacter )
		{
			LibraryCharacter = _bHasCharacter ? gameObject.GetComponent<LibraryCharacter>() : null;
			gameObject.SetActive( _bHasCharacter );
		}
	}
}
