/*
 * Predicts a point on a straight path as start plus force divided by mass, times frame time, times
 * the time count, with the height fixed at 0.4.
 */
using UnityEngine;

public class PositionCalculation : MonoBehaviour
{
    public Vector3 RigitPosCheck(Vector3 force, Vector3 rotationForce, float mass, float time, Vector3 startPosition)
    {
        // Example: a z force of 50, mass 1, frame time 0.02 and time 10 give an offset of 10 along
        // z.
        Vector3 moveCheck = (force / mass * Time.deltaTime);
        Vector3 fixCheck = moveCheck * time;
        Vector3 posi = startPosition + fixCheck;

        posi.y = 0.4f;

        return posi;
    }


    public Vector3 RigitPosCheck(Vector3 force, float mass, float time, Vector3 startPosition, Vector3 gravity)
    {
        // Uses the fixed physics step instead of the frame time.
        Vector3 moveCheck = (force / mass * Time.fixedDeltaTime);
        Vector3 fixCheck = moveCheck * time;
        Vector3 posi = startPosition + fixCheck;

        posi.y = 0.4f;

        return posi;
    }
}
