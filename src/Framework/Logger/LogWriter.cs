/*
 * The front end that callers log through. Each call wraps the level, message, current local time,
 * category and shared configuration into a new LogFormatter and passes it to the plugin. The
 * writer does no filtering itself; whether a level is enabled is left to the plugins.
 */
using BrataRen.Framework.Logger.Plugin;
using UnityEngine;

namespace BrataRen.Framework.Logger
{
	public class LogWriter
	{
		public LogWriter( Category category, IPlugin plugin, Configuration configuration )
		{
			this.category = category;
			this.plugin   = plugin;
			this.configuration = configuration;
		}

		/// <summary>
		/// i_color only shows for LogLevel.Custom, which has no shortcut method below.
		/// </summary>
		public void Log ( LogLevel i_logLevel, string i_message, string i_color = null )
		{
			this.plugin.Write ( new LogFormatter ( this.configuration, System.DateTime.Now, i_logLevel, this.category, i_message, i_color ) );
		}

		public void Debug    ( string i_message ) { this.Log ( LogLevel.Debug,    i_message ); }
		public void Verbose  ( string i_message ) { this.Log ( LogLevel.Verbose,  i_message ); }
		public void Info     ( string i_message ) { this.Log ( LogLevel.Info,     i_message ); }
		public void Warning  ( string i_message ) { this.Log ( LogLevel.Warning,  i_message ); }
		public void Critical ( string i_message ) { this.Log ( LogLevel.Critical, i_message ); }
		public void Fatal    ( string i_message ) { this.Log ( LogLevel.Fatal,    i_message ); }

		private readonly Category      category;
		private readonly IPlugin   	   plugin;
		private readonly Configuration configuration;
	}
}
