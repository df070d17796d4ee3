/*
 * Sends log lines to Android's logcat through JNI calls on android.util.Log. The category name is
 * the tag, and the text comes from LogFormatter.BuildMessage. It writes every formatter it
 * receives without checking isEnabled, leaving filtering to a wrapper such as
 * PlatformNativeLoggerPlugin.
 */
using UnityEngine;
namespace BrataRen.Framework.Logger.Plugin
{
    public class PlatformNativeLoggerAndroid : IPlugin
    {
        private readonly AndroidJavaClass pluginClass;

        public PlatformNativeLoggerAndroid()
        {
            pluginClass = new AndroidJavaClass("android.util.Log");
        }

        ~PlatformNativeLoggerAndroid()
        {
            // The finalizer releases the JNI class reference held in pluginClass.
            pluginClass.Dispose();
        }

        public void Write( LogFormatter i_logFormatter )
        {
            // The Configuration is shared by every writer, so the flag is changed only for the
            // duration of this call and restored at the end.
            bool cachedFormatCategoryManuallyConfig = i_logFormatter.configuration.formatCategoryManually;
            // Since we're relying on platform's tags and messages to be shown separately,
            //	there is no need to format tag manually.
            i_logFormatter.configuration.formatCategoryManually = false;

            // With the flag false, BuildMessage still adds the "[category] " prefix, so the
            // category appears both as the tag and in the text. Mapping: Verbose uses v, Info i,
            // Debug and Custom d, Warning w, Critical e, Fatal wtf, and anything else d. The int
            // each call returns is discarded.
            switch (i_logFormatter.logLevel)
            {
                case LogLevel.Verbose:
                    {
                        pluginClass.CallStatic<int>("v", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    }
                    break;
                case LogLevel.Info:
                    {
                        pluginClass.CallStatic<int>("i", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    }
                    break;
                case LogLevel.Debug:
                case LogLevel.Custom:
                    {
                        pluginClass.CallStatic<int>("d", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    }
                    break;
                case LogLevel.Warning:
                    {
                        //Log.w
                        pluginClass.CallStatic<int>("w", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    }
                    break;
                case LogLevel.Critical:
                    {
                        //Log.e
                        pluginClass.CallStatic<int>("e", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    }
                    break;
                case LogLevel.Fatal:
                    {
                        // NOTE: Log.wtf means "What a Terrible Failure". 
                        //	This is considered as really bad situation and would usually result in a assertion error. 
                        //	Use it wisely.
                        pluginClass.CallStatic<int>("wtf", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    }
                    break;

                default:
                    {
                        pluginClass.CallStatic<int>("d", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    }
                    break;
            }

            // Revert back to original configuration
            i_logFormatter.configuration.formatCategoryManually = cachedFormatCategoryManuallyConfig;
        }
    }
}
