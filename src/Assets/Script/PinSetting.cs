/*
 * Manages the array of pins: gives each pin its index and the ball, resets them between shots, and
 * applies pin states received over the network. GetPinReceiveString reads
 * "index_x,y,z_vx,vy,vz_ax,ay,az_hit" into a position, velocity, angular velocity and hit flag for
 * one pin.
 */
using System.Globalization;
using UnityEngine;


public class PinSetting : MonoBehaviour
{
    [SerializeField]
    private Pin[] pins;

    public Pin[] GetPins
    {
        get { return pins; }
    }

    [SerializeField]
    private Ball ball;

    public void PinSet()
    {
        for (int i = 0; i < pins.Length; i++)
        {
            // The index given here is the same one used by PinNonJudge and by the received pin
            // number.
            pins[i].PinSet(ball, i);
            pins[i].PinPrepare();
        }
    }

    /// <summary>
    /// pinUIs must have at least as many entries as pins, matched by index.
    /// </summary>
    public void PinReset(GameObject[] pinUIs)
    {
        for (int i = 0; i < pins.Length; i++)
        {
            // Dropped pins are hidden along with their UI, standing pins show their UI, and every
            // pin is prepared for the next shot.
            if (pins[i].Drop)
            {
                pins[i].gameObject.SetActive(false);
                pinUIs[i].SetActive(false);
            }
            else
            {
                pinUIs[i].SetActive(true);
            }
            pins[i].PinPrepare();
        }
    }

    public void PinNonJudge(int pinNumber)
    {
        pins[pinNumber].SetNonHitJudment = true;
    }


    public void PinReceiveMoveStart()
    {
        for (int i = 0; i < pins.Length; i++)
        {
            pins[i].ReceiveMoveStart();
        }
    }

    /// <summary>
    /// Clears each pin's hit-sound flag.
    /// </summary>
    public int HitCountCheck()
    {
        int sePlayCheck = 0;    //プレイSEの数

        for (int i = 0; i < pins.Length; i++)
        {
            pins[i].HitSePlay = false;
        }
        return sePlayCheck;
    }


    public void GetPinReceiveString(string receiveString)
    {
        string[] splitString = receiveString.Split('_');

        // Needs all five sections; a shorter message is ignored.
        if (splitString.Length < 5) return;

        int pinNumber = 0;
        if (!string.IsNullOrEmpty(splitString[0]))
        {
            int getPinNumber = 0;
            if (int.TryParse(splitString[0], out getPinNumber)) pinNumber = getPinNumber;
        }

        // A pin number outside the array drops the message instead of throwing an exception.
        if (pinNumber < 0 || pinNumber >= pins.Length) return;

        Vector3 getPos = Vector3.zero;
        if (!string.IsNullOrEmpty(splitString[1]))
        {
            string[] splitData = splitString[1].Split(',');
            GetReceuveVector3(out getPos, splitData);
        }

        Vector3 getVelocity = Vector3.zero;
        if (!string.IsNullOrEmpty(splitString[2]))
        {
            string[] splitData = splitString[2].Split(',');
            GetReceuveVector3(out getVelocity, splitData);
        }

        Vector3 getAngulerVelocity = Vector3.zero;
        if (!string.IsNullOrEmpty(splitString[3]))
        {
            string[] splitData = splitString[3].Split(',');
            GetReceuveVector3(out getAngulerVelocity, splitData);
        }

        bool hitCheck = false;
        if (!string.IsNullOrEmpty(splitString[4]))
        {
            int getCheckNum = 0;
            if (int.TryParse(splitString[4], out getCheckNum))
            {
                // Only "1" counts as a hit; any other value gives false.
                if (getCheckNum == 1) hitCheck = true;
            }
        }

        PinReceiveSet(pinNumber, getPos, getVelocity, getAngulerVelocity, hitCheck);
    }

    /// <summary>
    /// Missing, empty or unparsable parts stay 0, e.g. "1.5,,2" gives (1.5, 0, 2).
    /// </summary>
    private void GetReceuveVector3(out Vector3 getVector,string[] checkString)
    {
        Vector3 pos = Vector3.zero;
        if (checkString.Length > 0 && !string.IsNullOrEmpty(checkString[0]))
        {
            float getXpos = 0f;
            // Invariant culture matches the '.' decimal mark, so ',' still works as the separator.
            if (float.TryParse(checkString[0], NumberStyles.Float, CultureInfo.InvariantCulture, out getXpos)) pos.x = getXpos;
        }

        if (checkString.Length > 1 && !string.IsNullOrEmpty(checkString[1]))
        {
            float getYpos = 0f;
            if (float.TryParse(checkString[1], NumberStyles.Float, CultureInfo.InvariantCulture, out getYpos)) pos.y = getYpos;
        }

        if (checkString.Length > 2 && !string.IsNullOrEmpty(checkString[2]))
        {
            float getZpos = 0f;
            if (float.TryParse(checkString[2], NumberStyles.Float, CultureInfo.InvariantCulture, out getZpos)) pos.z = getZpos;
        }
        getVector = pos;
    }

    private void PinReceiveSet(int pinNumber, Vector3 pos, Vector3 velocity, Vector3 angule, bool hitCheck)
    {
        pins[pinNumber].ReceivePosSet(pos, velocity, angule, hitCheck);
    }

}
