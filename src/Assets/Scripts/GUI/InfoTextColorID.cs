public enum InfoTextColorID
{
	Green,
	Red,
	Blue
}
