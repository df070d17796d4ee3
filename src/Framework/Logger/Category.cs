/*
 * Holds a category name and an on/off state for each log level. GGLogger keeps one instance per
 * name, and LogFormatter reads IsEnabled from it. SetFilterRule asks LoggerRuleProcessor which
 * levels a rule string sets for this name, then writes those levels into the table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.Framework.Logger
{
    public class Category
    {
        public Category( string i_category ) {
            category = i_category;
        }

        public string            GetName ( )                                => category;

        public bool              IsEnabled ( LogLevel  i_logLevel )         => activityStates[i_logLevel];

        public void              SetEnabled ( LogLevel i_logLevel, bool     i_activityState ) 
        {
            activityStates[i_logLevel] = i_activityState;
        }

        //Sets the likely rule of Loglevel; Such as Logger.SetFilterRule( "logcategory=1" )
        public bool SetFilterRule( string i_rule ) 
        {
            // Throws if the rule is malformed. An empty result means the rule targets neither this
            // name nor a wildcard prefix that covers it.
            Dictionary<LogLevel, bool> affectedLogLevels = LoggerRuleProcessor.GetAffectedLogLevelsByRule ( i_rule, category );
            int ruleCount = affectedLogLevels.Count;
            // Returns true when at least one level was written; for example "*.debug=0" yields one
            // entry and turns Debug off.
            if ( ruleCount > 0 ) 
            {
                for ( int i = 0;i < ruleCount;i++ ) 
                {
                    SetEnabled( affectedLogLevels.ElementAt( i ).Key, affectedLogLevels.ElementAt( i ).Value );
                    Debug.Log("[Category] Setting Log Level: "+affectedLogLevels.ElementAt( i ).Key+" -> "+( affectedLogLevels.ElementAt ( i ).Value ? "YES" : "NO" ) );
                }
                return true;
            }

            return false;
        }

        public override string ToString ( )
        {
            return category;
        }
        
        private readonly string category;
        /// <summary>
        /// Verbose starts off and every other level starts on, until a filter rule overrides them.
        /// </summary>
        private Dictionary<LogLevel, bool> activityStates = new Dictionary<LogLevel, bool>
        { 
            { LogLevel.Verbose, false }
            , { LogLevel.Debug, true }
            , { LogLevel.Info, true }
            , { LogLevel.Warning, true }
            , { LogLevel.Critical, true }
            , { LogLevel.Fatal, true }
            , { LogLevel.Custom, true }
        };
    }
}
