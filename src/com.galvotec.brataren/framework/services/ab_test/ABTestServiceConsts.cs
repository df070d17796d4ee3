namespace BrataRen.Framework.Services.ABTest
{
	internal static class ABTestServiceConsts
	{
		internal delegate void InternalRegisterSuccessHandler (RegisterResponse i_response, string i_rawMessage);

		internal delegate void InternalRegisterErrorHandler (ErrorResponse i_response, string i_rawMessage);

		internal delegate void InternalNotifyStatusSuccessHandler (NotifyStatusResponse i_response, string i_rawMessage);

		internal delegate void InternalNotifyStatusErrorHandler (ErrorResponse i_response, string i_rawMessage);

		internal delegate void InternalGetTestStatusSuccessHandler (GetTestStatusResponse i_response, string i_rawMessage);

		internal delegate void InternalGetTestStatusErrorHandler (ErrorResponse i_response, string i_rawMessage);
	}
}
