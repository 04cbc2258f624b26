/*
 * Turns a target transform about its local Y axis from player 0's UIRotate axis while inputs are
 * enabled, and can restore the angles captured when the target was set.
 */
using UnityEngine;
using Rewired;

namespace ELLEDEX.InputUtils
{
	public class UiTransformRotationHandler : MonoBehaviour
	{
		[SerializeField]
		private float m_fRotationSpeed = 180f;

		private Transform m_tTarget = null;
		private Vector3 m_vTargetStartEulerAngles;
		private bool m_bInputsEnabled = false;

		public void SetTarget( Transform _tTarget )
		{
			m_tTarget = _tTarget;
			if( _tTarget != null )
			{
				// Start angles are captured only for a non-null target, so ResetRotation needs a
				// target to have been set.
				m_vTargetStartEulerAngles = _tTarget.localEulerAngles;
			}
		}

		public void EnableInputs()
		{
			m_bInputsEnabled = true;
		}

		public void DisableInputs()
		{
			m_bInputsEnabled = false;
		}

		public void ResetRotation()
		{
			m_tTarget.localEulerAngles = m_vTargetStartEulerAngles;
		}

		private void Update()
		{
			if( !m_bInputsEnabled || m_tTarget == null )
			{
				return;
			}

			Vector3 vEulerAngles = m_tTarget.localEulerAngles;
			// At axis value 1 and 180 degrees per second, one 1/60 s frame adds 3 degrees.
			vEulerAngles.y += ReInput.players.GetPlayer( 0 ).GetAxis( RewiredConsts.Actions.UIRotate ) * m_fRotationSpeed * Time.deltaTime;
			m_tTarget.localEulerAngles = vEulerAngles;
		}
	}
}
