/*
 * Graphic whose mesh is cleared on every rebuild, so nothing draws.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonExpansion : Graphic
{
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        base.OnPopulateMesh(vh);
        vh.Clear();
    }
}
