/*
 * Moves a rigidbody character along X from a PlayerInput. Holding jump while able to jump charges
 * a timer up to one second, and releasing launches with a vertical speed scaled by that charge.
 * Walking adds force only on a jumpable surface, while not charging and below walk speed. Landing
 * after airtime spawns a dust effect, hard impacts play a sound, and the rotation is reset every
 * physics step.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GroundCheck groundCheck;
    [SerializeField] private Transform gripCollider;
    [SerializeField] private PlayerInput playerInput;

    [Header("Effects")]
    [SerializeField] private ParticleSystem FeetCloudParticlePrefab;
    [SerializeField] private AudioSource jumpSource;
    [SerializeField] private AudioSource landSource;

    [Header("Properties")]
    [SerializeField] private float upJumpVelocity = 10;
    [SerializeField] private float sideJumpVelocity = 10;
    [SerializeField] private float walkSpeed = 1;
    [SerializeField] private float walkForce = 10;

    private bool wasInAir = false;

    public Rigidbody rb;

    public bool jumpIsCharging;
    private float chargeTimer;
    private Quaternion startRotation;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        // Captured once so FixedUpdate can hold the body at this orientation.
        startRotation = rb.rotation;
    }

    void Update()
    {
        ChargeJump();
        // wasInAir still holds the previous frame's state here, so dust spawns only on the landing
        // frame.
        if (wasInAir && groundCheck.isGrounded) {
            Instantiate(FeetCloudParticlePrefab, transform.position, Quaternion.identity);
        }
        if (!groundCheck.isGrounded) {
            wasInAir = true;
        } else {
            wasInAir = false;
        }
    }

    private void FixedUpdate() {
        rb.MoveRotation(startRotation);
        Walk();
    }

    private void ChargeJump()
    {
        // The release check must come before the charge update below, which resets chargeTimer on
        // that same frame because the key is no longer held.
        if (playerInput.inputSpaceEnd && groundCheck.canJump) {
            Jump();
        }
        if (groundCheck.canJump && playerInput.inputSpace) {
            jumpIsCharging = true;
            // Capped at 1, so holding for a full second gives the full upJumpVelocity.
            chargeTimer = Mathf.Min(chargeTimer + Time.deltaTime, 1f);
        } else {
            jumpIsCharging = false;
            chargeTimer = 0;
        }
    }

    private void Jump()
    {
        // Replaces the velocity rather than adding to it; for example, charge 0.5 with horizontal
        // -1 and the default values gives (-10, 5, 0).
        rb.linearVelocity = new Vector3(sideJumpVelocity * playerInput.inputHorizontal, upJumpVelocity * chargeTimer, 0);
        Instantiate(FeetCloudParticlePrefab, transform.position, Quaternion.identity);

        jumpSource.pitch = Random.Range(0.95f, 1.05f);
        jumpSource.volume = Random.Range(0.4f, 0.5f);
        jumpSource.Play();
    }

    private void Walk()
    {
        // VelocityChange ignores mass, and the speed cap counts vertical speed as well.
        if (rb.linearVelocity.magnitude < walkSpeed && groundCheck.canJump && !jumpIsCharging) {
            rb.AddForce(Vector3.right * playerInput.inputHorizontal * walkForce, ForceMode.VelocityChange);
        }
    }

    public float getChargeTimerValue()
    {
        return chargeTimer;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only impacts with a relative speed above 15 play the landing sound.
        if (collision.relativeVelocity.magnitude > 15f)
        {
            landSource.pitch = Random.Range(0.95f, 1.05f);
            landSource.volume = Random.Range(0.9f, 1f);
            landSource.Play();
        }
    }

}
