using UnityEngine;

public class DummyBallModel : MonoBehaviour
{
    public MeshRenderer meshRenderer;
    public GameObject ballModel;
    public Rigidbody ballModelRigit;
}
