/*
 * Gives this object's renderer, found directly or through its particle system, a private copy of
 * its shared material with the chosen render queue. The copy is destroyed along with the object.
 * Init takes effect only if called before Start, which reads m_renderQueue once.
 */
using UnityEngine;

public class Component_SetRenderQueue : MonoBehaviour
{
    /// <summary>
    /// 3000 is Unity's Transparent queue.
    /// </summary>
    const int k_DEFAULT_RENDER_QUEUE = 3000;
    
    // public
    public int m_renderQueue = k_DEFAULT_RENDER_QUEUE;
    
    // private
    Material m_material;
    
    // ==================================================
    // PUBLIC METHODS
    
    public void Init(int renderQueue)
    {
        m_renderQueue = renderQueue;
    }
    
    // ==================================================
    // PRIVATE METHODS

    void Start()
    {
        Renderer m_renderer = GetComponent<Renderer>();

        if (m_renderer == null)
        {
            // Fallback for objects whose renderer is reached through a ParticleSystem.
            ParticleSystem psystem = GetComponent<ParticleSystem>();
            if (psystem != null)
            {
                m_renderer = psystem.GetComponent<Renderer>();
            }
        }

        if (m_renderer != null)
        {
            // Instantiate because changing sharedMaterial changes everything
            m_material = new Material(m_renderer.sharedMaterial);
            m_material.renderQueue = m_renderQueue;
            m_renderer.material = m_material;
        }
    }
    
    void OnDestroy()
    {
        // Clean up the instantiated material.
        if (m_material != null)
        {
            // A material made with new Material is not freed with the object, so it is destroyed
            // here.
            Destroy(m_material);
        }
    }
}
