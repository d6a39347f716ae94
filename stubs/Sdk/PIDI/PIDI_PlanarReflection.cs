// Stand-in for PIDI Planar Reflections' renderer (PIDI_PlanarReflection): nothing is rendered here; it holds the camera it was last asked to render for.
using UnityEngine;

public class PIDI_PlanarReflection : MonoBehaviour
{
    public Camera lastCamera;
    public int renderCount;

    public void OnWillRenderObject(Camera camera)
    {
        if (!enabled) return;
        lastCamera = camera;
        renderCount++;
    }
}
