/*
 * Holds lifetime stats read from the progression cache under "LifetimeStats", or an empty
 * dictionary when the cache or key is missing, so progression must be loaded first for saved
 * values to show. DisposeLifetimeStats sets them back to null.
 */
using System.Collections.Generic;
using LB_Utility.Singletons;
using ELLEDEX.SaveLoad;

namespace ELLEDEX.StatTrackingSystem
{
	public class StatTracker : MonoBehaviourSingleton<StatTracker>
	{
		public Dictionary<string, float> LifeTimeStats { get; private set; }

		public void LoadLifetimeStats()
		{
			LifeTimeStats = MonoBehaviourSingleton<SaveLoadManager>.Instance.LoadProgressionDataWithKey( "LifetimeStats", new Dictionary<string, float>() );
		}

		public void DisposeLifetimeStats()
		{
			LifeTimeStats = null;
		}
	}
}
