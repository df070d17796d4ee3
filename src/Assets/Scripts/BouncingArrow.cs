/*
 * Keeps a static registry of arrow components so other code can show or hide arrows by
 * HelpArrowTypeID. Each arrow with a real type registers itself in Awake, and SceneExitCleanup
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BouncingArrow : MonoBehaviour {

	public static List<BouncingArrow> Arrows = new List<BouncingArrow>();

	public HelpArrowTypeID ArrowType;
    public GameObject ArrowObj;

	private void Awake() {
		if (ArrowType == HelpArrowTypeID.NONE) {
			GuiManager.ErrorMessage("Bouncing Arrow has a HelpArrowTypeID of NONE. This needs to be set to something meaningful in the editor. Arrow will be deleted.");
			Destroy(this);
			return;
		}

		Arrows.Add(this);
	}

	public static void Enable(HelpArrowTypeID arrowType) {
		if (arrowType == HelpArrowTypeID.NONE) { return; }
		// Enable shows only the first registered arrow of the type, while Disable hides every
		// arrow that matches.
		foreach (var arrow in Arrows) {
			if (arrow.ArrowType == arrowType) {
                arrow.ArrowObj.gameObject.SetActive(true);
				return;
			}
		}
	}

	public static void Disable(HelpArrowTypeID arrowType) {
		if (arrowType == HelpArrowTypeID.NONE) {
			GuiManager.ErrorMessage("Cannot request to disable arrows of type NONE.");
			return;
		}

		foreach (var arrow in Arrows) {
			if (arrow.ArrowType == arrowType) {
				arrow.ArrowObj.gameObject.SetActive(false);
			}
		}
	}

	public static void SceneExitCleanup() {
		Arrows.Clear();
	}
}
