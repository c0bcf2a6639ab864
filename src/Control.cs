/*
 * Wraps Unity's legacy Input in named queries: a movement vector on the XZ plane from the
 * horizontal and vertical axes, the rotate axis value, pause on Escape or joystick button 7, and
 * whether any key went down this frame.
 */
using UnityEngine;

public static class Control
{
    public static Vector3 Move => new(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
    public static float Rotate => Input.GetAxis("Rotate");
    public static bool Pause =>
        Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton7);
    public static bool Any => Input.anyKeyDown;
}
