/*
 * Animates a character's head and body from its GroundCheck, PlayerController and PlayerInput
 * without touching physics. Each frame it samples two sine waves and copies the state into fields.
 * It then eases the body and head toward rotations built from facing, walking bob, charging,
 * vertical speed and an idle sway, and lowers the head while charging.
 */
using UnityEngine;

public class PlayerVisual : MonoBehaviour
{
    [SerializeField] private PlayerController playerController;
    [SerializeField] private PlayerInput playerInput;
    [SerializeField] private GroundCheck groundCheck;
    [SerializeField] private Transform headTransform;
    [SerializeField] private Transform bodyTransform;

    private bool isGrounded;
    private bool isWalking;
    private bool canJump;
    private bool jumpIsCharging;
    private float magicValueFast;
    private float magicValueSlow;

    void Update()
    {
        // The fast wave completes three cycles per second; the slow wave completes one every two
        // seconds.
        magicValueFast = Mathf.Sin(Time.time * 6 * Mathf.PI);
        magicValueSlow = Mathf.Sin(Time.time * 1 * Mathf.PI);

        GetValues();
        RotateBody();
        RotateHead();
        Squat();

    }

    private void GetValues()
    {
        isGrounded = groundCheck.isGrounded;
        canJump = groundCheck.canJump;
        jumpIsCharging = playerController.jumpIsCharging;
        // Walking means able to jump, with horizontal input held and no charge in progress.
        if (canJump && playerInput.inputHorizontal != 0 && !jumpIsCharging) {
            isWalking = true;
        } else {
            isWalking = false;
        }
    }

    private void RotateBody()
    {
        float rotSpeed = 12; 
        float rotX = 0;

        if(isWalking){
            rotX = magicValueFast * 0.5f;
        }
        // Facing comes from negated horizontal input; with no input the look direction points
        // along Z.
        Quaternion targetRotation = Quaternion.LookRotation(new Vector3(-playerInput.inputHorizontal, rotX, rotX + 0.5f), Vector3.up);
        bodyTransform.transform.rotation = Quaternion.Lerp(bodyTransform.transform.rotation, targetRotation, rotSpeed * Time.deltaTime);
    }

    private void RotateHead()
    {
        float rotSpeed = 50;
        float rotY = 0;

        // Later checks override earlier ones: walking beats airborne, and airborne beats charging.
        if(jumpIsCharging) {
            rotY = -Mathf.Abs(playerInput.inputHorizontal);
        }
		if(!isGrounded) {
			// For example, falling at speed 10 gives rotY 0.5; the result is clamped to between -1
			// and 1.
			rotY = Mathf.Clamp(-playerController.rb.linearVelocity.y * 0.05f, -1f, 1f);
		}
        
		if (isWalking) {
			rotY = magicValueFast * 0.15f;
		}

        rotY += magicValueSlow * 0.1f;

        Quaternion targetRotation = Quaternion.LookRotation(new Vector3(-playerInput.inputHorizontal, rotY, 2f), Vector3.up);
        headTransform.transform.rotation = Quaternion.Lerp(headTransform.transform.rotation, targetRotation, rotSpeed * Time.deltaTime);

    }

    private void Squat()
    {
        Vector3 targetPosition = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);

        if (jumpIsCharging)
        {
            targetPosition = new Vector3(transform.position.x, transform.position.y + 0.7f, transform.position.z);
        }

        float speed = 50;
        // Lerp clamps the factor 50 to 1, so the head snaps to its target, 1 above the root or 0.7
        // while charging.
        headTransform.position = Vector3.Lerp(headTransform.position, targetPosition, speed);
    }
}
