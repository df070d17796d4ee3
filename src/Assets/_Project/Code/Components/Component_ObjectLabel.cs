/*
 * Attaches a floating text label above a drawn object. Create adds the component to the object,
 * instantiates a label prefab and finds its text toggler, then sets the text and places the label.
 * Reads and writes of Text go through that toggler and log an error when it is missing. Destroy
 * removes both the label object and the component, and GetSaveDataObject captures the current
 * text.
 */
using System;
using UnityEngine;

public class Component_ObjectLabel : MonoBehaviour
{
	#region Const/Static
	/// <summary>
	/// World-space gap between the top of the owner's bounds and the label.
	/// </summary>
	public const float k_verticalSpacer = 0.05f;
    #endregion

    #region Properties
    public string Text { 
		get { 
			// With no toggler, reading Text returns an empty string after logging an error.
			if(m_textObjectToggler == null) {
				GuiManager.ErrorMessage("Null Text Object Toggler in Component_ObjectLabel for text");
				return string.Empty;
			}
			return m_textObjectToggler.GetText();
		} 
		set { 
			if(m_textObjectToggler == null) {
				GuiManager.ErrorMessage("Null Text Object Toggler in Component_ObjectLabel for text: " + value);
			} else {
				m_textObjectToggler.SetText(value, string.Empty, string.Empty);
			};
		}
	}
	#endregion

	#region Member Data
	private Localization_TextObjectToggler m_textObjectToggler;
	public DrawnObject m_owner;
#endregion

	#region Public Member Funcs
	// Update is called once per frame
	void Update()
	{
	}

	public void SetPosition()
	{
		GameObject labelGo = m_textObjectToggler.gameObject;
		
		Bounds bounds = Globals.GetTotalBounds(m_owner.Root);
		Bounds labelBounds = Globals.GetTotalBounds(labelGo);
		
		// For example, an owner whose bounds top is at y = 1.2 gets its label at 1.25, placed at
		// the owner's X and Z.
		float labelY = bounds.max.y + k_verticalSpacer;
		
		labelGo.transform.position = new Vector3(m_owner.X, labelY, m_owner.Z);
        // Parenting happens after the world position is set, and Unity keeps the world position,
        // so the label stays put and then follows the animation target.
        labelGo.transform.parent = m_owner.LocalPositionAnimTarget.transform;
    }
	
    static public Component_ObjectLabel Create(DrawnObject drawnObject, string newLabel)
	{
		Component_ObjectLabel c = drawnObject.gameObject.AddComponent<Component_ObjectLabel>();
		// The owner and toggler must be assigned before SetLabel and SetPosition, which read them.
		c.m_owner = drawnObject;
        GameObject labelObject = Globals.CreateFromPrefab("FloatingTextPro_ObjectLabel1");
        c.m_textObjectToggler = labelObject.GetComponentInChildren<Localization_TextObjectToggler>();
        
		c.SetLabel(newLabel);
		c.SetPosition();

		return c;
	}

	public void SetLabel(string newLabel) { Text = newLabel; }

	public void Destroy() {
        // The label object is instantiated separately, so it is destroyed alongside this
        // component.
        UnityEngine.Object.Destroy(m_textObjectToggler.gameObject);
		UnityEngine.Object.Destroy(this);
	}
	
	public SaveData_ObjectLabelComponent GetSaveDataObject() {		
		SaveData_ObjectLabelComponent saveObj = new SaveData_ObjectLabelComponent();
        // Only the label text goes into the save data.
        saveObj.m_labelText = Text;
        return saveObj;
	}

	#endregion
}
