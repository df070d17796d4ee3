// Which out-of-bounds cases of a meta cell are reported as errors.
public enum OOBErrorTypeID
{
    SuppressErrors,
    ShowIfLowerLeftAnchorIsOOB,
    ShowIfOverNullCell,
    ShowIfAnyOOB
}
