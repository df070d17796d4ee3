/*
 * Abstract base for stat holders that keep their values in a string-keyed map, with a helper
 * subclasses use to empty it.
 */
using UnityEngine;

using BrataRen.Framework;
using BrataRen.Framework.GGAnalytics;
using BrataRen.Framework.Context;
using BrataRen.Framework.Common;


namespace BrataRen.MergeDragons
{

    public abstract class AbstractMDStats : IMDStats
    {
        protected KeyValueContainer<string, object> statMap = new KeyValueContainer<string, object>();

        protected AbstractMDStats()
        {

        }

        /// <summary>
        /// Clears the map in place, or makes a new one if statMap was set to null, so it is
        /// non-null afterward.
        /// </summary>
        protected void HardReset()
        {
            if(statMap != null)
            {
                statMap.Clear();
            }
            else
            {
                statMap = new KeyValueContainer<string, object>();
            }
        }

        abstract public void Reset();
    }


}
