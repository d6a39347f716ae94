/*
 * Plays the fly-out of a collected coin or diamond: a random physics impulse scatters it, then it
 * glides along a curve to a fixed end point. PerformanceStartSet picks the model, randomizes spin
 * speed and impulse, and starts the PerformanceStart coroutine, which sets moveCheck to begin the
 * glide. CurrencyMoveUpdate must be called every frame from outside; it advances the glide and,
 * while MoveEnd is false, spins the chosen model. When the glide finishes it hides the model and
 * calls FlashStart on the CurrencyGetPerformance it was given.
 */
using System.Collections;
using UnityEngine;

public class CurrencyPerformanceMove : MonoBehaviour
{
    private CurrencyGetPerformance currencyGetPerformance;
    [SerializeField]
    private float moveSecond = 1f;
    private Vector3 moveStartPosition = Vector3.zero;
    private Vector3 moveEndPosition = Vector3.zero;
    private float moveTime;
    private bool moveEnd = true;
    public bool MoveEnd
    {
        get { return moveEnd; }
        set { moveEnd = value; }
    }
    private bool moveCheck = false;
    [SerializeField]
    private Rigidbody myRd;
    [SerializeField]
    private AnimationCurve animationCurve;
    [SerializeField]
    private GameObject activePos;
    [SerializeField]
    private GameObject coinMove;
    [SerializeField]
    private GameObject coinModel;
    [SerializeField]
    private GameObject coinEndPos;
    [SerializeField]
    private GameObject diaMove;
    [SerializeField]
    private GameObject diaModel;
    [SerializeField]
    private GameObject diaEndPos;
    [SerializeField] 
    private Vector3 addPowerMin = Vector3.zero;
    [SerializeField] 
    private Vector3 addPowerMax = Vector3.zero;

    private Transform rotationModel;
    private float angleSpeed = 5f;
    private bool modelIsCoin;
    
    public void CurrencyMoveUpdate()
    {
        if (moveCheck)
        {
            moveTime += Time.deltaTime;
            // Fraction of the glide done, fed through the curve; for example moveSecond 1 and
            // moveTime 0.25 give rate 0.25.
            var rate = moveTime / moveSecond;
            var t = animationCurve.Evaluate(rate);
            transform.localPosition = Vector3.Lerp(moveStartPosition, moveEndPosition, t);

            if (moveTime >= moveSecond)
            {
                moveCheck = false;
                moveEnd = true;
                rotationModel.gameObject.SetActive(false);
                currencyGetPerformance.FlashStart(modelIsCoin);
            }
        }
        
        // moveEnd starts true and only the MoveEnd setter clears it, so the model spins only after
        // a caller sets MoveEnd to false.
        if (!moveEnd)
        {
            var angles = rotationModel.localEulerAngles;
            rotationModel.localEulerAngles = new Vector3(angles.x, angles.y + angleSpeed,angles.z);
          
        }
    }

    public void MoveEndAction()
    {
        gameObject.SetActive(false);
    }
    
    public void PerformanceStartSet(bool modelIsCoin ,CurrencyGetPerformance currencyGetPerformance)
    {
        this.modelIsCoin = modelIsCoin;
        this.currencyGetPerformance = currencyGetPerformance;
        
        coinMove.SetActive(modelIsCoin);
        diaMove.SetActive(!modelIsCoin);
        
        transform.localPosition = activePos.transform.localPosition;
        rotationModel = coinModel.transform ;

        if (!modelIsCoin)
        {
            rotationModel = diaModel.transform;
        }
        
        // The int overload of Random.Range is used, so the yaw is a whole number from 0 to 179
        // degrees.
        transform.localEulerAngles = new Vector3(0,  Random.Range(0,180), 0);
        angleSpeed = Random.Range(3.5f, 6.5f);        
        
        gameObject.SetActive(true);
        
        // Freezing and zeroing the body first keeps velocity from an earlier run out of this
        // launch.
        myRd.isKinematic = true;
        myRd.useGravity = false;
        myRd.velocity = Vector3.zero;
        
        var addX = Random.Range(addPowerMin.x, addPowerMax.x);
        var addY = Random.Range(addPowerMin.y, addPowerMax.y);
        var addZ = Random.Range(addPowerMin.z, addPowerMax.z);
     
        
        if (modelIsCoin)
        {
            moveEndPosition = coinEndPos.transform.localPosition;
            coinModel.SetActive(true);
        }
        else
        {
            moveEndPosition = diaEndPos.transform.localPosition;
            diaModel.SetActive(true);
        }

        StartCoroutine(PerformanceStart(addX,addY,addZ));
    }

    public IEnumerator PerformanceStart(float addX, float addY, float addZ)
    {
        myRd.isKinematic = false;
        myRd.useGravity = true;
        myRd.AddForce(new Vector3(addX,addY,addZ) ,ForceMode.Impulse);
        // After 0.3 s of free flight, gravity is turned off and speed is cut to 30%, leaving a
        // short slowed drift before the body is frozen.
        yield return new WaitForSeconds(0.3f);

        myRd.useGravity = false;
        myRd.velocity *= 0.3f;
        yield return new WaitForSeconds(0.3f);
        myRd.isKinematic = true;
        // The glide starts from wherever physics left the object, so there is no jump when Lerp
        // takes over.
        moveStartPosition = transform.localPosition;
        moveTime = 0;
        moveCheck = true;
        myRd.velocity = Vector3.zero;
    }

  
}
