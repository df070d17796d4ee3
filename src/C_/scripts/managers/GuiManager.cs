/*
 * Drives per-frame UI work and queues both modal dialogs and debug messages. While a level is
 * running, Update moves the points label one step toward the level's score each frame and can play
 * a bonus tick sound. It then shows at most one queued modal at a time. The static ShowModal
 * overloads only build a ModalDialogDefinition and enqueue it. Update_ShowAnyModals dequeues one
 * whenever m_currentModal is null, and SceneChangeCleanup empties the queue. In debug builds,
 * messages go into a deduplicated queue that OnGUI draws as a box, and modals wait while that box
 * is active. Helpers convert positions between screen, NGUI camera and world space, using a lazily
 * cached UIRoot and UI camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;

public class GuiManager : Singleton<GuiManager>
{
	public const string k_SortingLayer_UI = "Screen UI";
	public const string k_SortingLayer_Default = "Default";

    // Used in UpdateUINumberIncrementally()
    private const int   k_numUINumberSteps = 25; // if we tick up in ~25 steps in the duration of the UI's "tick_up" sound
    /// <summary>
    /// Only the overload with decreaseStepsForNegativeDeltas uses this, when the target is at or
    /// below the label. With 2 steps, each tick removes half the remaining gap by integer division.
    /// For example, a drop from 1,000 to 0 shows 500, then 250, then 125, shrinking until the
    /// increment is 1.
    /// </summary>
    private const int   k_numUINumberStepsForNegativeDeltas = 2; // if we tick down ~ faster, so we don't hear the positive tick sound for long into users losing points, for example
    /// <summary>
    /// Cached on first UIRoot access. Unity's overloaded null check treats a destroyed object as
    /// null, so a root destroyed with its scene causes a fresh search.
    /// </summary>
    private static GameObject s_uiRoot;
    private static Camera m_uiCamera;

    /// <summary>
    /// SwapToBonusPointSoundAndVFX sets this, and Update_Points clears it as soon as a frame brings
    /// no tick. A new bonus run has to set it again.
    /// </summary>
    private static bool s_currentlyTickingBonusPoints = false; // Used to signal UpdateUINumberIncrementally() should actually enable the tick_up_bonus SFX and VFXs, instead of the normal, score tick up SFX and VFXs

    static public bool Aspect16x9									{ get { return GameLoader.UseAspect16x9; } }
    static public bool Aspect4x3									{ get { return GameLoader.UseAspect4x3; } }
    static public float DPI											{ get { return Screen.dpi; } }
    /// <summary>
    /// FindObjectOfType searches the whole scene, so the result is cached. If no UIRoot exists,
    /// this logs an error and returns null on every access until one appears.
    /// </summary>
    public static GameObject UIRoot
    {
        get
        {
            if(s_uiRoot == null)
            {
                UIRoot uiRoot = (UIRoot)GameObject.FindObjectOfType(typeof(UIRoot));
                if(uiRoot != null)
                    s_uiRoot = uiRoot.gameObject;
                if(s_uiRoot == null)
                    Debug.LogError("An instance of UIRoot is needed in the scene, but there is none.");
            }

            return s_uiRoot;
        }
    }
    public static Camera UICamera
    {
        get
        {
            if(m_uiCamera == null)
            {
                // This takes the first Camera found under the UIRoot object, so that root must be
                // found first.
                m_uiCamera = UIRoot.GetComponentInChildren<Camera>();
                if(m_uiCamera == null)
                    Debug.LogError("An instance of Camera under UIRoot is needed in the scene, but there is none.");
            }

            return m_uiCamera;
        }
    }

    #region UI Messaging Code
    /// <summary>
    /// Holds debug-build messages that EnqueueMessage has already deduplicated. ShowAnyMessages
    /// draws the head of this queue, and Update_ShowAnyModals checks it to hold back modals.
    /// </summary>
    private static Queue<DevMessage>		MessageQueue	= new Queue<DevMessage>();

	/// <summary>
	/// Unity can call OnGUI several times per frame, once per GUI event, so drawing and button
	/// handling both happen in ShowAnyMessages.
	/// </summary>
	private void OnGUI()
	{
		ShowAnyMessages();
	}
	#endregion // UI messaging code

    #region Base NGUI Number Update
    /// <summary>
    /// The in-level points update runs only in the InLevel state. Modal handling runs every frame
    /// in any state.
    /// </summary>
    private void Update()
    {
        if(Game.GameState == GameStateID.InLevel)
        {
            Update_InLevelUI();
        }

        Update_ShowAnyModals();
    }

    private void Update_InLevelUI()
    {
        Update_Points();
    }

    /// <summary>
    /// Moves the label one step per frame toward the level's points using the default 25-step
    /// count. A false result means the label already matches, or it failed to parse, and either
    /// case ends the bonus sound state.
    /// </summary>
    private void Update_Points()
    {
        // "Points"
        bool tickUp = UpdateUINumberIncrementally(InLevel_UIEventHandler.Instance.ScoreLabel_PointsAmount, Game.Instance.CurrentLevel.Points, "Points");
        if(tickUp == false)
        {
            // Stop playing, as there is no ticking going on
            s_currentlyTickingBonusPoints = false;
        }
        else if(s_currentlyTickingBonusPoints == true)
        {
            // We should use the "tick_up_bonus" points sound for this tick, rather than the normal points sound, as we are accumulating bonus points!
            // ( We are ticking up! And we are ticking on bonus points! This should activate a special state for SFX and VFXs!)
            Vector3 worldPositionOfBonusPoints = GuiManager.GetWorldPositionOfGUI(InLevel_UIEventHandler.Instance.ScorePointsFlyTarget.gameObject);
            // Plays once for every frame that ticks while the bonus flag is set. The fly target's
            // position is mapped from UI space into the game camera's world space.
            Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_Points_MeterTickUp_Bonus, worldPositionOfBonusPoints , 1.0f);
        }

    }

    /// <summary>
    /// Stays in effect until the points label catches up with its target. Call this before the
    /// bonus points are added so the first tick already uses the bonus sound.
    /// </summary>
    public void SwapToBonusPointSoundAndVFX()
    {
        s_currentlyTickingBonusPoints = true;
    }

    /// <summary>
    /// Parses the label here only to choose a step count, then parses it again in the core
    /// overload. For example, a label of 1,200 with a target of 800 uses 2 steps, while a target of
    /// 1,500 keeps 25. An equal target also picks 2 steps, but the core call then returns false
    /// without changing anything.
    /// </summary>
    public bool UpdateUINumberIncrementally(UILabel numberLabel, int targetAmount, string nameOfLabelDebug, bool decreaseStepsForNegativeDeltas)
    {
        int numberOfSteps = k_numUINumberSteps;
        if(decreaseStepsForNegativeDeltas == true)
        {
            int debugResultOfConversionToInt = 0;
            if(int.TryParse(numberLabel.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out debugResultOfConversionToInt) == false)
            {
                GuiManager.ErrorMessage("Error trying to convert " + nameOfLabelDebug + " number label to an int: " + numberLabel.text);
                return false;
            }

            if (targetAmount <= debugResultOfConversionToInt)
            {
                numberOfSteps = k_numUINumberStepsForNegativeDeltas;
            }
        }

        return UpdateUINumberIncrementally(numberLabel, targetAmount, nameOfLabelDebug, numberOfSteps);
    }

    public bool UpdateUINumberIncrementally(UILabel numberLabel, int targetAmount, string nameOfLabelDebug)
    {
        return UpdateUINumberIncrementally(numberLabel, targetAmount, nameOfLabelDebug, k_numUINumberSteps);
    }

    /// <summary>
    /// Performs one tick: it parses the label, moves it by one fraction of the remaining gap, and
    /// writes it back. Example: with a label of "1,000", a target of 1,100 and 25 steps, the delta
    /// is 100, the increment is 4, and the label becomes "1,004". Each frame covers 1/25 of what
    /// remains, so the motion slows as it nears the target. numberOfSteps must be positive.
    /// </summary>
    public bool UpdateUINumberIncrementally(UILabel numberLabel, int targetAmount, string nameOfLabelDebug, int numberOfSteps)
    {
        string numberText = numberLabel.text;

        int currentNumber = 0;
        int debugResultOfConversionToInt = 0;
        // Parsing with AllowThousands in the invariant culture matches the "{0:n0}" text written
        // below, so values such as "12,345" round-trip. Text that does not parse under these
        // styles logs an error and returns false, leaving the label unchanged.
        if(int.TryParse(numberText, NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out debugResultOfConversionToInt) == false)
        {
            GuiManager.ErrorMessage("Error trying to convert " + nameOfLabelDebug + " number label to an int: " + numberText);
            return false;
        }

        currentNumber = debugResultOfConversionToInt;

        int deltaForTickUp = targetAmount - currentNumber;
        if(deltaForTickUp == 0)
        {
            // Nothing to do here, as we've already ticked to the final number!
            return false;
        }

        // Increment, down/up to our number, steps at a time.
        int direction = 1;
        if (deltaForTickUp < 0)
            direction = -1;

        deltaForTickUp = Math.Abs(deltaForTickUp);
        int increment = deltaForTickUp / numberOfSteps;
        // A gap smaller than the step count divides to 0, so it is forced to 1 to guarantee
        // progress. Because the increment is never larger than the gap, the label never overshoots
        // the target. For example, a gap of 10 over 25 steps moves 1 per frame.
        if (increment == 0)
        {
            increment = 1;
        }

        increment *= direction;

        currentNumber += increment;
        // Writes invariant group separators so the next frame's parse accepts the text.
        numberLabel.text = string.Format(CultureInfo.InvariantCulture, "{0:n0}", currentNumber);

        // We successfully ticked the number up forward!
        return true;
    }

    #endregion // Base ngui update

    /// <summary>
    /// Drops pending modals and forgets the current one so the next scene can show new ones. It
    /// does not destroy the current modal's GameObject.
    /// </summary>
    public void SceneChangeCleanup()
    {
        ModalDialogs.Clear();
        m_currentModal = null;
    }

    #region Modals
    /// <summary>
    /// Each shorter overload fills in defaults and forwards to a longer one. Every chain ends by
    /// enqueueing a definition, which Update shows on a later frame rather than immediately.
    /// </summary>
    public static void ShowModal_1Button(string headerText, string bodyText)
    {
        ShowModal_1Button(headerText, bodyText, I2.Loc.ScriptLocalization.Script.Button_Okay, true);
    }

    public static void ShowModal_1Button(string headerText, string bodyText, string closeButtonText)
    {
        ShowModal_1Button(headerText, bodyText, closeButtonText, true);
    }

    public static void ShowModal_1Button(string headerText, string bodyText, string closeButtonText, bool obscureScreen)
    {
        ShowModal_1Button(headerText, bodyText, closeButtonText, obscureScreen, null);
    }

    public static void ShowModal_1Button(string headerText, string bodyText, string closeButtonText, bool obscureScreen, System.Action modalClosedCallback)
    {
        ModalDialogDefinition modalDef = ModalDialogDefinition.GetNew_Simple1Button(headerText, bodyText, closeButtonText, obscureScreen, modalClosedCallback);
        ModalDialogs.Enqueue(modalDef);
    }

    /// <summary>
    /// The focal prefab and rays options let a definition show an object in the dialog. Callbacks
    /// default to null.
    /// </summary>
    public static void ShowModal_1Button(string headerText, string bodyText, string closeButtonText, bool obscureScreen, string focalObjectPrefabName, bool useRaysForFocalObj = false, System.Action modalClosedCallback = null)
    {
        ModalDialogDefinition modalDef = ModalDialogDefinition.GetNew_Simple1Button(headerText, bodyText, closeButtonText, obscureScreen, focalObjectPrefabName, useRaysForFocalObj, modalClosedCallback, null, null);
        ModalDialogs.Enqueue(modalDef);
    }

    public static void ShowModal_1Button(string headerText, string bodyText, string closeButtonText, bool obscureScreen, string focalObjectPrefabName, bool useRaysForFocalObj, System.Action modalClosedCallback, System.Action button1Callback, System.Action cancelledOutCallback)
    {
        ModalDialogDefinition modalDef = ModalDialogDefinition.GetNew_Simple1Button(headerText, bodyText, closeButtonText, obscureScreen, focalObjectPrefabName, useRaysForFocalObj, modalClosedCallback, button1Callback, cancelledOutCallback);
        ModalDialogs.Enqueue(modalDef);
    }

    public static void ShowModal_2Button(string headerText, string bodyText, string actionButtonText, bool obscureScreen, System.Action actionButtonCallback)
    {
        ModalDialogDefinition modalDef = ModalDialogDefinition.GetNew_Simple2Button(headerText, bodyText, actionButtonText, obscureScreen, actionButtonCallback);
        ModalDialogs.Enqueue(modalDef);
    }

    public static void ShowModal_2Button(string headerText, string bodyText, string greenButtonText, string redButtonText, System.Action greenButtonCallback, System.Action redButtonCallback = null, System.Action closedCallback = null, bool closeWithExternalTap = true, bool obscureScreen = true)
    {
        ModalDialogDefinition modalDef = ModalDialogDefinition.GetNew_Simple2Button(headerText, bodyText, greenButtonText, redButtonText, greenButtonCallback, redButtonCallback, closedCallback, closeWithExternalTap, obscureScreen);
        ModalDialogs.Enqueue(modalDef);
    }

    public static void ShowModal_2Button(string headerText, string bodyText, string greenButtonText, string redButtonText, System.Action greenButtonCallback, System.Action redButtonCallback, System.Action closedCallback, bool closeWithExternalTap, bool obscureScreen, string focalObjectPrefabName, bool showSpinningRaysForFocalObject = false)
    {
        ModalDialogDefinition modalDef = ModalDialogDefinition.GetNew_Simple2Button(headerText, bodyText, greenButtonText, redButtonText, greenButtonCallback, redButtonCallback, closedCallback, closeWithExternalTap, obscureScreen, focalObjectPrefabName, showSpinningRaysForFocalObject);
        ModalDialogs.Enqueue(modalDef);
    }

    /// <summary>
    /// The cost and currency type are passed into the definition. event_playerConfirmed and
    /// event_playerCancelled become its confirm and cancel handlers.
    /// </summary>
    public static void ShowModal_PurchaseConfirmation(string headerText, string bodyText, CurrencyID currencyType, int cost, bool obscureScreen, System.Action event_playerConfirmed, System.Action event_playerCancelled = null, string focalObjectPrefabName = "", bool useRaysForFocalObj = false)
    {
        ModalDialogDefinition modalDef = ModalDialogDefinition.GetNew_PurchaseConfirmation(headerText, bodyText, currencyType, cost, obscureScreen, focalObjectPrefabName, useRaysForFocalObj, event_playerConfirmed, event_playerCancelled);
        ModalDialogs.Enqueue(modalDef);
    }

    public static void ShowModal_StarterPackPurchaseConfirmation(string headerText, string bodyText, string localizedCost, bool obscureScreen, System.Action event_playerConfirmed, System.Action event_playerCancelled, string focalObjectPrefabName = "", bool useRaysForFocalObj = false)
    {
        ModalDialogDefinition modalDef = ModalDialogDefinition.GetNew_StarterPackPurchaseConfirmation(headerText, bodyText, localizedCost, obscureScreen, focalObjectPrefabName, useRaysForFocalObj, event_playerConfirmed, event_playerCancelled);
        ModalDialogs.Enqueue(modalDef);
    }

    /// <summary>
    /// The checks run in a fixed order: an active debug box blocks modals, an empty queue does
    /// nothing, and an open modal blocks the next one. Within this class only SceneChangeCleanup
    /// resets m_currentModal, but other code can clear it because it is public static.
    /// </summary>
    private void Update_ShowAnyModals()
    {
        if(MessageQueue.Count > 0 && s_errorsEnabled) // Dev messages take priority over modals, but only when they are active
            return;

        if(ModalDialogs.Count == 0)
            return;

        if(m_currentModal != null)
            return;

        ModalDialogDefinition modalDef = ModalDialogs.Dequeue();
        // The GameObject returned by ShowModal becomes the current modal, which blocks further
        // dequeues until m_currentModal is null again.
        m_currentModal = modalDef.ShowModal();
        // The page-flip sound plays once for each modal shown.
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random);
    }

    /// <summary>
    /// These fields are static, so queued modals are shared by the whole game and outlive scene
    /// loads until SceneChangeCleanup runs.
    /// </summary>
    public static Queue<ModalDialogDefinition> ModalDialogs = new Queue<ModalDialogDefinition>();
    public static GameObject m_currentModal = null;
    #endregion // Modals

    #region Dev Tools
    /// <summary>
    /// Queues a message without a stack trace. Outside debug builds this call, like every other
    /// message method here, does nothing.
    /// </summary>
    public			static void	Message(string message)
	{
        if (Debug.isDebugBuild)
        {
            ErrorMessage(message, false);
        }
	}

    public			static void	ErrorMessage(string message)
	{
        if(Debug.isDebugBuild)
        {
            ErrorMessage(message, true);
        }
	}

    /// <summary>
    /// Builds the DevMessage, queues it, and prints it to the console. A duplicate is still printed
    /// even though EnqueueMessage drops it from the queue.
    /// </summary>
    public			static void	ErrorMessage(string message, bool showTrace)
	{
        if(Debug.isDebugBuild)
        {
            DevMessage devMessage = new DevMessage(message, showTrace);
            EnqueueMessage(devMessage);
            print(devMessage.Message);
        }
	}

    public			static void	ErrorMessage(Exception e)
	{
        if(Debug.isDebugBuild)
        {
            DevMessage devMessage = new DevMessage(e);
            EnqueueMessage(devMessage);
            print(devMessage.Message);
        }
	}

    public			static void	ErrorMessage(Exception e, string message)
    {
        if(Debug.isDebugBuild)
        {
            DevMessage devMessage = new DevMessage(e, message);
            EnqueueMessage(devMessage);
            print(devMessage.Message);
        }
    }

    /// <summary>
    /// Scans the whole queue and skips any message that Equals one already waiting, so repeated
    /// errors show only once while the first copy remains queued.
    /// </summary>
    private			static void	EnqueueMessage(DevMessage message)
    {
        if(Debug.isDebugBuild)
        {
            //remove duplicates
            foreach(DevMessage queuedMessage in MessageQueue)
            {
                if(queuedMessage.Equals(message))
                {
                    return;
                }
            }
            MessageQueue.Enqueue(message);
        }
    }

	/// <summary>
	/// Once "Disable Errors" is pressed, the box stops drawing and modals are no longer held back.
	/// Messages keep queuing because nothing here turns this flag back on.
	/// </summary>
	private static bool s_errorsEnabled = true;
    /// <summary>
    /// Draws a 500x400 box centred on screen. Pressing Okay dequeues the current message, and Peek
    /// then shows the next one in the same pass. After the last message is removed, the box shows
    /// only its buttons for that pass.
    /// </summary>
    private void ShowAnyMessages()
    {
        if(MessageQueue.Count == 0 || !s_errorsEnabled)
            return;

        GUILayout.BeginArea(GetScreenSpaceRectOfSize(500,400));

        if ( GUILayout.Button("Okay") )
        {
            MessageQueue.Dequeue();
        }

        if(MessageQueue.Count > 0)
        {
            GUILayout.TextArea(MessageQueue.Peek().Message);
        }

        if ( GUILayout.Button("Disable Errors") )
        {
			s_errorsEnabled = false;
        }


        GUILayout.EndArea();
    }
    #endregion // Dev Tools

    #region Helpers
    /// <summary>
    /// Ties all four edges to the given transform with a 5-unit outward overhang, placing left and
    /// bottom at relative 0 minus 5 and right and top at relative 1 plus 5, so no gap shows at the
    /// screen edges. ResetAnchors and UpdateAnchors apply the change at once.
    /// </summary>
    public static void StretchBackdropSpriteAcrossScreen(UISprite backdrop, Transform transformToAnchorTo)
    {
        backdrop.leftAnchor.target = transformToAnchorTo;
        backdrop.rightAnchor.target = transformToAnchorTo;
        backdrop.topAnchor.target = transformToAnchorTo;
        backdrop.bottomAnchor.target = transformToAnchorTo;

        const float cover = 5f;
        backdrop.leftAnchor.Set(0f, -cover);
        backdrop.rightAnchor.Set(1f, cover);
        backdrop.topAnchor.Set(1f, cover);
        backdrop.bottomAnchor.Set(0f, -cover);
        
        backdrop.ResetAnchors();
        backdrop.UpdateAnchors();
    }

    /// <summary>
    /// Ratios are fractions of the screen, and int casts truncate. For example, 0.25, 0.25, 0.75,
    /// 0.75 on a 1920x1080 screen gives (480, 270, 960, 540).
    /// </summary>
    public static UnityEngine.Rect GetScreenSpaceRectByRatio(float ratioStartX, float ratioStartY, float ratioEndX, float ratioEndY)
    {
        int startX = (int)(Screen.width * ratioStartX);
        int startY = (int)(Screen.height * ratioStartY);
        int width = (int)((ratioEndX - ratioStartX) * Screen.width);
        int height = (int)((ratioEndY - ratioStartY) * Screen.height);

        return new Rect(startX, startY, width, height);
    }

    public static Vector3 GetScreenCenterInWorldSpace()
    {
        return CameraManager.Camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
    }

    public static Vector3 GetScreenCenterInScreenSpace()
    {
        return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    /// <summary>
    /// The rect's origin is the world point for the screen rect's (xMin, yMax) corner, and its size
    /// runs to the (xMax, yMin) corner. The height therefore takes the sign of the world y
    /// difference between those corners.
    /// </summary>
    public static UnityEngine.Rect GetWorldSpaceRectOfScreenByRatio(float ratioStartX, float ratioStartY, float ratioEndX, float ratioEndY)
    {
        Rect screenRect = GetScreenSpaceRectByRatio(ratioStartX, ratioStartY, ratioEndX, ratioEndY);

        Vector3 first = CameraManager.Camera.ScreenToWorldPoint(new Vector3(screenRect.xMin, screenRect.yMax, 0));
        Vector3 second = CameraManager.Camera.ScreenToWorldPoint(new Vector3(screenRect.xMax, screenRect.yMin, 0));

        return new Rect(first.x, first.y, second.x - first.x, second.y - first.y);
    }

    /// <summary>
    /// Centres the rect and clamps its start at 0 when it is larger than the screen. For example,
    /// 500x400 on a 1280x720 screen gives a rect starting at (390, 160).
    /// </summary>
    public static Rect GetScreenSpaceRectOfSize(int pixelWidth, int pixelHeight)
    {
        int startY = (Screen.height - pixelHeight) / 2; //from bottom
        int startX = (Screen.width - pixelWidth) / 2; //from left

        if(startY < 0)
        {
            startY = 0;
        }
        if(startX < 0) 
        {
            startX = 0;
        }

        return new Rect(startX, startY, pixelWidth, pixelHeight);
    }

    /// <summary>
    /// Projects the NGUI object to screen pixels through the UI camera, then back into the game
    /// camera's world. The screen point's z, its depth from the UI camera, is reused as the
    /// distance from the game camera.
    /// </summary>
    public static Vector3 GetWorldPositionOfGUI(GameObject GuiObject)
    {       
        Vector3 GUIScreenPosition = UICamera.WorldToScreenPoint(GuiObject.transform.position);
        Vector3 GUIWorldPosition = CameraManager.Camera.ScreenToWorldPoint(GUIScreenPosition);
        
        return GUIWorldPosition;

    }

    /// <summary>
    /// A fixed value that GuiPixelsToScreenPixels multiplies by. It is a public static field and is
    /// not read from the UIRoot transform.
    /// </summary>
    public static Vector3 k_NGUI_UIRootScale = new Vector3(0.001388889f, 0.001388889f, 1.0f);

    /// <summary>
    /// Treats guiPixels as a world x position, projects it through the UI camera, and scales the
    /// resulting screen x by the x of k_NGUI_UIRootScale.
    /// </summary>
    public static float GuiPixelsToScreenPixels(int guiPixels)
    {
        // GuiPixels, translated into screen space
        Vector3 guiSpace = UICamera.WorldToScreenPoint(new Vector3(guiPixels, 0, 0));

        // Where the ui root is scaled in X by 0.0013888889
        float screenSpace = guiSpace.x * k_NGUI_UIRootScale.x;

        return screenSpace;
    }

    /// <summary>
    /// Works like GetWorldPositionOfGUI, but unprojects through the UI VFX camera so particles
    /// drawn by that camera line up with the widget.
    /// </summary>
    public static Vector3 GetUIParticleWorldSpacePositionOfGUI(GameObject GuiObject)
    {
        Vector3 GUIScreenPosition = UICamera.WorldToScreenPoint(GuiObject.transform.position);
        Vector3 GUIWorldPosition = CameraManager.UIVFX_Camera.ScreenToWorldPoint(GUIScreenPosition);

        return GUIWorldPosition;
    
    }


	#endregion // Helpers
}
