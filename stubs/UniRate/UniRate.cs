// Stand-in for UniRate: the app-rating prompt, which is never shown; the game's answers (declined, rated, remind later) are kept.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	public enum Error
	{
		AppNotFoundOnAppStore,
		BundleIdDoesNotMatchAppStore,
		NetworkError,
		NotTheLatestVersion,
		AppStoreIDNotFound
	}

	public delegate void OnUniRateFaildDelegate(Error error);

	public delegate void OnPromptedForRatingDelegate();

	static UniRate s_Instance;

	/// <summary>Never raised: the store is never asked.</summary>
	public event OnUniRateFaildDelegate OnUniRateFaild;

	/// <summary>Never raised: the prompt is never due.</summary>
	public event OnPromptedForRatingDelegate OnPromptedForRating;

	public static UniRate Instance
	{
		get
		{
			if (s_Instance == null)
			{
				GameObject go = new GameObject("UniRateManager");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<UniRate>();
			}
			return s_Instance;
		}
	}

	public bool RatingDelegateSet
	{
		get { return OnPromptedForRating != null; }
	}

	public bool declinedAnyVersion { get; private set; }

	public bool ratedThisVersion { get; private set; }

	public bool waitingByRemindLater { get; private set; }

	/// <summary>False: the prompt is never shown.</summary>
	public bool ShouldPromptForRating()
	{
		return false;
	}

	public void PromptIfNetworkAvailable()
	{
	}

	public void OpenRatePage()
	{
	}

	void UniRateUserDeclinedPrompt()
	{
		declinedAnyVersion = true;
		waitingByRemindLater = false;
	}

	void UniRateUserWantToRate()
	{
		ratedThisVersion = true;
		waitingByRemindLater = false;
		OpenRatePage();
	}

	void UniRateUserWantRemind()
	{
		waitingByRemindLater = true;
	}
}
