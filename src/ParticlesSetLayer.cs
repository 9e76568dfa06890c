/*
 * Applies the configured sorting layer name and order to this object's particle renderer at start,
 * so the particles sort among other 2D renderers.
 */
using UnityEngine;

public class ParticlesSetLayer : MonoBehaviour
{
    public string sortingLayerName = "default";
    public int orderInLayer;
 
    UnityEngine.ParticleSystem particles;

    void Start()
    {
        particles = GetComponent<ParticleSystem>();
        particles.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
        particles.GetComponent<Renderer>().sortingOrder = orderInLayer;
    }
}
