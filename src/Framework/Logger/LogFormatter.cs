/*
 * Carries one log call's data to the plugins and builds its final text line. isEnabled combines
 * the global switch with the category's state for this level, and the filtering plugins check it
 * before writing.
 */
using System;

namespace BrataRen.Framework.Logger
{
	public class LogFormatter
	{
		public LogFormatter( Configuration i_configuration, DateTime i_timestamp, LogLevel i_logLevel, Category i_category, string i_message, string i_color = null)
		{
			configuration = i_configuration;
			timestamp     = i_timestamp;
			logLevel      = i_logLevel;
			category      = i_category;
			message       = i_message;
			color         = i_color;
		}

		public Configuration configuration { get; internal set; }
		public DateTime      timestamp     { get; internal set; }
		public LogLevel      logLevel      { get; internal set; }
		public Category      category      { get; internal set; }
		public string        message       { get; internal set; }
		public string        color         { get; internal set; }

		public bool isEnabled => ( configuration.enabled && category.IsEnabled(logLevel) );

		public string BuildMessage () 
		{
			// [ Category ]
			string _categoryStr = string.Empty;
			if ( !configuration.formatCategoryManually ) {
				_categoryStr = "[" + category.GetName() + "] ";
			}

			// [ MessageType ]
			string _initialStr = "[" + ( logLevel != LogLevel.Custom ? logLevel.ToString() : LogLevel.Debug.ToString() ) + "] " + _categoryStr + message;

			// [ Timestamp ]
			if( configuration.timestamp )
				_initialStr = String.Format(configuration.timestampFormat, timestamp) + " " + _initialStr; 

			// [ GG ]
			_initialStr = "[GG] " + _initialStr;

			// Colorize
			if ( logLevel == LogLevel.Custom && !string.IsNullOrEmpty ( color ) ) 
				_initialStr = "<color=" + color + ">" + _initialStr + "</color>";

			// Example with default settings, level Warning, category "Net" and message "hi": the
			// result is "[GG] ", then the formatted timestamp, then "[Warning] [Net] hi". With
			// Custom and color "#ff0000ff", the same line shows "[Debug]" and is wrapped in
			// <color=#ff0000ff>…</color>.
			return _initialStr;
		}
	}
}
