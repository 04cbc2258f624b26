/*
 * Plays a library character's teleport animation and shows or hides its highlight object; both
 * references are serialized fields that must be set.
 */
using UnityEngine;

namespace ELLEDEX.CharacterCreation.CharacterLibrary
{
	public class LibraryCharacter : MonoBehaviour
	{
		[SerializeField]
		private Animation m_animTeleport = null;

		[SerializeField]
		private GameObject m_goHighlight = null;

		public void PlayTeleportAnimation()
		{
			m_animTeleport.Play();
		}

		public void SetHighlightEnabled( bool _bEnabled )
		{
			m_goHighlight.SetActive( _bEnabled );
		}
	}
}
