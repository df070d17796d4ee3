using UnityEngine;

/// <summary>
/// Rides on a progress meter's bar prefab: the extra labels a meter may show besides its bar (a header, a time...),
/// which the meter's owner fills in.
/// </summary>
public class Component_ProgressMeterRider : MonoBehaviour
{
    public UILabel OptionalLabel_1;
    public UILabel OptionalLabel_2;
}
