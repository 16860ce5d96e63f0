/*
 * Drives four joystick variants through pointer events on one canvas layout and checks their axis
 * values, handle offset and background placement. Each stick comes from Stick, which wires a
 * background and handle under a fresh canvas. The variable stick is also handed to the player
 * example, so it is left held at the end to make the ball move once frames run.
 */
using UnityEngine;
using Xunit;

public class JoystickTests : Scene
{
    /// <summary>
    /// Builds a canvas, a background at (100,100) with the handle inside it, and the joystick on
    /// its own object under the canvas. The inner With wires background and _handle, and the outer
    /// one applies the caller's fields. Because the background is made first, canvas child 0 is the
    /// background.
    /// </summary>
    private static T Stick<T>(params (string field, object value)[] fields) where T : Joystick
    {
        var canvas = Make("Canvas");
        var background = Make("Background", canvas.transform, x: 100, y: 100).AddComponent<RectTransform>();
        var handle = Make("Handle", background).AddComponent<RectTransform>();
        return With(With(Make(typeof(T).Name, canvas.transform).AddComponent<T>(), ("background", background), ("_handle", handle)), fields);
    }

    [Fact]
    public void Job2_EachJoystickGivesInputAndPlacesItsBackground()
    {
        var fixedStick = Stick<FixedJoystick>();
        var floating = Stick<FloatingJoystick>();
        var dynamic = Stick<DynamicJoystick>();
        var variable = Stick<VariableJoystick>(("_joystickType", JoystickType.Dynamic));
        var body = Make("Ball").AddComponent<Rigidbody>();
        body.useGravity = false;
        var example = With(Make("Example").AddComponent<JoystickPlayerExample>(), ("speed", 60f), ("variableJoystick", variable), ("rb", body));
        Host.Frame();
        var floatingBackground = floating.transform.parent.GetChild(0).gameObject;
        Assert.False(floatingBackground.activeSelf);

        // The radius here is 50. A press 25 to the right of (100,100) reads 25/50 = 0.5, and the
        // drag 200 up is clamped to length 1, which puts the handle at 1 × 50.
        fixedStick.OnPointerDown(Pointer(125, 100));
        Assert.Equal((0.5f, 0f), (fixedStick.Horizontal, fixedStick.Vertical));
        fixedStick.OnDrag(Pointer(100, 300));
        Assert.Equal((0f, 1f), (fixedStick.Horizontal, fixedStick.Vertical));
        var handle = (RectTransform)fixedStick.transform.parent.GetChild(0).GetChild(0);
        Assert.Equal(new Vector2(0, 50), handle.anchoredPosition);
        // With horizontal-only axes, the (50,50) drag drops its vertical part before clamping, so
        // Horizontal is a full 1 rather than about 0.71.
        fixedStick.AxisOptions = AxisOptions.Horizontal;
        Assert.Equal(0f, fixedStick.Vertical);
        fixedStick.OnDrag(Pointer(150, 150));
        Assert.Equal((1f, new Vector2(50, 0)), (fixedStick.Horizontal, handle.anchoredPosition));
        fixedStick.OnPointerUp(Pointer(100, 300));
        Assert.Equal(0f, fixedStick.Horizontal);

        floating.transform.parent.localScale = new Vector3(2, 2, 1); // a canvas scaled x2: the drawn radius is 100
        // The floating background jumps to the press point, so the later drag 50 down reads
        // -50/100 = -0.5.
        floating.OnPointerDown(Pointer(300, 200));
        Assert.True(floatingBackground.activeSelf);
        Assert.Equal(new Vector3(300, 200, 0), floatingBackground.transform.position);
        floating.OnDrag(Pointer(300, 150));
        Assert.Equal(-0.5f, floating.Vertical);
        floating.OnPointerUp(Pointer(300, 150));
        Assert.False(floatingBackground.activeSelf);
        Assert.Equal(0f, floating.Vertical);

        foreach (Joystick stick in new Joystick[] { dynamic, variable })
        {
            var background = stick.transform.parent.GetChild(0);
            Assert.False(background.gameObject.activeSelf);
            stick.OnPointerDown(Pointer(300, 300));
            Assert.True(background.gameObject.activeSelf);
            stick.OnDrag(Pointer(400, 300));
            // The drag of 100 is twice the radius of 50, so the background follows the pointer by
            // the excess 50, from 300 to 350, and the input stays at 1.
            Assert.Equal(new Vector3(350, 300, 0), background.position);
            Assert.Equal(1f, stick.Horizontal);
            // Only the dynamic stick is released. The variable one stays held so the player
            // example keeps pushing the ball along +x.
            if (stick == dynamic) stick.OnPointerUp(Pointer(400, 300));
        }
        Assert.False(dynamic.transform.parent.GetChild(0).gameObject.activeSelf);

        Host.Frames(5);
        Assert.True(body.linearVelocity.x > 0 && body.linearVelocity.z == 0);
    }
}
