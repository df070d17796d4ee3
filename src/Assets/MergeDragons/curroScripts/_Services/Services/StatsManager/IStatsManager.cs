/*
 * Tracks stats by string key: it registers a callback per key, sets a value, or adds an integer
 * increment.
 */
using System;

namespace BrataRen.MergeDragons
{
    public interface IStatsManager : global::BrataRen.Framework.Services.IProvider, global::BrataRen.Framework.Services.IService
    {

        void TrackStat(String i_statKey, Action<String, object> i_callback);
        void Update(String i_statKey, object i_value);
        void Increment(String i_statKey, int i_incrementValue);

    }
}
