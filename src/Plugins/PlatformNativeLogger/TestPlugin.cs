/*
 * Records enabled formatters so tests can inspect what was logged; disabled ones are dropped.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Logger.Plugin
{	
	public class TestPlugin : IPlugin
	{
		private List<LogFormatter> stack = new List<LogFormatter>();

		public TestPlugin() { }

		public void Write( LogFormatter i_logFormatter )
		{
			if( !i_logFormatter.isEnabled )
			{
				return;
			}

			stack.Add ( i_logFormatter );
		}

		/// <summary>
		/// Returns the most recent record, or null when there is none, without removing it.
		/// </summary>
		public LogFormatter Pop()
		{
			LogFormatter logFormatter = null;

			if ( stack.Count > 0 ) 
			{
				logFormatter = stack [ stack.Count - 1 ];
			}

			return logFormatter;
		}

		public void Clear()
		{
			stack.Clear ( );
		}
	}
}
