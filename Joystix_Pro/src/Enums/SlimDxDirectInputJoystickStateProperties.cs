/*
 * Numbers the joystick state readings from 0 to 23 in alphabetical order, not grouped by axis.
 * IControllerInfo uses these values to choose which reading drives each trigger and each
 * thumbstick axis.
 */
namespace Joystix_Pro.Enums
{
    public enum SlimDxDirectInputJoystickStateProperties
    {
        AccelerationX = 0,
        AccelerationY = 1,
        AccelerationZ = 2,
        AngularAccelerationX = 3,
        AngularAccelerationY = 4,
        AngularAccelerationZ = 5,
        AngularVelocityX = 6,
        AngularVelocityY = 7,
        AngularVelocityZ = 8,
        ForceX = 9,
        ForceY = 10,
        ForceZ = 11,
        RotationX = 12,
        RotationY = 13,
        RotationZ = 14,
        TorqueX = 15,
        TorqueY = 16,
        TorqueZ = 17,
        VelocityX = 18,
        VelocityY = 19,
        VelocityZ = 20,
        X = 21,
        Y = 22,
        Z = 23
    }
}
