using UnityEngine;

/// <summary>
/// Holds the parts of a touch that InputHelper fakes from the mouse, and makes the Touch from them.
/// </summary>
public class TouchCreator
{
    public TouchPhase phase;
    public Vector2 deltaPosition;
    public Vector2 position;
    public int fingerId;

    public Touch Create()
    {
        return new Touch { phase = phase, deltaPosition = deltaPosition, position = position, fingerId = fingerId };
    }
}
