/*
 * Keeps the camera on the object tagged targetTag, finding it by tag again whenever the reference
 * is gone, such as after a form swap destroys the player.
 */
using UnityEngine;

public class CameraFollowPosition : MonoBehaviour
{
    public string targetTag = "Player";
    public float minX = -225;
    public float maxX = 385;
    private Transform target;

    void LateUpdate()
    {
        if (target == null)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag(targetTag);
            if (playerObj != null)
            {
                target = playerObj.transform;
            }
        }

        if (target != null)
        {
            Vector3 targetPos = target.position;
            float newX = transform.position.x;

            // X follows only while the target is inside [minX, maxX]; with the target at x 400 and
            // maxX 385 the camera keeps its last x, while y still tracks and z is kept.
            if (targetPos.x >= minX && targetPos.x <= maxX)
            {
                newX = targetPos.x;
            }
            transform.position = new Vector3(newX, targetPos.y, transform.position.z);
        }
    }
}
