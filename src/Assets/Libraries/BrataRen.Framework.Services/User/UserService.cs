using System;

using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.User
{
	/// <summary>
	/// The user of this installation: an id generated on the first launch and kept in the persistency service.
	/// </summary>
	public class UserService : AbstractService, IUserService
	{
		private const string KEY__USER_ID = "usr/userid";

		[ServiceDependency(typeof(IPersistencyService))]
		private IPersistencyService persistencyService;

		private string userID;
		private bool isFirstInstall;

		public void Awake ()
		{
			userID = persistencyService.GetString (KEY__USER_ID, null);
			isFirstInstall = string.IsNullOrEmpty (userID);
			if (isFirstInstall) {
				userID = Guid.NewGuid ().ToString ("N");
				persistencyService.SetString (KEY__USER_ID, userID, true);
				logger.Info ("First launch, generated user id " + userID);
			}
		}

		public void Start ()
		{
		}

		public void Destroy ()
		{
		}

		public string GetUserID ()
		{
			return userID;
		}

		/// <summary>
		/// The device's advertising id, which the game does not collect: always empty.
		/// </summary>
		public string GetIDFA ()
		{
			return string.Empty;
		}

		public bool IsFirstInstall ()
		{
			return isFirstInstall;
		}

		public string GetGeneratedUserID ()
		{
			return userID;
		}
	}
}
