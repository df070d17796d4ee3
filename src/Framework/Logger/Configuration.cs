/*
 * Settings that GGLogger shares with every writer and formatter, so any change applies to all of
 * them at once.
 */
namespace BrataRen.Framework.Logger
{
	public class Configuration
	{
		public Configuration() { }

		public bool   formatCategoryManually;
		public bool   timestamp       = true;
		public string timestampFormat = "[{0:yyyy-MM-dd HH:mm:ss}]";
		public bool   enabled         = true;
	}
}
