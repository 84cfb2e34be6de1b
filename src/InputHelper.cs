/*
 * Builds a touch list from the left mouse button as a single touch with finger id 0: a press gives
 * Began, holding gives Moved, a release gives Ended, and otherwise the list is empty.
 * prevFakeTouch keeps the last press or move, so deltaPosition is measured from that point.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHelper : MonoBehaviour
{
    private static TouchCreator lastFakeTouch = new TouchCreator();
    private static TouchCreator prevFakeTouch = new TouchCreator();

    public static List<Touch> GetTouches()
    {
        List<Touch> result = new List<Touch>();


        lastFakeTouch = new TouchCreator();

        if (UnityEngine.Input.GetMouseButtonDown(0))
        {
            lastFakeTouch.phase = TouchPhase.Began;
            lastFakeTouch.deltaPosition = new Vector2(0, 0);
            lastFakeTouch.position = new Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y);
            lastFakeTouch.fingerId = 0;
            prevFakeTouch = lastFakeTouch;
        }
        else if (UnityEngine.Input.GetMouseButtonUp(0))
        {
            lastFakeTouch.phase = TouchPhase.Ended;
            Vector2 pos = new Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y);
            lastFakeTouch.deltaPosition = pos - prevFakeTouch.position;
            lastFakeTouch.position = pos;
            lastFakeTouch.fingerId = 0;
        }
        else if (UnityEngine.Input.GetMouseButton(0))
        {
            lastFakeTouch.phase = TouchPhase.Moved;
            Vector2 pos = new Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y);
            lastFakeTouch.deltaPosition = pos - prevFakeTouch.position;
            lastFakeTouch.position = pos;
            lastFakeTouch.fingerId = 0;
            prevFakeTouch = lastFakeTouch;
        }
        else
            lastFakeTouch = null;

        if (lastFakeTouch != null)
            result.Add(lastFakeTouch.Create());
        else
            lastFakeTouch = new TouchCreator();


        return result;
    }


}
