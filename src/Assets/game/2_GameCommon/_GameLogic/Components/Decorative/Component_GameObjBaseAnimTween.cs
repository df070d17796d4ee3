using UnityEngine;

/// <summary>
/// The idle animation of Component_BaseAnimTween on a plain game object (a label, a bauble in the UI): it bobs and
/// pulses the object's own transform.
/// </summary>
public class Component_GameObjBaseAnimTween : Component_BaseAnimTween
{
    protected override Transform AnimatedTransform
    {
        get { return transform; }
    }

    protected override float MovementScaleFactor
    {
        get { return 1f; }
    }
}
