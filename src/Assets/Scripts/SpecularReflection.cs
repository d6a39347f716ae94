using UnityEngine;

public class SpecularReflection : MonoBehaviour
{

    private ReflectionProbe reflectionProbe;

    [SerializeField] private Camera camera;

    // Use this for initialization
    void Start()
    {
        reflectionProbe = GetComponent<ReflectionProbe>();
    }

    // Update is called once per frame
    void Update()
    {
        // Re-renders the probe every frame, so reflections track moving objects at a per-frame
        // rendering cost.
        reflectionProbe.RenderProbe();

    }
}
