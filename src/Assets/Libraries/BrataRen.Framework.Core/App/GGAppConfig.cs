using BrataRen.Framework.Services.ABTest;

namespace BrataRen.Framework.Core.App
{
	/// <summary>
	/// What the game gives GGApp.Init: its application id and the A/B test flow's callbacks.
	/// </summary>
	public class GGAppConfig
	{
		public string AppID { get; private set; }
		public ABTestService.RegisterSuccessCallback OnABTestRegisterSuccess { get; private set; }
		public ABTestService.RegisterErrorCallback OnABTestRegisterError { get; private set; }
		public ABTestService.ExitTestCallback OnABTestExitTest { get; private set; }
		public ABTestService.ABTestBootFlowCompletedCallback OnABTestBootFlowCompleted { get; private set; }

		public GGAppConfig (string i_appID,
			ABTestService.RegisterSuccessCallback i_onABTestRegisterSuccess,
			ABTestService.RegisterErrorCallback i_onABTestRegisterError,
			ABTestService.ExitTestCallback i_onABTestExitTest,
			ABTestService.ABTestBootFlowCompletedCallback i_onABTestBootFlowCompleted)
		{
			AppID = i_appID;
			OnABTestRegisterSuccess = i_onABTestRegisterSuccess;
			OnABTestRegisterError = i_onABTestRegisterError;
			OnABTestExitTest = i_onABTestExitTest;
			OnABTestBootFlowCompleted = i_onABTestBootFlowCompleted;
		}
	}
}
