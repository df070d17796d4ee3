/*
 * Composite plugin that GGLogger hands to every LogWriter. Write forwards each formatter to every
 * registered plugin in registration order, with no filtering of its own. Plugins are identified by
 * exact runtime type, so only one instance per type can be registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrataRen.Framework.Logger.Plugin
{
	public class PluginContainer : IPlugin
	{
		private List<IPlugin> plugins = new List<IPlugin>();

		public PluginContainer () {}

		public void AddPlugin( IPlugin i_plugin )
		{
			// The comparison is on exact type, so a subclass of an already added plugin type is
			// still accepted.
			if( HasPlugin(i_plugin.GetType ()) )
			{
				throw new ArgumentException("The plugin of " + i_plugin.GetType () + " is already added.");
			}

			plugins.Add ( i_plugin );
		}

		public void RemovePlugin( IPlugin i_plugin )
		{
			// Removal is by reference; an instance that isn't registered is ignored.
			if( plugins.Contains ( i_plugin) )
			{
				plugins.Remove ( i_plugin );
			}
		}

		public void ClearPlugins()
		{
			plugins.Clear ( );
		}

		public bool HasPlugin()
		{
			return plugins.Count > 0;
		}

		public bool HasPlugin<T>() 
		{
			return HasPlugin(typeof(T));
		}

		public bool HasPlugin(Type i_type) 
		{
			bool hasPlugin = false;
			for ( int len = plugins.Count, i = 0; i < len; i++ )
			{
				if(plugins[i].GetType() == i_type)
				{
					hasPlugin = true;
					break;
				}
			}

			return hasPlugin;
		}

		public T GetPlugin<T>() 
		{
			// Returns default(T), which is null for reference types, when no plugin of exactly
			// type T is registered.
			T plugin = default(T);
			for(int len = plugins.Count, i = 0; i < len; i++)
			{
				if(plugins[i].GetType() == typeof (T))
				{
					plugin = (T)plugins[i];
					break;
				}
			}
			return plugin;
		}

		public IPlugin GetPlugin(Type i_type)
		{
			IPlugin plugin = null;
			for(int len = plugins.Count, i = 0; i < len; i++)
			{
				if(plugins[i].GetType() == i_type)
				{
					plugin = plugins[i];
					break;
				}
			}
			return plugin;
		}

		public void Write(LogFormatter i_logFormatter)
		{
			for ( int len = plugins.Count, i = 0; i < len; i++ )
			{
				plugins.ElementAt(i).Write ( i_logFormatter );
			}
		}
	}
}
