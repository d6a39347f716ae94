/*
 * Stretches a band between the ball and the cursor: it sits at their midpoint, points from ball to
 * cursor, takes their distance as its length and thins as the pull ratio rises.
 */
using UnityEngine;

/// <summary>
/// ボールとカーソルをつなぐ引っ張りの帯 (引くほど長く細くなる)
/// </summary>
public class PunipuniController : MonoBehaviour
{
    public enum PuniType
    {
        Start,
        Update,
        End,
    }

    [SerializeField]
    private Transform band = null;

    [SerializeField]
    private float width = 0.3f;

    public void PuniSet(PuniType type, Vector3 cursorPos, Vector3 ballPos, float ratio)
    {
        band.gameObject.SetActive(type != PuniType.End);
        if (type == PuniType.End)
        {
            return;
        }

        Vector3 diff = cursorPos - ballPos;
        band.position = (cursorPos + ballPos) * 0.5f;
        // A zero offset has no direction, so the previous rotation is kept.
        if (diff.sqrMagnitude > 0f)
        {
            band.rotation = Quaternion.FromToRotation(Vector3.up, diff);
        }
        // Ratio 0 keeps the full width and 1 leaves 40%: with width 0.3 and ratio 0.5 the band is
        // 0.3 × 0.7 = 0.21 wide.
        float w = width * Mathf.Lerp(1f, 0.4f, Mathf.Clamp01(ratio));
        band.localScale = new Vector3(w, diff.magnitude, w);
    }
}
