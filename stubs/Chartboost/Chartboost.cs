// Stand-in for the Chartboost SDK: Chartboost; there is no ad network to report purchases to, so it does nothing.
namespace ChartboostSDK
{
	public class Chartboost
	{
		public static void trackInAppGooglePlayPurchaseEvent(string title, string description, string price, string currency, string productID, string purchaseData, string purchaseSignature)
		{
		}
	}
}
