/*
 * Moves a touch object to where the pointer ray hits layer 8 while the primary button is held and
 * PhysicsBallCustomization.CanTouchBall is true, and parks it far back otherwise.
 */
using UnityEngine;

public class PhysicsBall : MonoBehaviour
{
    [SerializeField]
    private GameObject TouchGO;

    private Vector3 HidePos = new Vector3(0,0,-100);
    /// <summary>
    /// Returned by Raycast_HitPos as its no-hit marker, so a real hit at exactly this point is also
    /// treated as a miss.
    /// </summary>
    private Vector3 NullPos = new Vector3(0, 0, -50);
    /// <summary>
    /// Only colliders on layer 8 are hit by the raycast.
    /// </summary>
    private int layerMask = 1 << 8;

    private void Start()
    {
        // Detached so its position is set in world space, independent of this object's transform.
        TouchGO.transform.parent = null;
        TouchGO.transform.position = HidePos;
    }

    private void Update()
    {
        if (Input.GetMouseButton(0) && PhysicsBallCustomization.CanTouchBall)
        {
            var HitPos = Raycast_HitPos();

            if (HitPos == NullPos)
            {
                TouchGO.transform.position = HidePos;
            }
            else if (TouchGO.transform.position == HidePos)
            {
                // On the first frame of contact it snaps straight to the hit instead of sweeping
                // in from the hidden position.
                TouchGO.transform.position = HitPos;
            }
            else
            {
                // After that it follows the pointer with a factor of 20 × deltaTime, about 0.33 at
                // 60 fps, closing a third of the gap each frame.
                TouchGO.transform.position = Vector3.Lerp(TouchGO.transform.position, HitPos, (20 * Time.deltaTime));
            }  
        }
        else
        {
            TouchGO.transform.position = HidePos;
        }
    }

    private Vector3 Raycast_HitPos()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out var hit, Mathf.Infinity, layerMask))
        {
            return hit.point;
        }
        else
        {
            return NullPos;
        }
    }
}
