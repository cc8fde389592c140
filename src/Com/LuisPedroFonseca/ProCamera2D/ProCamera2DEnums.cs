/*
 * Option sets for a 2D camera package: how sizes are rounded, easing curves, which axes are
 * followed, the plane of movement, transition effect direction, side and shader, trigger rail
 * modes and shapes, and which update loop drives the camera.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum AutoScaleMode
    {
        None,
        Floor,
        Ceil,
        Round
    }

    public enum EaseType
    {
        EaseInOut,
        EaseOut,
        EaseIn,
        Linear
    }

    public enum FollowMode
    {
        BothAxis,
        HorizontalAxis,
        VerticalAxis
    }

    public enum MovementAxis
    {
        XY,
        XZ,
        YZ
    }

    public enum TransitionFXDirection
    {
        Horizontal,
        Vertical
    }

    public enum TransitionFXSide
    {
        Left,
        Right,
        Up,
        Down
    }

    public enum TransitionsFXShaders
    {
        Fade,
        Circle,
        Shutters,
        Wipe,
        Blinds,
        Texture
    }

    public enum TriggerRailsMode
    {
        Disable,
        Enable
    }

    public enum TriggerShape
    {
        CIRCLE,
        RECTANGLE
    }

    /// <summary>
    /// The first two values share their names with Unity's LateUpdate and FixedUpdate callbacks.
    /// </summary>
    public enum UpdateType
    {
        LateUpdate,
        FixedUpdate,
        ManualUpdate
    }
}
