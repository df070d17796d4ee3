/*
 * Keeps a layer offset from where it started by a clamped, scaled accelerometer reading while the
 * camera is still, and eases it back toward that start otherwise. LateUpdate picks one of the two
 * paths each frame, and both keep z at the value captured in Start.
 */
using UnityEngine;

public class AccelerometerParallaxLayer : MonoBehaviour {

    [Space(10)]
    [Header ("---Movement---")]
    public bool m_lockX = false;
    public bool m_lockY = false;

    [Space(10)]
    [Header ("---Accelerometer Response ---")]
    [Tooltip("Set how sensitive the parallax layer will be to the accelerometer. Note that if X or Y are marked as locked above, the accelerometer won't affect those locked dimensions.")]
    [Range (-4,4)]
    public float m_acclerometerSensitivity = 0f;
    
    /// <summary>
    /// Bounds each smoothed rest delta before scaling, so with sensitivity 3 a reading of 0.5
    /// becomes 0.33 and the shift is 0.99.
    /// </summary>
    static RangeF K_ACCELEROMETER_CLAMP = new RangeF(-0.33f, 0.33f);
    
    private Vector3 m_startingLocalPosition;
    private Vector2 m_accelerometerShift = Vector2.zero;

    /// <summary>
    /// Fraction of the remaining offset removed each frame: an offset of 1.0 becomes 0.7, then
    /// 0.49, approaching zero without reaching it.
    /// </summary>
    private const float K_COLLAPSE_RATE = 0.3f;

    // Use this for initialization
    void Start () 
    {
        m_startingLocalPosition = transform.localPosition;
    }

    void LateUpdate () 
    {
        if (Singleton<Accelerometer>.Instance.CameraConsideredStill) 
        {
            Update_AccelerometerParallax ();
        } else {
            Update_ZeroOutAccelerometerShift ();
        }
    }

    void Update_AccelerometerParallax()
    {
        float x = Singleton<Accelerometer>.Instance.CameraRestDeltaSmoothed.x;
        float y = Singleton<Accelerometer>.Instance.CameraRestDeltaSmoothed.y;

        x = K_ACCELEROMETER_CLAMP.ClampF (x);
        y = K_ACCELEROMETER_CLAMP.ClampF (y);
        
        // Sensitivity can be negative, which moves the layer against the tilt; zero leaves it at
        // its start.
        m_accelerometerShift = new Vector2 (x*m_acclerometerSensitivity,y*m_acclerometerSensitivity);

        float useableX = m_startingLocalPosition.x + m_accelerometerShift.x;
        float useableY = m_startingLocalPosition.y + m_accelerometerShift.y;

        transform.localPosition = new Vector3(useableX, useableY, m_startingLocalPosition.z);
    }
    
    void Update_ZeroOutAccelerometerShift()
    {
        Vector3 offset = transform.localPosition - m_startingLocalPosition;

        float correctedX = transform.localPosition.x - offset.x * K_COLLAPSE_RATE;
        float correctedY = transform.localPosition.y - offset.y * K_COLLAPSE_RATE;

        transform.localPosition = new Vector3(correctedX,correctedY, m_startingLocalPosition.z);    
    }

}
