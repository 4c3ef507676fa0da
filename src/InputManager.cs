/*
 * Turns a held left-button drag into per-frame screen deltas, multiplied by rotateSpeed and
 * broadcast through the static onInputRotate event, which Maze subscribes to.
 */
using UnityEngine;

public class InputManager : ZALVALIX.Singleton<InputManager>
{
    public static event System.Action<Vector2> onInputRotate;
    public float rotateSpeed;
    private Vector3 lastPos;

    private void Update()
    {
        Rotator();
    }
    private void Rotator()
    {
        if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            // Vector3.zero marks "no previous position". The first held frame only records the
            // position, so a new press never produces a jump from the previous drag.
            lastPos = Vector3.zero;
        }
        if(Input.GetMouseButton(0))
        {
            if(lastPos == Vector3.zero)
            {
                lastPos = Input.mousePosition;
                return;
            }

            Vector3 delta = Input.mousePosition - lastPos;

            onInputRotate?.Invoke(delta * rotateSpeed);
            lastPos = Input.mousePosition;
        }
    }
}
