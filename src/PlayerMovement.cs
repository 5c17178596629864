/*
 * Rigidbody movement for the player. Update checks the ground with a downward ray, reads input,
 * caps horizontal speed and sets drag; FixedUpdate then applies force along the orientation
 * transform's forward and right axes, so the direction follows camera yaw. Jumping is gated by a
 * ready flag that a jump clears and a delayed call restores after jumpCooldown.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [Header("Movement")]
    public float moveSpeed;
    public float groundDrag;

    public float jumpForce;
    public float jumpCooldown;
    public float airMultiplier;
    bool readyToJump;
    public float sprintMultiplier;

    [Header("Keybinds")]
    public KeyCode jumpKey = KeyCode.Space;
    public KeyCode sprintKey = KeyCode.LeftShift;

    [Header("Ground Check")]
    public float playerHeight;
    public LayerMask whatIsGround;
    bool grounded;

    public Transform orientation;

    float horizontalInput;
    float verticalInput;

    Vector3 moveDirection;

    Rigidbody rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Stops physics from tipping the body over.
        rb.freezeRotation = true;

        readyToJump = true;
    }

    private void Update()
    {
        // Ray length is half the body height plus 0.3, so ground slightly below the feet still
        // counts.
        grounded = Physics.Raycast(transform.position, Vector3.down, playerHeight * 0.5f + 0.3f, whatIsGround);

        MyInput();
        SpeedControl();

        // handle drag
        if (grounded)
            rb.drag = groundDrag;
        else
            rb.drag = 0;
    }

    private void FixedUpdate()
    {
        MovePlayer();
    }

    private void MyInput()
    {
        horizontalInput = Input.GetAxisRaw("Horizontal");
        verticalInput = Input.GetAxisRaw("Vertical");

        // when to jump
        if (Input.GetKey(jumpKey) && readyToJump && grounded)
        {
            readyToJump = false;

            Jump();

            // Until ResetJump runs after jumpCooldown seconds, holding the key can't jump again.
            Invoke(nameof(ResetJump), jumpCooldown);

        }
    }

    private void MovePlayer()
    {
        // calculate movement direction
        moveDirection = orientation.forward * verticalInput + orientation.right * horizontalInput;

        // on ground
        if (grounded)
        {
            if (Input.GetKey(sprintKey))
            {
                // Input is normalized so diagonals aren't faster; sprint adds force only on the
                // ground.
                rb.AddForce(moveDirection.normalized * moveSpeed * 10f * sprintMultiplier, ForceMode.Force);
            }
            else
            {
                rb.AddForce(moveDirection.normalized * moveSpeed * 10f, ForceMode.Force);
            }
        }

        // in air
        else if (!grounded)
            rb.AddForce(moveDirection.normalized * moveSpeed * 10f * airMultiplier, ForceMode.Force);
    }


    private void SpeedControl()
    {
        Vector3 flatVel = new Vector3(rb.velocity.x, 0f, rb.velocity.z);

        // limit velocity if needed
        if (flatVel.magnitude > moveSpeed)
        {
            Vector3 limitedVel;

            if (Input.GetKey(sprintKey))
            {
                // While sprinting the cap rises to moveSpeed times sprintMultiplier: with
                // moveSpeed 7 and multiplier 1.5, a flat speed of 12 is cut to 10.5.
                limitedVel = flatVel.normalized * Mathf.Min(flatVel.magnitude, moveSpeed * sprintMultiplier);
            }
            else
            {
                limitedVel = flatVel.normalized * moveSpeed;
            }
            // Vertical velocity is kept so capping doesn't affect jumps or falls.
            rb.velocity = new Vector3(limitedVel.x, rb.velocity.y, limitedVel.z);
        }
    }

    private void Jump()
    {
        // reset y velocity
        rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);

        // Zeroing vertical velocity first makes each jump reach the same height whether the body
        // was rising or falling.
        rb.AddForce(transform.up * jumpForce, ForceMode.Impulse);
    }
    private void ResetJump()
    {
        readyToJump = true;
    }
}
