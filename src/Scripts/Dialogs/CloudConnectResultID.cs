public enum CloudConnectResultID
{
	Success,
	Fail
}
