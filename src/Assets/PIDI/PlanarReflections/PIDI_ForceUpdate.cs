using UnityEngine;

public class PIDI_ForceUpdate : MonoBehaviour
{
    public bool affectAllReflections;

    private Camera m_Camera;

    /// <summary>
    /// Defaults to empty, so OnPreRender renders nothing until reflections are assigned.
    /// </summary>
    public PIDI_PlanarReflection[] reflections = new PIDI_PlanarReflection[0];

    public void Start()
    {
        if (affectAllReflections)
        {
            // Searched once at Start; reflections created later are not added.
            reflections = FindObjectsOfType<PIDI_PlanarReflection>();
        }
    }

    void OnPreRender()
    {
        Camera m_Camera = GetComponent<Camera>();

        /*
             *  Your canera projection matrix may have been modified by 
             *  Unity post effects. Post effects may affect projection 
             *  matrices and therefore can affect reflections lead to 
             *  problems due to bad culling. 
             *  
             *  To prevent this it is recommended to keep post processing 
             *  in the last cameras as the effect would not be visible 
             *  in reflections anyway. 
             *  
             *  If you still wish to keep your camera postprocessing 
             *  in intermediate cameras, make sure to save the proper 
             *  projection matrix before and apply it after, in the 
             *  prerender stage.
             */

        Matrix4x4 oldCameraSettings = m_Camera.nonJitteredProjectionMatrix;
        // For the duration of the loop, the non-jittered matrix is set to the current projection.
        // The original is restored afterwards.
        m_Camera.nonJitteredProjectionMatrix = m_Camera.projectionMatrix;

        for (int i = 0; i < reflections.Length; i++)
        {
            reflections[i].OnWillRenderObject(GetComponent<Camera>());
        }

        m_Camera.nonJitteredProjectionMatrix = oldCameraSettings;
    }

    void OnDisable()
    {
    }
}
