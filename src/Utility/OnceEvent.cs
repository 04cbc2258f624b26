using System;

namespace LB_Utility
{
	/// <summary>Happens once: a listener added afterwards runs at once, until it is reset.</summary>
	public class OnceEvent
	{
		private bool m_bHappened = false;
		private Action m_onHappened = null;

		public void AddListener( Action _onHappened )
		{
			if( m_bHappened )
			{
				_onHappened();
				return;
			}

			m_onHappened += _onHappened;
		}

		public void Raise()
		{
			m_bHappened = true;

			Action onHappened = m_onHappened;
			m_onHappened = null;
			onHappened?.Invoke();
		}

		public void Reset()
		{
			m_bHappened = false;
			m_onHappened = null;
		}
	}
}
