/*
 * A floating pickup that bobs in place; when the player's solid collider touches it, it plays a
 * sound, adds one to the shared mask count and disables itself.
 */
using UnityEngine;

public class DestroyOnTouch : MonoBehaviour
{
    public AudioSource audioSource; 
    private float startY;

    void Start(){
        startY = transform.position.y;
    }
    void Update()
    {
        Vector3 pos = transform.position;
        // Bobs ±0.5 around startY with a period of about 4.2 seconds (2π/1.5).
        pos.y = startY + Mathf.Sin(Time.time*1.5f)/2;
        transform.position = pos;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Trigger colliders tagged Player are ignored, so only the player's solid body collects
        // it.
        if (!other.isTrigger && other.CompareTag("Player"))
        {
            audioSource.Play();
            maskchanger.number_of_masks++;
            // Drops the bob center 10 units so the object sinks away.
            startY-=10;
            for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    Destroy(transform.GetChild(i).gameObject);
                }

                // Removing the collider stops any further trigger, so each pickup counts once.
                Collider2D collider = GetComponent<Collider2D>();
                if (collider != null)
                {
                    Destroy(collider);
                }
        }
    }
}
