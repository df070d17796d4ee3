/*
 * This destroys a linked particle object when its owning DrawnObject was loaded from a save, then
 * removes itself. Start destroys the component when either editor reference is missing. Otherwise
 * the first Update makes the check once.
 */
using UnityEngine;

public class RemoveParticlesOnLoadFromSave : MonoBehaviour
{
    public GameObject ParticlesToRemove;
    public DrawnObject Owner;


    void Start()
    {
        if (ParticlesToRemove == null)
        {
            GuiManager.ErrorMessage("RemoveParticlesOnLoadFromSave component did not have ParticlesToRemove reference set in editor.");
            Destroy(this);
            return;
        }
        if (Owner == null)
        {
            GuiManager.ErrorMessage("RemoveParticlesOnLoadFromSave component did not have DrawnObject Owner reference set in editor.");
            Destroy(this);
            return;
        }
    }


    void Update()
    {
        // References are checked again because Destroy from Start only takes effect at the end of
        // the frame.
        if (Owner != null &&
            ParticlesToRemove != null &&
            Owner.LoadedFromSave)
        {
            Destroy(ParticlesToRemove);
        }

        // Runs on every path, so the check happens on a single frame.
        Destroy(this);
    }
}
