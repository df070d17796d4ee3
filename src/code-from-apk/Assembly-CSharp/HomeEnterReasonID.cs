public enum HomeEnterReasonID
{
	Sleep,
	Relax
}
