/*
 * Drives a rolling ball form that exists only while the Ball button is held: on release outside
 * no-transform zones it spawns the capsule prefab with its velocity and destroys itself. Update
 * handles one-shot input: an initial push, leaving slowfall and the revert. FixedUpdate applies
 * speed-damped rolling force, grounded jumps and a brief air-turn window. Ground contact comes
 * from collision callbacks on Ground-tagged objects. The static canTransform flag, driven by
 * no_transform trigger zones, is also read by maskchanger to block form changes.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(Collider2D))]
public class BallMovement2D : MonoBehaviour
{
    [Header("Movement Settings")]
    public float moveForce = 10f;
    /// <summary>
    /// Hard cap on horizontal speed, enforced in FixedUpdate after the rolling force is added.
    /// </summary>
    public float maxSpeed =50f;
    public float jumpForce = 12f;
    public float dashForce = 5f;

    [Header("Ground Check Settings")]
    public float rayLength = 0.5f;

    [Header("Air Turn Assist")]
    public int airReverseFrames = 3;

    [Header("Dash Rotation")]
    public float dashSpin = 720f;

    [Header("Capsule Settings")]
    public GameObject capsulePrefab; // Assign in Inspector

    [Header("Slowfall Settings")]
    public float slowfallGravityDivisor = 10f;   // how much you divide

    /// <summary>
    /// Static, so it outlives this object and is shared with maskchanger; no_transform trigger
    /// zones clear it on enter and set it on exit.
    /// </summary>
    public static bool canTransform = true;

    /// <summary>
    /// Set on the first Update, either by holding Jump or right after the push, so the push happens
    /// at most once per ball.
    /// </summary>
    private bool hasDashed = false;
    private bool isGrounded;
    private Rigidbody2D rb;
    private int jumpFrameCounter;
    private float jumpDirection;
    private bool airReversed;
    private float radius;
    private float normalGravity;
    private bool isSlowFalling;

    // REQUEST FLAGS
    private bool jumpRequest = false;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        CircleCollider2D col = GetComponent<CircleCollider2D>();
        // World radius of the circle, used to turn the push speed into a matching roll rate.
        radius = col.radius * transform.lossyScale.x;
        normalGravity = rb.gravityScale;
        // Spawning with Jump already held starts a slowfall: with divisor 10 gravity drops to a
        // tenth, horizontal speed and spin to a fifth, and vertical speed is zeroed.
        if(Input.GetButton("Jump")){            
            isSlowFalling = true;
            rb.gravityScale = normalGravity / slowfallGravityDivisor;
            rb.linearVelocity = new Vector2(rb.linearVelocity.x / 5, 0f);
            rb.angularVelocity = rb.angularVelocity / 5;
        }
    }

    void Update()
    {
        // Detect Dash
        if (Input.GetButton("Jump"))
        {
            hasDashed = true;
        }
        
        // One-time push on the first frame without Jump held: dashForce 5, full right input and
        // radius 0.5 give x speed 5 and 10 rad/s of spin, about 573°/s, negative so the ball rolls
        // clockwise to the right.
        if (!hasDashed)
        {
            float pushDirection = Input.GetAxis("Horizontal");

            rb.linearVelocity = new Vector2(pushDirection * dashForce, rb.linearVelocity.y);

            // Apply spin in the push direction
            float angularSpeed = Mathf.Abs(dashForce * pushDirection / radius) * Mathf.Rad2Deg; 
            rb.angularVelocity = -Mathf.Sign(pushDirection) * angularSpeed;
            hasDashed = true;
        }
        // Jump KEYDOWN → set jump request
        if (Input.GetButtonDown("Jump"))
        {
            jumpRequest = true;
        }
        // Jump KEYUP → immediately exit slowfall
        if (Input.GetButtonUp("Jump") && isSlowFalling)
        {
            jumpRequest = false;

            // Restore gravity INSTANTLY
            rb.gravityScale = normalGravity;
            isSlowFalling = false;
        }
        // DELETE BALL + RESPAWN CAPSULE
        if (!Input.GetButton("Ball") && canTransform)
        {
            TransformBackIntoCapsule();
        }
    }

    void FixedUpdate()
    {
        // Horizontal movement
        float move = Input.GetAxis("Horizontal");
        float appliedForce = moveForce;
        // Pushing against the current roll triples the force, so direction changes are quick.
        if (move != 0f && Mathf.Sign(move) != Mathf.Sign(rb.linearVelocity.x) && rb.linearVelocity.x != 0f)
        {
            appliedForce *= 3;
        }
        // The force shrinks as speed rises, halving at |vx| 10: with moveForce 10 and input
        // against a -10 roll the push is 30/2 = 15.
        rb.AddForce(
        new Vector2(move * appliedForce / (1f + Mathf.Abs(rb.linearVelocity.x) / 10f), 0f)
        );
        if(Mathf.Abs(rb.linearVelocity.x) > maxSpeed)
        {
            rb.linearVelocity = new Vector2(Mathf.Sign(rb.linearVelocity.x)*maxSpeed, rb.linearVelocity.y);
        }

        // Jump when grounded, leaving slowfall
        if (Input.GetButton("Jump") && isGrounded)
        {
            jumpRequest = false;
            rb.gravityScale = normalGravity;
            isSlowFalling = false;
            // Jump
            rb.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            // Remember travel direction
            jumpDirection = Mathf.Sign(rb.linearVelocity.x);
            jumpFrameCounter = airReverseFrames;
            airReversed = false;
            jumpRequest = false;
            isGrounded = false;
        }
        // Repeats the revert check in the physics step while the ball is rising.
        if (!Input.GetButton("Ball") && rb.linearVelocity.y>0f && canTransform)
        {
            TransformBackIntoCapsule();
        }
        // Air-turn assist
        if (!isGrounded && jumpFrameCounter > 0)
        {
            float inputDir = Input.GetAxis("Horizontal");

            if (!airReversed && inputDir != 0 && Mathf.Sign(inputDir) != jumpDirection)
            {
                rb.linearVelocity = new Vector2(-rb.linearVelocity.x, rb.linearVelocity.y);
                rb.angularVelocity = -rb.angularVelocity;
                airReversed = true;
            }

            jumpFrameCounter--;
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Grounded only when a contact normal points mostly up (y above 0.5, slopes under 60°), so
        // touching a Ground-tagged wall doesn't count.
        foreach (ContactPoint2D point in collision.contacts)
        {
            if (point.normal.y > 0.5f && collision.collider.CompareTag("Ground"))
            {
                isGrounded = true;
            }
        }
    }
    void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving a Ground-tagged collider clears the flag; the next qualifying contact in
        // OnCollisionEnter2D sets it again.
        if (collision.collider.CompareTag("Ground"))
        {
            isGrounded = false;
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("no_transform"))
        {
            canTransform = false;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("no_transform"))
        {
            canTransform = true;
        }
    }
    private void TransformBackIntoCapsule()
    {
        // Without a prefab the ball stays, and Update calls this again each frame while Ball is
        // released.
        if (capsulePrefab == null){
            return;
        }
        GameObject capsuleObj = Instantiate(capsulePrefab, transform.position, Quaternion.identity);
        // The capsule spawns rotated -90° about z and takes over the ball's velocity.
        capsuleObj.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        Rigidbody2D capsuleRb = capsuleObj.GetComponent<Rigidbody2D>();
        if (capsuleRb != null){
            capsuleRb.linearVelocity = rb.linearVelocity;
        }
        // Disabled, so neither Update nor FixedUpdate spawns a second capsule before the destroy.
        enabled = false;
        Destroy(gameObject);
    }
}
