using UnityEngine;

/// <summary>
/// Marks a drawn object as the silhouette of the key a Cloud Dungeon keyhole waits for. It cannot be selected.
/// </summary>
public class Component_KeyObject : MonoBehaviour
{
    public DrawnObject drawnObject;

    /// <summary>
    /// Draws the silhouette dead, like the dead land of its keyhole.
    /// </summary>
    public void MakeDead()
    {
        if (drawnObject.Dead)
        {
            return;
        }

        int deadLevel = 1;
        foreach (Cell cell in Board.Instance.AllCells)
        {
            if (cell.KeyObjectSilhoutte == this && cell.Dead)
            {
                deadLevel = cell.DeathComponent.DeadLevel.Level;
                break;
            }
        }

        drawnObject.DeathComponent = drawnObject.gameObject.AddComponent<Component_FilledWithDeath>();
        drawnObject.DeathComponent.InitDeadLevel(deadLevel, drawnObject.Root);
    }
}
