// Sprites face left unflipped.
public enum FacingDirectionID
{
    Left,
    Right,
    FlippingLeft,
    FlippingRight
}
