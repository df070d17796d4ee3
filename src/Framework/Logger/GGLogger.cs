/*
 * Process-wide entry point that hands out LogWriter objects, all sharing one plugin container and
 * one Configuration. The lazily created singleton keeps one Category per name, so writers asking
 * for the same name share its level states. Filter rules are applied to every existing category
 * and also stored. Each category created later replays the stored rules in order, ending up as if
 * it had existed when they were set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Logger.Plugin;

using UnityEngine;


namespace BrataRen.Framework.Logger
{
	public class GGLogger
	{
		/// <summary>
		/// Hex RGBA strings for the color argument of LogWriter.Log; LogFormatter only applies a
		/// color to LogLevel.Custom messages.
		/// </summary>
		public static string DEFAULT_MOCK_LOG_COLOR = "#ff00ffff";
		public static string COLOR__RED             = "#ff0000ff";
		public static string COLOR__GREEN           = "#00ff00ff";
		public static string COLOR__BLUE            = "#0000ffff";
		public static string COLOR__YELLOW          = "#ffff00ff";

		private static GGLogger instance;

		private PluginContainer            pluginContainer = new PluginContainer ( );
		private Configuration              configuration   = new Configuration ( );
		private List<string>               rulesStartedToBegining = new List<string> ();
		private Dictionary<string, Category> categories = new Dictionary<string, Category> ();

		private GGLogger ( ) { }

		public static LogWriter GetLogWriter( string i_category = "Global" )
		{
			return GetInstance ( ).GetWriterInstance ( i_category );
		}

		/// <summary>
		/// The category key is the type's short Name unless i_useFullClassname is set, e.g. "Foo"
		/// versus "Ns.Foo". These are separate categories, so rules must use the matching form.
		/// </summary>
		public static LogWriter GetLogWriter( System.Type i_type, bool i_useFullClassname = false ) 
		{
			if( i_useFullClassname ) {
				return GetInstance ( ).GetWriterInstance ( i_type.FullName );
			} else {
				return GetInstance ( ).GetWriterInstance( i_type.Name );
			}
			
		}

		public static LogWriter GetLogWriter<T>( bool i_useFullClassname = false )
		{
			if( i_useFullClassname ) {
				return GetInstance ( ).GetWriterInstance ( typeof(T).FullName );
			} else {
				return GetInstance ( ).GetWriterInstance( typeof(T).Name );
			}
		}

		//Sets the filter rule; Such as Logger.SetFilterRule( "logcategory.subcategory.*.data=true" )
		public static void SetFilterRule( string i_rule )
		{
			GetInstance ( ).ApplyFilterRuleToCategories ( i_rule );
		}

		public static PluginContainer GetPluginContainer ()
		{
			return GetInstance ().pluginContainer;
		}


		private LogWriter GetWriterInstance( string i_category )
		{
			// A default plugin is registered only when the container is empty at a writer request,
			// so plugins added beforehand through GetPluginContainer take its place.
			if( !pluginContainer.HasPlugin())
			{
				pluginContainer.AddPlugin ( new PlatformNativeLoggerPlugin () );
			}
			
			// The container itself is passed as the writer's plugin, so plugins added or removed
			// later still affect writers that already exist.
			return new LogWriter( CreateCategoryInstance( i_category ), pluginContainer, configuration );
		}

		// Create instance of category class if it isn't created yet
		private Category CreateCategoryInstance( string i_category )
		{
			if( string.IsNullOrEmpty ( i_category ) )
			{
				throw new ArgumentException("Category cannot be empty or null.");
			}

			Category category = null;

			if ( !categories.ContainsKey ( i_category ) )
			{
				category = new Category ( i_category );
				categories.Add ( i_category, category );
				//Apply rules that are saved
				for(int ilen = rulesStartedToBegining.Count, i = 0; i < ilen; i++ )
				{
					category.SetFilterRule ( rulesStartedToBegining [ i ] );
				}
			}
			else
			{
				category = categories [ i_category ];
			}
			return category;
		}

		// Applies filter rule to all categories that are created before calling SetFilterRule method.
		private void ApplyFilterRuleToCategories( string i_rule ) 
		{
			// The rule is stored before it is applied, so categories created afterwards receive it
			// too; stored rules only accumulate.
			rulesStartedToBegining.Add ( i_rule );

			for ( int ilen = categories.Count, i = 0; i < ilen; i++ ) 
			{
				categories.ElementAt ( i ).Value.SetFilterRule ( i_rule );
			}
		}

		private static GGLogger GetInstance ( )
		{
			if ( instance == null ) 
			{
				instance = new GGLogger ( );
			}

			return instance;
		}
	}
}
