/*
 * UI graphic that builds an empty mesh, so it draws nothing.
 */
using UnityEngine.UI;

public class JudgmentExpansion : Graphic
{
    override protected void OnPopulateMesh(VertexHelper vh)
    {
        base.OnPopulateMesh(vh);
        vh.Clear();
    }
}
