/*
 * Parses a filter rule of the form "target=value" into the log levels it sets for one given
 * category. The value must be 0, 1, true or false. The target is one of three forms: it starts
 * with "*." for every category; it has a prefix ending in "." before "*." for categories under
 * that prefix; or it is the category name followed by "." and level names. Level names are
 * lowercase and joined by "|".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BrataRen.Framework.Logger
{
	public static class LoggerRuleProcessor
	{
		//Rule set in SetFilterRule method is being parsed by this method
		public static Dictionary<LogLevel, bool> GetAffectedLogLevelsByRule(string i_rule, string i_category) 
		{
			i_rule = i_rule.Trim();

			Dictionary<LogLevel, bool> affectedLogLevels = new Dictionary<LogLevel, bool> ();

			//Parsing rule
			Match ruleMatch = Regex.Match(i_rule, @"^([^=]+)=(0|false|1|true)$");
			if ( !ruleMatch.Success ) {
				// The whole rule is rejected when it has no "=" or the value is anything else,
				// e.g. "a=yes" or "a=TRUE".
				throw new Exception ( "Invalid Rule. For example: category.subcategory=true" );
			}

			i_rule = ruleMatch.Groups [ 1 ].Value;
			string _logLevelString = ruleMatch.Groups [ 2 ].Value;
			bool enabled = !(_logLevelString == "0" || _logLevelString == "false");

			string logLevelRule = null;
			bool hasLevelRule = false;
			int star_a_index = i_rule.IndexOf ( "*.", StringComparison.Ordinal );

			if ( star_a_index > 0 ) 
			{
				// ( *a.b.j
				string comparableRule = i_rule.Substring ( 0, star_a_index );
				// Prefix case: for "a.b.*.debug" and category "a.b.c", comparableRule is "a.b.",
				// which begins the longer category name, so logLevelRule becomes "*.debug". A
				// category no longer than the prefix, or not starting with it, gets nothing.
				if ( comparableRule.Length < i_category.Length && i_category.Substring ( 0, comparableRule.Length ) == comparableRule ) {
					logLevelRule = i_rule.Substring ( star_a_index );
				}
			}
			else if ( star_a_index == 0 )
			{
				// (*.1
				logLevelRule = i_rule;	
			}
			else if ( i_rule.Length > i_category.Length && i_rule.Substring ( 0, i_category.Length + 1 ) == i_category + "." )
			{
				// (a.b.c.1
				logLevelRule =  i_rule.Substring ( i_category.Length );
				// Exact-name case: "a.b.c.debug" for category "a.b.c" leaves ".debug". The flag
				// turns a rule with nothing after the dot into an error. A bare "a.b.c=1" matches
				// no branch and affects no level.
				hasLevelRule = true;
			}


			//Is rule valid or not
			if ( !string.IsNullOrEmpty ( logLevelRule ) ) {
				logLevelRule = logLevelRule.TrimStart ( '*', '.' );
				if ( string.IsNullOrEmpty ( logLevelRule ) ) {
					if ( hasLevelRule ) {
						throw new Exception ( "Invalid rule for Logger. You should also enter a log level at the end of rule. For Example: logcategory.debug|info|verbose" );
					}
					// An empty remainder from a wildcard sets all seven levels, e.g. "a.*.=false"
					// for category "a.b".
					affectedLogLevels.Add( LogLevel.Verbose , enabled );
					affectedLogLevels.Add( LogLevel.Debug, enabled );
					affectedLogLevels.Add( LogLevel.Info, enabled );
					affectedLogLevels.Add( LogLevel.Warning, enabled );
					affectedLogLevels.Add( LogLevel.Critical, enabled );
					affectedLogLevels.Add( LogLevel.Fatal, enabled );
					affectedLogLevels.Add( LogLevel.Custom, enabled );
				} else {
					string[] rules = logLevelRule.IndexOf ( "|", StringComparison.Ordinal ) > -1 ? logLevelRule.Split ( '|' ) : new[] { logLevelRule };
					int rulesCount = rules.Length;
					for ( int i = 0; i < rulesCount; i++ ) 
					{
						// Unknown level names are skipped without error; a name repeated within
						// one rule makes Add throw.
						if( logLevelStringMap.Values.Contains ( rules [ i ] ) ) 
						{
							affectedLogLevels.Add ( logLevelStringMap.FirstOrDefault ( x => x.Value == rules [ i ] ).Key, enabled ) ;		
						}
					}
				}
			}

			return affectedLogLevels;
		}

		private static readonly Dictionary<LogLevel, string> logLevelStringMap = new Dictionary<LogLevel, string>
		{
			{ LogLevel.Verbose, LogLevel.Verbose.ToString().ToLower() }
			, { LogLevel.Debug, LogLevel.Debug.ToString().ToLower() }
			, { LogLevel.Info, LogLevel.Info.ToString().ToLower() }
			, { LogLevel.Warning, LogLevel.Warning.ToString().ToLower() }
			, { LogLevel.Critical, LogLevel.Critical.ToString().ToLower() }
			, { LogLevel.Fatal, LogLevel.Fatal.ToString().ToLower() }
			, { LogLevel.Custom, LogLevel.Custom.ToString().ToLower() }
		};
	}
}
