/*
 * Casts three short downward rays each frame, spaced 0.2 apart along X, to decide whether the
 * object stands on something and whether the surface is flat enough to jump from. It publishes the
 * results in public fields that the controller and visuals read.
 */
using UnityEngine;

public class GroundCheck : MonoBehaviour
{
    public bool isGrounded;
    public bool canJump;
    public float currentSlopeAngle;
    [SerializeField] private float maxSlopeAngle;

    void Update()
    {
        float leftAngle, centerAngle, rightAngle;

        // Each ray starts 0.2 above the position and reaches 0.3, so it detects ground up to 0.1
        // below the origin.
        bool leftCheck = Physics.Raycast(transform.position
            + Vector3.up * 0.2f + Vector3.right * 0.2f, Vector3.down, out RaycastHit hitLeft, 0.3f);
        if (leftCheck)
        {
            leftAngle = Vector3.Angle(hitLeft.normal, Vector3.up);
        } else {
            leftCheck = false;
            // A miss counts as 90 degrees, so it cannot win the minimum below.
            leftAngle = 90f;
        }

        bool centerCheck = Physics.Raycast(transform.position
            + Vector3.up * 0.2f + Vector3.right * 0f, Vector3.down, out RaycastHit hitCenter, 0.3f);
        if (centerCheck)
        {
            centerAngle = Vector3.Angle(hitCenter.normal, Vector3.up);
        } else {
            centerCheck = false;
            centerAngle = 90f;
        }

        bool rightCheck = Physics.Raycast(transform.position
            + Vector3.up * 0.2f + Vector3.right * -0.2f, Vector3.down, out RaycastHit hitRight, 0.3f);
        if (rightCheck)
        {
            rightAngle = Vector3.Angle(hitRight.normal, Vector3.up);
        } else {
            rightCheck = false;
            rightAngle = 90f;
        }

        // The flattest hit decides; for example, hits of 10 and 40 degrees plus a miss give 10.
        currentSlopeAngle = Mathf.Min(leftAngle, centerAngle, rightAngle);

        if (leftCheck || centerCheck || rightCheck) {
            isGrounded = true;
        } else {
            isGrounded = false;
        }

        // With maxSlopeAngle 30, a 35 degree slope counts as grounded but does not allow a jump.
        if (isGrounded && currentSlopeAngle < maxSlopeAngle) {
            canJump = true;
        } else {
            canJump = false;
        }
    }
}
