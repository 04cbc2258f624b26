/*
 * Moves the camera's object to an anchor's position, leaving its rotation, and exposes the
 * serialized Camera.
 */
using UnityEngine;

namespace ELLEDEX.CharacterCreation
{
	public class CharacterCreatorCamera : MonoBehaviour
	{
		[SerializeField]
		private Camera m_camera = null;

		public Camera Camera
		{
			get { return m_camera; }
		}

		public void ISetCameraAnchor( Transform _tAnchor )
		{
			transform.position = _tAnchor.position;
		}
	}
}
