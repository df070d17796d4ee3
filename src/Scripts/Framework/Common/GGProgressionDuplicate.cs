/*
 * Holds progression status strings for analytics events: visible, click, purchase success,
 * purchase failure and expired.
 */
namespace BrataRen.MergeDragons
{
	public class GGAnalyticsProgressionDupe
	{
		//	for quick-access via properties.progression_status
		public const string VISIBLE = "visible";
		public const string CLICK = "click";
		public const string PURCHASE_SUCCESS = "purchase_success";
		public const string EXPIRED = "expired";
		public const string PURCHASE_FAIL = "purchase_fail";
	}
}
