namespace BrataRen.Framework.Services.Advertising
{
	public enum AdType
	{
		UNKOWN,
		BANNER,
		INTERSTITIAL,
		REWARDED_VIDEO
	}

	public enum AdDeviceType
	{
		MOBILE,
		TABLET
	}

	public enum BannerPosition
	{
		TopLeft,
		TopCenter,
		TopRight,
		Centered,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
}
