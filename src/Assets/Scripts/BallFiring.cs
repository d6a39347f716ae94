/*
 * Aims and throws a physics ball, with launch force and spin tuned at runtime through input
 * fields. Before the throw, each physics step moves 30 marker objects along a predicted path
 * computed by PositionCalculation from the current force, spin and ball position. After the throw,
 * torque is applied every step until the ball touches an object tagged Pin. The tuning values are
 * static, so they survive the scene reload used for resetting, and Start writes them back into the
 * input fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BallFiring : MonoBehaviour
{
    [SerializeField] private PositionCalculation positionCalculation;
    [SerializeField] GameObject positionCheckObje;
    /// <summary>
    /// Scales how much the sideways spin term changes each successive marker's force.
    /// </summary>
    [SerializeField] private float massrotaionCheck = 1;
    List<GameObject> positionChecks = new List<GameObject>();

    private Rigidbody myRD;
    private bool throwCheck;
    private bool throwEnd;
    private bool rightMoveCheck;
    private bool leftMoveCheck;

    [SerializeField] private InputField throwInput;
    [SerializeField] private InputField xthrowInput;
    [SerializeField] private InputField xTorqueInput;
    [SerializeField] private InputField yTorqueInput;

    private int count;

    private static float throwPower = 50;
    private static float xthrowPower;
    private static float xTorque;
    private static float yTorque;

    private void Awake()
    {
        // Thirty markers are parented under the PositionCalculation object; a higher index later
        // means a point further along the path.
        for(int i = 0; i < 30; i++)
        {
            GameObject obje = Instantiate(positionCheckObje);
            positionChecks.Add(obje);
            obje.transform.SetParent(positionCalculation.transform);
        }
    }

    void Start()
    {
        myRD = GetComponent<Rigidbody>();//Rigidbodyを使うための宣言
        // A high limit so large torque values are not held back by the maximum angular velocity.
        myRD.maxAngularVelocity = 100000;//maxAngularVelocityはrigidbodyの最大回転力を表示したもの、それを０にすると球を回転させることができなくなってしまう。

        throwInput.text = throwPower.ToString();
        xthrowInput.text = xthrowPower.ToString();
        xTorqueInput.text = xTorque.ToString();
        yTorqueInput.text = yTorque.ToString();
    }

    void FixedUpdate()
    {
        if (throwCheck)
        {
            // Only yTorque is applied here, about the z axis, on every physics step while the ball
            // is rolling.
            GetComponent<Rigidbody>().AddTorque(new Vector3(0, 0, yTorque), ForceMode.Force);
        }
        else if(!throwEnd)
        {
            for (int i = 0; i < positionChecks.Count; i++)
            {
                // Marker i uses the throw force plus -yTorque on x scaled by i times
                // massrotaionCheck, with a time of i*5. Marker 0 sits at the ball's x and z; with
                // yTorque 2 and massrotaionCheck 1, marker 3 uses an x force of xthrowPower minus
                // 6.
                positionChecks[i].transform.position = positionCalculation.RigitPosCheck(new Vector3(xthrowPower, 0, throwPower) + (new Vector3(-yTorque, 0, 0) * (i * massrotaionCheck)), new Vector3(-yTorque, 0, 0), myRD.mass, i * 5, transform.position);
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Throw();
        }
        if(Input.GetKeyDown(KeyCode.A))
        {
            SceneReset();
        }
        // Right takes priority when both directions are active; the ball moves 0.01 local units
        // per frame.
        if (Input.GetKey(KeyCode.RightArrow) || rightMoveCheck)
        {
            transform.localPosition = new Vector3(transform.localPosition.x + 0.01f, transform.localPosition.y, transform.localPosition.z);
        }
        else if (Input.GetKey(KeyCode.LeftArrow) || leftMoveCheck)
        {
            transform.localPosition = new Vector3(transform.localPosition.x - 0.01f, transform.localPosition.y, transform.localPosition.z);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Pin")
        {
            // Hitting a pin stops the torque, and because throwEnd stays true the markers stop
            // updating.
            throwCheck = false;
            throwEnd = true;
        }
    }

    public void Throw()
    {
        // Impulse applies the whole force at once, and gravity is turned on at the throw.
        myRD.AddForce(new Vector3(xthrowPower,  0, throwPower), ForceMode.Impulse);
        myRD.useGravity = true;
        throwCheck = true;
    }

    public void ThrowPowerChenge(InputField power)
    {
        float powers = 0;
        // Text that does not parse as a float leaves the previous value in place; the other input
        // handlers behave the same way.
        if (float.TryParse(power.text, out powers))
        {
            throwPower = powers;
        }
    }

    public void XThrowPowerChenge(InputField power)
    {
        float powers = 0;
        if (float.TryParse(power.text, out powers))
        {
            xthrowPower = powers;
        }
    }

    public void XTorqueChenge(InputField power)
    {
        float powers = 0;
        if (float.TryParse(power.text, out powers))
        {
            xTorque = powers;
        }
    }

    public void YTorqueChenge(InputField power)
    {
        float powers = 0;
        if (float.TryParse(power.text, out powers))
        {
            yTorque = powers;
        }
    }	

    public void SceneReset()
    {
        // Reloading the active scene resets the ball and markers while the static tuning values
        // remain.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public void RightMoveStart()
    {
        // Button hold handlers: Start sets a flag that Update reads each frame until End clears
        // it.
        rightMoveCheck = true;
    }

    public void RightMoveEnd()
    {
        rightMoveCheck = false;
    }

    public void LeftMoveStart()
    {
        leftMoveCheck = true;
    }

    public void LeftMoveEnd()
    {
        leftMoveCheck = false;
    }
}
