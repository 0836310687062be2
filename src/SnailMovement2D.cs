/*
 * Ground movement for the snail form. Each frame it sets horizontal velocity from input and, when
 * Ball is pressed, swaps to the ball prefab, carrying the velocity over so motion continues.
 */
using UnityEngine;

public class SnailMovement2D : MonoBehaviour
{
    public float speed = 8f;
    public float jumpForce = 12f;
    public float deadzone=0.1f;
    public bool slowfall=true;
    [Header("Ball Settings")]
    public GameObject ballPrefab;  // Assign ball prefab in the inspector
    private Rigidbody2D rb;
    private Collider2D col;
    public Animator animator;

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
        float move = Input.GetAxis("Horizontal");
        // Input within ±deadzone reads as zero, so small stick drift doesn't move or flip the
        // snail.
        if(move < deadzone && move > -deadzone){
            move = 0;
        }
        // Facing flips on local y because maskchanger spawns the snail rotated -90° about z, where
        // local y points along world x.
        if (move < 0){
            Vector3 localScale = transform.localScale;
            localScale.y = -1;
            transform.localScale = localScale;
        }
        else if (move > 0){
            Vector3 localScale = transform.localScale;
            localScale.y = 1;
            transform.localScale = localScale;
        }
        // Horizontal speed is set, not accelerated: input 0.5 at speed 8 gives 4, and y is kept
        // for gravity.
        rb.linearVelocity = new Vector2(move * speed, rb.linearVelocity.y);
        
        // Pressing Ball turns the snail into a ball
        if (Input.GetButtonDown("Ball"))
        {
            TransformIntoBall();
        }
        animator.SetBool("isMoving", move != 0);
    }
    private void TransformIntoBall()
    {
        // Without a ball prefab the press does nothing.
        if (ballPrefab == null){
            return;
        }
        // The ball keeps the snail's rotation and velocity, and the snail is destroyed right
        // after.
        GameObject ballObj = Instantiate(ballPrefab, transform.position, transform.rotation);
        Rigidbody2D ballRb = ballObj.GetComponent<Rigidbody2D>();
        if (ballRb != null){
            ballRb.linearVelocity = rb.linearVelocity;
        }
        Destroy(gameObject);
    }
}
