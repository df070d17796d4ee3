// Stand-in for the Helpshift SDK: HelpshiftSdk; there is no support service: calls show nothing and there are never messages.
using System.Collections.Generic;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		static readonly HelpshiftSdk s_Instance = new HelpshiftSdk();

		public static HelpshiftSdk getInstance()
		{
			return s_Instance;
		}

		public void install()
		{
		}

		public void showFAQs(Dictionary<string, object> configMap)
		{
		}

		/// <summary>0: there are never unread messages.</summary>
		public int getNotificationCount(bool isAsync)
		{
			return 0;
		}
	}
}
