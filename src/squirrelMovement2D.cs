/*
 * Control for the squirrel form: walking and jumping like the human form, plus a glide while Ball
 * is held in the air. Update reads input, sets horizontal speed, locks the rotation and picks the
 * fall-speed cap. FixedUpdate then clamps falling to that cap. While gliding it replaces
 * horizontal velocity with hover_speed, which starts from the speed when the glide begins and
 * grows with input.
 */
using UnityEngine;

public class squirrelMovement2D : MonoBehaviour
{
    public float speed = 8f;
    public float jumpForce = 12f;
    public float groundCheckDistance = 0.1f;
    public float deadzone = 0.1f;
    public bool slowfall = true;
    private Rigidbody2D rb;
    private Collider2D col;
    private bool isGrounded;
    public LayerMask groundLayer;
    /// <summary>
    /// Set every frame by Update: 1 while Ball is held, otherwise 1e12.
    /// </summary>
    public float maxFallSpeed;
    /// <summary>
    /// Horizontal glide speed, seeded when Ball is pressed in the air.
    /// </summary>
    public float hover_speed;
    public Animator animator;
    public AudioSource audioSource;
    public AudioClip jump;
    public AudioClip glide;


    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        transform.Rotate(0, 90*Time.deltaTime, 0);
    }

    void Update()
    {
        // Check grounded
        isGrounded = IsGrounded();

        // Horizontal movement
        float move = Input.GetAxis("Horizontal");
        if(move < deadzone && move > -deadzone){
            move = 0;
        }
        if (move < 0){
            Vector3 localScale = transform.localScale;
            // Facing flips on local y because the body is held at -90° about z, where local y
            // points along world x.
            localScale.y = -1;
            transform.localScale = localScale;
        }
        else if (move > 0){
            Vector3 localScale = transform.localScale;
            localScale.y = 1;
            transform.localScale = localScale;
        }
        // Locks rotation at -90° about z, undoing any tilt from collisions.
        if(transform.eulerAngles.z != -90f)
        {
            transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        }
        // Walking speed is set directly; while gliding in the air, FixedUpdate overrides it.
        rb.linearVelocity = new Vector2(move * speed, rb.linearVelocity.y);

        // Jumping
        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            // Upward speed is set straight to jumpForce, so each jump starts the same.
            rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpForce);
            audioSource.PlayOneShot(jump);
        }
        // Glide acceleration and initial speed
        if (Input.GetButtonDown("Ball") && !isGrounded)
        {
            // The glide starts from the current horizontal speed, so momentum carries in.
            hover_speed = rb.linearVelocity.x;
            audioSource.PlayOneShot(glide);
        }

        // Slow falling
        if (Input.GetButton("Ball"))
        {
            maxFallSpeed = 1f;     // limit fall speed
        }
        else
        {
            // A huge cap leaves normal falling effectively unlimited.
            maxFallSpeed = 1e12f;  // basically no limit
        }
        animator.SetBool("isGrounded", isGrounded);
        animator.SetBool("isMoving", move != 0);
        animator.SetBool("isGliding",Input.GetButton("Ball"));

    }
    void FixedUpdate()
    {
        // Clamp vertical speed
        if (rb.linearVelocity.y < -maxFallSpeed){
            rb.linearVelocity = new Vector2(rb.linearVelocity.x, -maxFallSpeed);
        }
        if(Input.GetButton("Ball")){
            // Holding Ball speeds the glide by input: full right at speed 8 and a 0.02 s step adds
            // 0.16 per step, which is 8 units/s each second; this also runs on the ground.
            hover_speed+=Input.GetAxis("Horizontal") * Time.fixedDeltaTime * speed;
        }
        // While holding ball, reapply horizontal speed
        if (Input.GetButton("Ball") && !isGrounded)
        {
            rb.linearVelocity = new Vector2(hover_speed, rb.linearVelocity.y);
        }
    }
    private bool IsGrounded()
    {
        // The ray starts just inside the bottom of the collider bounds, measured from the
        // transform position, and reaches groundCheckDistance down on groundLayer.
        Vector2 origin = (Vector2)transform.position - Vector2.up * (col.bounds.extents.y - 0.01f);

        RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, groundCheckDistance, groundLayer);
        return hit.collider != null;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Scene-view line showing the check length from the object's center.
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down * groundCheckDistance);
    }

}
