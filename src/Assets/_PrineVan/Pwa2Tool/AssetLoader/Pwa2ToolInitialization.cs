/*
 * Slows the game toward m_targetFPS by running a loop of throwaway random divisions each frame and
 * growing or shrinking it as needed. Each Update records the frame's delta time in a rolling
 * window of ten entries and computes the current and average frame rates. It then adjusts the loop
 * count from the current rate, burns that many iterations, and shows the target, the average and
 * the loop count in three labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LowFramerateSimulator : MonoBehaviour
{
    public float m_targetFPS = 5;
    private float TargetFrameTime { get { return 1.0f / m_targetFPS; } }
    public UILabel m_labelTarget;
    public UILabel m_labelFPSAvg;
    public UILabel m_labelTimeWasterLoops;

    private Queue<float> m_recentFrameTimes = new Queue<float>();
    private const int K_LIST_SIZE = 10;
    private float m_currentFrameRate = 60;
    private float m_averageFrameRate = 60;
    private const int K_LOOP_DELTA = 10000;
    private int m_numWasterLoops = 0;

    private const float K_ALLOWED_VARIANCE = 0.03f;

    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
        // Drops the oldest entry once the window holds K_LIST_SIZE times, so the average covers at
        // most the last ten frames.
        if (m_recentFrameTimes.Count >= K_LIST_SIZE) { m_recentFrameTimes.Dequeue(); }
        m_recentFrameTimes.Enqueue(Time.deltaTime);
        UpdateFrameRates();
        UpdateTimeWaster();
        WasteTime();
        UpdateLabels();
    }
    void UpdateLabels()
    {
        m_labelTarget.text = m_targetFPS.ToString();
        m_labelFPSAvg.text = Globals.TruncateFloatString(m_averageFrameRate.ToString(), 1);
        m_labelTimeWasterLoops.text = m_numWasterLoops.ToString();
    }
    void UpdateFrameRates()
    {
        float sum = 0;
        float count = 0;
        foreach(float frameTime in m_recentFrameTimes)
        {
            count++;
            sum += frameTime;
        }
        m_currentFrameRate = 1.0f / Time.deltaTime;
        // Average rate is the inverse of the mean frame time. For example, ten frames of 0.2 s
        // give 1 / 0.2 = 5 fps.
        m_averageFrameRate = 1.0f / (sum / count);
    }
    void UpdateTimeWaster()
    {
        // Variance is the relative gap to the target. With a target of 5 and a current rate of 6,
        // variance is -0.2, which is outside ±0.03, so 10000 loops are added. At 5.1 it is -0.02,
        // so nothing changes. The loop count never drops below zero.
        float variance = 1.0f - (m_currentFrameRate / m_targetFPS);

        if (Mathf.Abs(variance) <= K_ALLOWED_VARIANCE) { return; }
        if (m_currentFrameRate > m_targetFPS) { m_numWasterLoops += K_LOOP_DELTA; }
        else
        {
            m_numWasterLoops -= K_LOOP_DELTA;
            if (m_numWasterLoops < 0) { m_numWasterLoops = 0; }
        }
    }
    void WasteTime()
    {
        for (int i = 0;i < m_numWasterLoops;i++)
        {
            float sillyCalc = Globals.RandomFloat();
            sillyCalc /= Globals.RandomFloat();
        }
    }
}
