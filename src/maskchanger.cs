/*
 * Handles form switching and level triggers. It holds the static mask count that pickups raise and
 * renderers read, and past set x positions it freezes the shared Timer and drops the secret exit.
 * The d-pad replaces the current object with another form's prefab at the same spot and velocity.
 * Human is always open, snail needs one mask, fish two and squirrel three. Forms are told apart by
 * gameObject.name, so each spawned copy is renamed to its prefab's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class maskchanger : MonoBehaviour
{
    /// <summary>
    /// Static, so the count survives form swaps; DestroyOnTouch increments it and
    /// MaskRenderController compares against it.
    /// </summary>
    public static int number_of_masks = 0;

    public GameObject humanPrefab;  
    public GameObject snailPrefab;  
    public GameObject fishPrefab;  
    public GameObject squirrelPrefab;  
    private Rigidbody2D rb;
    public GameObject otherObject; // Assign the GameObject in Inspector

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        // Checked every frame, so once past this x the Timer stays frozen until Timer.Start clears
        // it.
        if (transform.position.x > 355.9759f)
        {
            Timer.timeFreezed=true;
        }
        // Beyond x 390 the object named Secret exit gets gravity scale 1 so its Rigidbody2D falls;
        // without that object or body nothing happens.
        if(transform.position.x > 390)
        {
           GameObject secretexit = GameObject.Find("Secret exit");
            if (secretexit != null)
            {
                Rigidbody2D secretExitRb = secretexit.GetComponent<Rigidbody2D>();
                if (secretExitRb != null)
                {
                    secretExitRb.gravityScale = 1;
                }
            }
        }

        // Allow change only outside no-transform zones
        if (!BallMovement2D.canTransform){
            return;
        }

        // squirrel change if the mask is picked up && not already a squirrel
        if(Input.GetAxis("VerticalDpad") > 0.5f && number_of_masks > 2 && gameObject.name != "Squirrel Player"){
            if (squirrelPrefab == null){
                return;
            }
            GameObject obj = Instantiate(squirrelPrefab, transform.position, Quaternion.identity);
            // Renaming drops the (Clone) suffix Instantiate adds, so the new object's name equals
            // its prefab's for the name checks.
            obj.name = squirrelPrefab.name;
            // Squirrel and snail spawn rotated -90° about z, while human and fish keep the
            // identity rotation.
            obj.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
            Rigidbody2D obj_rb = obj.GetComponent<Rigidbody2D>();
            if (obj_rb != null){
                // Velocity carries over, so a swap doesn't stop the player.
                obj_rb.linearVelocity = rb.linearVelocity;
            }
            Destroy(gameObject);
        }
        // human form change (is always unlocked)
        else if(Input.GetAxis("VerticalDpad") < -0.5f && gameObject.name != "Human Player")
        {
            if (humanPrefab == null){
                return;
            }
            GameObject obj = Instantiate(humanPrefab, transform.position, Quaternion.identity);
            obj.name = humanPrefab.name;
            Rigidbody2D obj_rb = obj.GetComponent<Rigidbody2D>();
            if (obj_rb != null){
                obj_rb.linearVelocity = rb.linearVelocity;
            }
            Destroy(gameObject);
        }
        // fish change
        else if(Input.GetAxis("HorizontalDpad") > 0.5f && gameObject.name != "Fish Player" && number_of_masks>1)
        {
            if (fishPrefab == null){
                return;
            }
            GameObject obj = Instantiate(fishPrefab, transform.position, Quaternion.identity);
            obj.name = fishPrefab.name;
            Rigidbody2D obj_rb = obj.GetComponent<Rigidbody2D>();
            if (obj_rb != null){
                obj_rb.linearVelocity = rb.linearVelocity;
            }
            Destroy(gameObject);
        }
        // snail form change
        else if(Input.GetAxis("HorizontalDpad") < -0.5f && gameObject.name != "Snail Player" && gameObject.name != "Shell Player" && number_of_masks>0)
        {
            if (snailPrefab == null){
                return;
            }
            GameObject obj = Instantiate(snailPrefab, transform.position, Quaternion.identity);
            obj.name = snailPrefab.name;
            obj.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
            Rigidbody2D obj_rb = obj.GetComponent<Rigidbody2D>();
            if (obj_rb != null){
                obj_rb.linearVelocity = rb.linearVelocity;
            }
            Destroy(gameObject);
        }
    }
}
