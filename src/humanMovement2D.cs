/*
 * Side-view control for the human form. Each frame it checks for ground with a short downward
 * raycast, sets horizontal velocity from dead-zoned input and flips facing with the x scale. It
 * jumps only when grounded and feeds moving and grounded flags to the Animator.
 */
using UnityEngine;

public class humanMovement2D : MonoBehaviour
{
    public float speed = 8f;
    public float jumpForce = 12f;
    public float groundCheckDistance = 0.1f;
    public float deadzone = 0.1f;
    private Rigidbody2D rb;
    private Collider2D col;
    private bool isGrounded;
    public LayerMask groundLayer;
    private Animator animator;
    public AudioSource audioSource;
    public AudioClip jump;

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
    }

    void Update()
    {
        // Check grounded
        isGrounded = IsGrounded();

        // Horizontal movement
        float move = Input.GetAxis("Horizontal");
        // Input inside ±deadzone counts as none.
        if(move < deadzone && move > -deadzone){
            move = 0;
        }
        if (move < 0){
            Vector3 localScale = transform.localScale;
            // Scale x is set to exactly ±1, so any other x scale on the object is replaced.
            localScale.x = -1;
            transform.localScale = localScale;
        }
        else if(move > 0){
            Vector3 localScale = transform.localScale;
            localScale.x = 1;
            transform.localScale = localScale;
        }
        // Horizontal speed is replaced each frame, so there is no momentum; full input at speed 8
        // gives 8.
        rb.linearVelocity = new Vector2(move * speed, rb.linearVelocity.y);

        // Jumping
        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            // Upward speed is set straight to jumpForce rather than added, so every jump starts at
            // the same speed whatever the fall speed.
            rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpForce);
            audioSource.PlayOneShot(jump);
        }
        animator.SetBool("moving", move != 0);
        animator.SetBool("isGrounded", isGrounded);

    }

    private bool IsGrounded()
    {
        // The ray starts 0.01 above the bottom of the collider bounds, measured from the transform
        // position: with extents.y 1 at y 5 it starts at 4.01 and reaches 3.91 with distance 0.1.
        Vector2 origin = (Vector2)transform.position - Vector2.up * (col.bounds.extents.y - 0.01f);

        // Only colliders on groundLayer count.
        RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, groundCheckDistance, groundLayer);
        return hit.collider != null;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws the check length downward from the object's center in the Scene view.
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down * groundCheckDistance);
    }

}
