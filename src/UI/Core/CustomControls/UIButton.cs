/*
 * Each public method only raises its event, and does nothing when no listener is attached; a
 * pointer press raises the hold event.
 */
using System;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
	public class UIButton : Button
	{
		public event Action OnPointerEntered;
		public event Action OnPointerExited;
		public event Action OnStartButtonHold;

		public void OnPointerEnter()
		{
			OnPointerEntered?.Invoke();
		}

		public void OnPointerExit()
		{
			OnPointerExited?.Invoke();
		}

		public void OnPointerDown()
		{
			OnStartButtonHold?.Invoke();
		}
	}
}
