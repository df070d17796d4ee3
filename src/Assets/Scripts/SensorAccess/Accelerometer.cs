using UnityEngine;
using BrataRen.MergeDragons.BrataRen.Game;
using System.Collections.Generic;



/// <summary>
/// Tracks accelerometer deltas in three ways: from the previous frame, from the reading at Awake,
/// and from the reading taken when the camera last came to rest.
/// </summary>
public class Accelerometer : Singleton<Accelerometer>
{

    #region Fields

    /* Public */
    [HideInInspector]
    public Vector3                      RestDelta                           = Vector3.zero;             // Difference from current position to rest position..
    
    
    /* Private */
    Vector3                             RestPoint;                                                      // The average point that we tend to sit at..
    Vector3                             FrameDelta                          = Vector3.zero;             // the delta of accleration rates in the current fram from the previous frame..

    Vector3             Previous;
    Vector3             Current;
    


    [HideInInspector]
    public Vector3      CameraRestDelta                                     = Vector3.zero;             // The difference from current accelerometer reading and the spot the accelerometer was when the screen stopped moving for a certain amount of time..
    

    /// <summary>
    /// Advanced with Time.deltaTime while the camera is still. CameraConsideredStill needs this
    /// timer done and at least 3 unmoved frames.
    /// </summary>
    Timer               m_cameraStoppedTimer                                = new Timer( 0.5F );
    Vector3             m_cameraPosition_current;
    Vector3             m_cameraPosition_previous;
    float               m_framesSinceCameraMovement;
    const int           K_MIN_FRAMES_WITHOUT_CAMERA_MOVEMENT_TO_DECLARE_STOPPED     = 3;
    bool                m_cameraRestPointUpdatedYetOnStop;


    Vector3             CameraRestPoint;                                                                // Where the accelrator was when the camera stopped..
    const int           K_CAMERA_REST_DELTA_SMOOTH_COUNT                    = 10;                       // The number of frames people necesitate to smooth out their vectors shit..
    Queue<Vector3>      m_cameraRestDeltaHistory                            = new Queue<Vector3>();     // The collection matching history of CameraRestDeltas so we can smooth them.. 
    public Vector3      CameraRestDeltaSmoothed                             = Vector3.zero;             // The smooothed version of CameraRestDelta when the screen is "resting" for at least the amount of K_MIN_FRAMES_WITHOUT_CAMERA_MOVEMENT_TO_DECLARE_STOPPED



    #endregion

    #region Properties

    public float X                      { get { return Input.acceleration.x; } }
    public float Y                      { get { return Input.acceleration.y; } }
    public float Z                      { get { return Input.acceleration.z; } }

    public  bool CameraConsideredStill  { get { return m_cameraStoppedTimer.Done && m_framesSinceCameraMovement >= K_MIN_FRAMES_WITHOUT_CAMERA_MOVEMENT_TO_DECLARE_STOPPED; } }

    #endregion

    #region Unity Lifecycle

    void Awake()
    {
        // Seeding every point from one reading makes the first frame's deltas zero. RestPoint is
        // set only here, so RestDelta is always relative to the Awake reading.
        Previous                            = Input.acceleration;
        Current                             = Input.acceleration;
        RestPoint                           = Input.acceleration;

        CameraRestPoint                     = Input.acceleration;


        // Camera.main must exist when Awake runs.
        m_cameraPosition_current            = Camera.main.transform.position;
        m_cameraPosition_previous           = m_cameraPosition_current;
    }

    void Update()
    {
        // Fundamental accelerator comparisons..
        Previous        = Current;
        Current         = Input.acceleration;
        FrameDelta      = new Vector3( Current.x - Previous.x, Current.y - Previous.y, Current.z - Previous.z );
        RestDelta       = new Vector3( Current.x - RestPoint.x, Current.y - RestPoint.y, Current.z - RestPoint.z );

        // Update camera based variables..
        Update_CameraBasedVariables();
        // Camera variables go first, so the smoothing averages this frame's CameraRestDelta.
        Update_CameraRestDeltaSmoothing();
    }

    #endregion

    #region Logic

    // Camera Shit..
    private void Update_CameraBasedVariables()
    {
        m_cameraPosition_previous           = m_cameraPosition_current;
        m_cameraPosition_current            = Camera.main.transform.position;


        // Reset timer if camera position is changing..
        if (m_cameraPosition_current.x - m_cameraPosition_previous.x != 0 || m_cameraPosition_current.y - m_cameraPosition_previous.y != 0)
        {
            m_framesSinceCameraMovement         = 0;
            m_cameraStoppedTimer.Reset();
            m_cameraRestPointUpdatedYetOnStop   = false;       // We want the rest point to update as soon as the camera stops..
        }
        else
        {
            m_framesSinceCameraMovement++;
            m_cameraStoppedTimer.Update( Time.deltaTime );
        }
            
            // Update camera rest point on stop..
        if(!m_cameraRestPointUpdatedYetOnStop && m_cameraStoppedTimer.Done && m_framesSinceCameraMovement >= K_MIN_FRAMES_WITHOUT_CAMERA_MOVEMENT_TO_DECLARE_STOPPED)
        {
            CameraRestPoint                     = Input.acceleration;
            m_cameraRestPointUpdatedYetOnStop   = true;

                // Clear this history on stop so the delta shit is reset..
            m_cameraRestDeltaHistory.Clear();
        }

        // Computed every frame, even while the camera moves, against the last rest point.
        CameraRestDelta                     = new Vector3( Current.x - CameraRestPoint.x, Current.y - CameraRestPoint.y, Current.z - CameraRestPoint.z );


    }

    // Camera Rest Delta Smoothing..
    private void Update_CameraRestDeltaSmoothing()
    {
        // Add this frame..
        m_cameraRestDeltaHistory.Enqueue( CameraRestDelta );
        

        // Adjust buffer if we've grown too long..
        if(m_cameraRestDeltaHistory.Count > K_CAMERA_REST_DELTA_SMOOTH_COUNT)
        {
            m_cameraRestDeltaHistory.Dequeue();
        }


        // Add these babies together..
        CameraRestDeltaSmoothed             = Vector3.zero;
        foreach(var crd in m_cameraRestDeltaHistory)
        {
            CameraRestDeltaSmoothed         = new Vector3( CameraRestDeltaSmoothed.x + crd.x, CameraRestDeltaSmoothed.y + crd.y, CameraRestDeltaSmoothed.z + crd.z );
        }

        // Average..
        CameraRestDeltaSmoothed             = new Vector3( CameraRestDeltaSmoothed.x / m_cameraRestDeltaHistory.Count, 
                                                           CameraRestDeltaSmoothed.y / m_cameraRestDeltaHistory.Count, 
                                                           CameraRestDeltaSmoothed.z / m_cameraRestDeltaHistory.Count );

    }

    #endregion
}
