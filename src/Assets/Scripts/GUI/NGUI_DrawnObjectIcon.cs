using UnityEngine;

/// <summary>
/// Helper script to help make sure the icon ends up with a consistent look throughout the game
/// </summary>
public class Component_NGUI_DrawnObjectIcon : MonoBehaviour
{
	public UIWidget m_drawInFrontOf;
	public float m_scale = 1f;

	private DrawnObject m_drawnObject;
	private UIAnchor m_anchor;
	private bool m_alignToBottom = true;
	private Bounds m_drawnObjectBounds;
	private bool m_initializedVisibility = false;
	private bool m_started = false;
    private RenderQueueModifierID m_renderQueueModifier;

    public DrawnObject DrawnObj
    {
        get { return m_drawnObject; }
    }
    public bool HasDrawnObject
    {
        get { return m_drawnObject != null; }
    }
    public string PrefabNameOfDrawnObject
    {
        get { return (m_drawnObject == null) ? string.Empty : m_drawnObject.Definition.PrefabName; }
    }

    /// <summary>
    /// This overload always uses the FRONT render queue modifier.
    /// </summary>
    public void AttachDrawnObject(DrawnObject drawnObject, bool alignToBottom)
    {
        AttachDrawnObject(drawnObject, alignToBottom, RenderQueueModifierID.FRONT);
    }

	public void AttachDrawnObject(DrawnObject drawnObject, bool alignToBottom, RenderQueueModifierID renderQueueModifier)
	{
		// Only one drawn object is owned at a time, so the previous one is destroyed before it is
		// replaced.
		if(m_drawnObject != null)
		{
			//Something is already attached. Need to clear this up in case something was attached before.
			m_drawnObject.DestroyDrawnObject_UI_Icon();
		}

		m_drawnObject = drawnObject;
		m_alignToBottom = alignToBottom;
		// Clearing these flags makes the next Update rerun Init and the visibility setup for the
		// new object.
		m_started = false;
		m_initializedVisibility = false;
		m_renderQueueModifier = renderQueueModifier;

		//Turn this on if something is attaching to it.
		enabled = true;
	}

	void Start()
	{
		Init();
	}
	
	/// <summary>
	/// The step order matters. Each step reads the bounds left by the one before it: measure,
	/// scale, recenter, then align to the bottom.
	/// </summary>
	private void Init()
	{
		if(!VerifyState())
		{
			return; //We tried to put something that was invalid or not in an Icon state.
		}

		SetAnchor();

		// These bounds are taken before scaling. ScaleToFitInTargetBounds measures again after
		// every rescale.
		m_drawnObjectBounds = Globals.GetTotalBounds(m_drawnObject.Root);

		ScaleToFitInTargetBounds();
		ShiftPositionToAccountForOffCenterPivot();
		Align();

		if(m_drawInFrontOf != null)
		{
			Component_RenderQueueModifier renderQueueMod = m_drawnObject.Root.AddComponent<Component_RenderQueueModifier>();
            renderQueueMod.Init(m_drawInFrontOf, m_renderQueueModifier);
        }
		else
		{
			GuiManager.ErrorMessage("Could not find main widget on Component_NGUI_DrawnObjectIcon.");
		}

		// This stays false when VerifyState fails, so Update calls Init again every frame.
		m_started = true;
	}
			
	void Update()
	{
		if(!m_started) //When Component_NGUI_DrawnObjectIcon gets enabled by ObjectPalleteEntry:ToggleIconEnabled, we don't want this to update until Init runs in Start.
		{
			Init();
		}

		// Visibility is forced on once, on the first Update after an attach.
		if(!m_initializedVisibility)
		{
			Globals.SetVisibility(m_drawnObject.Root, VisibilityID.Visible);
			m_initializedVisibility = true;
		}
	}

    void OnEnable()
    {
        Punch();
    }

    public void Punch()
    {
        // Before Init has run, nothing is animated, so an OnEnable that comes ahead of Start plays
        // no punch.
        if (m_drawnObject != null && m_started)
            ObjectAnim.PlayNewUIIconObjectAppear(m_drawnObject.Root);
    }
	
	private void SetAnchor()
	{
		// The anchor sits on the drawn object's parent and centers it on this GameObject.
		m_anchor = m_drawnObject.Root.transform.parent.gameObject.AddComponent<UIAnchor>();
		m_anchor.uiCamera = GuiManager.UICamera;
		m_anchor.container = this.gameObject;
		m_anchor.side = UIAnchor.Side.Center;
	}

	private void ScaleToFitInTargetBounds()
	{
		BoxCollider component = GetComponent<BoxCollider>();
		// The target box is the collider size times m_scale: a 100×100 collider with scale 0.8
		// gives 80×80.
		Vector3 boxColliderSize = component.size * m_scale;
		
		//Scale to fit width
		float drawnObjectWidth = m_drawnObjectBounds.size.x / GuiManager.k_NGUI_UIRootScale.x;
		// Width is always fitted, up or down. An object 160 wide in an 80 box gives a ratio of 2,
		// so its x and y scale are halved.
		float width_normalizedScale = drawnObjectWidth / boxColliderSize.x;
		
		// A zero ratio would divide by zero below. Falling back to 1 leaves the scale unchanged.
		if(width_normalizedScale == 0f)
		{
			// this shouldn't happen, but it does ... for some reason
			GuiManager.ErrorMessage("Trying to initialize a DrawnObject Icon using a width of 0! That's bad. Object: " + m_drawnObject.gameObject.name);
			width_normalizedScale = 1.0f;
		}
		
		m_drawnObject.Root.transform.localScale = new Vector3(
			m_drawnObject.Root.transform.localScale.x / width_normalizedScale,
			m_drawnObject.Root.transform.localScale.y / width_normalizedScale,
			m_drawnObject.Root.transform.localScale.z);
		
		// The height check needs bounds measured after the width scaling.
		m_drawnObjectBounds = Globals.GetTotalBounds(m_drawnObject.Root);

		float height = m_drawnObjectBounds.size.y / GuiManager.k_NGUI_UIRootScale.y;
		
		// compare the height to the control's height and see if we need to scale down the image
		float height_normalizedScale = height / boxColliderSize.y;
		
		// only scale down if the image is too big, we don't want to get blurry images from scaling up
		if(height_normalizedScale > 1)
		{
			m_drawnObject.Root.transform.localScale = new Vector3(
				m_drawnObject.Root.transform.localScale.x / height_normalizedScale,
				m_drawnObject.Root.transform.localScale.y / height_normalizedScale,
				m_drawnObject.Root.transform.localScale.z);
			
			m_drawnObjectBounds = Globals.GetTotalBounds(m_drawnObject.Root);
		}
	}
	
	private void ShiftPositionToAccountForOffCenterPivot()
	{
		//Make sure it resides at half of it's height above the ground
		Vector3 drawObjectsPivot = (m_drawnObject.Root.transform.position - m_drawnObjectBounds.center);
		
		m_drawnObject.Root.transform.localPosition = new Vector3(drawObjectsPivot.x, drawObjectsPivot.y, 0f);
	}
	
	private void Align()
	{
		if(!m_alignToBottom) return;

		Vector3 colliderSize = GetComponent<BoxCollider>().size;
		
		// Half the collider height is converted into world units to match the bounds.
		float targetEdge = colliderSize.y/2f;
		
		targetEdge *= GuiManager.k_NGUI_UIRootScale.y;
		
		float lowestPoint = m_drawnObjectBounds.size.y/2f;
		
		// Example: a collider 100 tall at root scale 0.01 gives a target of 0.5. An object 0.6
		// tall gives 0.3, so the object moves down by 0.2.
		float lowPointErrorResult = targetEdge - lowestPoint;
		
		m_drawnObject.Root.transform.localPosition = new Vector3(m_drawnObject.Root.transform.localPosition.x, m_drawnObject.Root.transform.localPosition.y - lowPointErrorResult, m_drawnObject.Root.transform.localPosition.z);
	}
	
	private bool VerifyState()
	{
		if(m_drawnObject == null)
		{
			GuiManager.ErrorMessage("Trying to Attach a DrawnObject to UI, but the drawnObject is null for some reason. One cause for this is if this DrawnObjectIcon component runs Start() before something has a chance to attach a DrawnObject to it. Are you making sure this is not enabled before attaching the DrawnObject?\n" +
			                       	"Or maybe you parented a Component_NGUI_DrawnObjectIcon in the heirarchy beneath another one, which isn't supported.");
			return false;
		}
		
		// A DrawnObject that is not in the Icon state is destroyed and dropped, so no stray object
		// stays in the scene.
		if(m_drawnObject.State != MatchStateID.Icon)
		{
			GuiManager.ErrorMessage("Trying to Attach a DrawnObject to UI, but it isn't in the Icon state. Use DrawnObject.CreateIcon().");
			m_drawnObject.DestroyDrawnObject();
			m_drawnObject = null;

			return false;
		}
		
		return true;
	}
}
