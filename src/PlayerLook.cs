/*
 * Swimming control for a form that steers by rotating toward the input and, while in water, moves
 * along its own up axis. Water state comes from overlapping waterCheckCollider with waterLayer
 * each physics step. previousOnWater turns that state into enter and exit events: entering zeroes
 * gravity and motion, while leaving restores gravity 5 and adds a kick along the facing. Update
 * only mirrors input and vertical motion into Animator flags.
 */
using UnityEngine;

public class PlayerLook : MonoBehaviour
{
    /// <summary>
    /// Overwritten every physics step from CheckOnWater.
    /// </summary>
    public bool Onwater = false;
    public float rotationSpeed = 720f;   // degrees per second
    public float moveSpeed = 5f;
    public float exitWaterImpulse = 5f;
    public CircleCollider2D waterCheckCollider;
    public LayerMask waterLayer;


    private Rigidbody2D rb;
    private bool previousOnWater = false;
    public Animator animator;

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        rb = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        CheckOnWater();
        int waterLayerIndex = LayerMask.NameToLayer("Water");
        // The initial state tests the object's center against colliders on the layer named Water,
        // not against waterLayer.
        if (Physics2D.OverlapPoint(transform.position, 1 << waterLayerIndex) != null)
        {
            // The object is within a collider on the "Water" layer
            Onwater = true;
            rb.gravityScale = 0f;
            rb.linearVelocity = Vector2.zero;
            rb.angularVelocity = 0f;
        }
        else
        {
            // The object is not on water
            Onwater = false;
            rb.gravityScale = 5f;
        }
    }

    void FixedUpdate()
    {
        Onwater = CheckOnWater();

        // Input
        float horizontal = Input.GetAxis("Horizontal");
        float vertical   = Input.GetAxis("Vertical");

        Vector2 direction = new Vector2(horizontal, vertical);
        // Clamp between 0 (no movement) and 1 (full speed)
        float moveAmount = Mathf.Clamp01(direction.magnitude); 
        // Handle water enter/exit

        if (Onwater && !previousOnWater)
        {
            rb.gravityScale = 0f;
            rb.linearVelocity = Vector2.zero;
            rb.angularVelocity = 0f;
        }

        // Leaving water pushes along the current facing, so a fish pointing up leaps out.
        if (!Onwater && previousOnWater)
        {
            rb.gravityScale = 5f;
            rb.AddForce(transform.up * exitWaterImpulse, ForceMode2D.Impulse);
        }

        // Input under magnitude 0.1 counts as none.
        if (direction.sqrMagnitude > 0.01f)
        {
            direction.Normalize();

            float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // The sprite faces along its up axis, so 90° is subtracted: right input (0°) gives
            // -90°, which turns transform.up to the right.
            targetAngle -= 90f;

            // Turn rate is capped; 720°/s at a 0.02 s step allows 14.4° per step.
            float angle = Mathf.MoveTowardsAngle(
                rb.rotation,
                targetAngle,
                rotationSpeed * Time.fixedDeltaTime
            );

            rb.MoveRotation(angle);

            if (Onwater)
            {
                // Velocity follows the current facing, not the input, so turns trace a curve; out
                // of water, input only rotates.
                rb.linearVelocity = transform.up * moveSpeed * moveAmount;
            }
        }
        else
        {
            if (Onwater)
            {
                // In water, no input means an instant stop.
                rb.linearVelocity = Vector2.zero;
            }
        }

        previousOnWater = Onwater;
    }

    void Update(){
        if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0){
            animator.SetBool("isMoving", true);
        }
        else{
            animator.SetBool("isMoving", false);
        }
        // Any vertical motion, up or down, sets the jump flag.
        if(rb.linearVelocity.y != 0){
            animator.SetBool("jump", true);
        }
        else{
            animator.SetBool("jump",false);
        }
    }
    private bool CheckOnWater()
    {
        if (waterCheckCollider == null)
            return false;

        ContactFilter2D filter = new ContactFilter2D();
        filter.SetLayerMask(waterLayer);
        filter.useTriggers = true;

        // Only whether any overlap exists matters, so one result slot is enough; triggers are
        // included.
        Collider2D[] results = new Collider2D[1];
        return waterCheckCollider.Overlap(filter, results) > 0;
    }
}
