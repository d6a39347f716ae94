// The throw-test scene of BallFiring (src/Assets/Scripts/BallFiring.cs, with PositionCalculation; the scene file is not here):
// a lane with pins, the ball, its predicted path markers and the power/torque input fields. Space throws, A reloads.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void ThrowTestScene()
    {
        var lane = Build.Obj("Lane");
        var calculation = Build.Obj("PositionCalculation", lane).AddComponent<PositionCalculation>();
        for (int i = 0, row = 0, first = 0; i < 10; i++)
        {
            // Row r holds r + 1 pins and first is the index of its first pin, e.g. i = 3 gives row
            // 2, first 3.
            if (i - first > row) first += ++row;
            // x is centred on the row, e.g. row 2 gives -0.3, 0 and 0.3; each row sits 0.26
            // farther than 18.29.
            var pin = At(Build.Obj("Pin" + (i + 1), lane), (i - first - row / 2f) * 0.3f, 0.19f, 18.29f + row * 0.26f);
            pin.tag = "Pin";
            pin.AddComponent<CapsuleCollider>().radius = 0.06f;
        }
        var ballGo = At(Build.Obj("Ball"), 0, 0.4f, 0);
        var body = ballGo.AddComponent<Rigidbody>();
        body.mass = 7f;
        // Gravity starts off.
        body.useGravity = false;
        ballGo.AddComponent<SphereCollider>().radius = 0.11f;
        var firing = ballGo.AddComponent<BallFiring>();
        Build.Set(firing, "positionCalculation", calculation);
        Build.Set(firing, "positionCheckObje", Build.Obj("PositionCheck", lane, false));

        var canvas = Build.Obj("Canvas");
        canvas.AddComponent<Canvas>();
        foreach (var (field, change) in new (string, System.Action<InputField>)[] { ("throwInput", firing.ThrowPowerChenge),
            ("xthrowInput", firing.XThrowPowerChenge), ("xTorqueInput", firing.XTorqueChenge), ("yTorqueInput", firing.YTorqueChenge) })
        {
            var input = Build.Obj(field, canvas).AddComponent<InputField>();
            input.textComponent = Line(input.gameObject, "Text");
            // The handler is given the field itself, not the edited text.
            input.onEndEdit.AddListener(_ => change(input));
            Build.Set(firing, field, input);
        }
        var view = canvas.AddComponent<ThrowTestView>();
        view.ball = ballGo.transform;
        view.path = calculation.transform;
        view.text = Line(canvas, "View");
        Build.Activate();
    }
}

/// <summary>What the screen shows of the 3D view as text: where the ball is and where its predicted path ends.</summary>
public class ThrowTestView : MonoBehaviour
{
    public Transform ball, path;
    public Text text;

    void LateUpdate()
    {
        // The last child of the path object is taken as the path end, so it needs at least one
        // child.
        var end = path.GetChild(path.childCount - 1).position;
        text.text = "ball " + ball.position.x.ToString("0.00") + " " + ball.position.z.ToString("0.00") + ", path end " + end.x.ToString("0.00") + " " + end.z.ToString("0.00");
    }
}
