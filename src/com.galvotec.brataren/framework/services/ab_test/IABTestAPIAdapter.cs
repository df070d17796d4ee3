namespace BrataRen.Framework.Services.ABTest
{
	/// <summary>
	/// The calls of the AB test service's API.
	/// </summary>
	internal interface IABTestAPIAdapter
	{
		void Register (RegisterRequest i_request, ABTestServiceConsts.InternalRegisterSuccessHandler i_successHandler, ABTestServiceConsts.InternalRegisterErrorHandler i_errorHandler);

		void NotifyStatus (NotifyStatusRequest i_request, ABTestServiceConsts.InternalNotifyStatusSuccessHandler i_successHandler, ABTestServiceConsts.InternalNotifyStatusErrorHandler i_errorHandler);

		void GetTestStatus (GetTestStatusRequest i_request, ABTestServiceConsts.InternalGetTestStatusSuccessHandler i_successHandler, ABTestServiceConsts.InternalGetTestStatusErrorHandler i_errorHandler);
	}
}
