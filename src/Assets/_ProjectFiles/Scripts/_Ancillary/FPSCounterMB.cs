using UnityEngine;
using System.Collections;
namespace BrataRen.MergeDragons {
	public class FPSCounterMB : MonoBehaviour
	{
	    public int nbDecimal = 1;
	    public float frequency = 0.5f; // How often should the number update
	
	
	    private float accum = 0; // FPS accumulated over the interval
	    private int frames = 0; // Frames drawn over the interval
	    private bool initialized = false;
	    private string sFPS = string.Empty;
	
	    public string FramePerSecond {
	        get {
	            return sFPS;
	        }
	    }
	    
	    // Use this for initialization
	    public void Awake()
	    {
	        // Keeps the counter object alive across scene loads.
	        DontDestroyOnLoad(this.transform.gameObject);
	    }
	
	    public void Start()
	    {
	        StartCoroutine(FPS());
	    }
	
	    // Update is called once per frame
	    public void Update()
	    {
	        // Adds this frame's rate scaled by timeScale: at timeScale 1 and deltaTime 0.02 that
	        // is 50.
	        accum += Time.timeScale / Time.deltaTime;
	        ++frames;
	    }
	
	    // Invoked by a coroutine
	    public IEnumerator FPS()
	    {
	        // Infinite loop executed every "frequency" secs.
	        while (true) {
	            // Update the FPS
	            float fps = accum / frames;
	            // For example, 25 frames each adding 50 give 1250 / 25 = 50, which nbDecimal 1
	            // formats as "50.0".
	            sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));
	
	            accum = 0.0f;
	            frames = 0;
	
	            // WaitForSeconds uses scaled time, so the value does not refresh while timeScale
	            // is 0.
	            yield return new WaitForSeconds(frequency);
	        }
	    }
	}
}
