public enum YesNoUnsetID
{
	Unset,
	Yes,
	No
}
