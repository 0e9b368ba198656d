using UnityEngine;

public class bulletController : MonoBehaviour
{
    public float speed = 5;            //speed you fire the bullet at
    Rigidbody2D rb;                     //creating a rigidbody
    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();           //giving our rigidbody a component
        // Velocity is set once here. With no drag, the bullet keeps the heading it was spawned
        // with.
        rb.velocity = transform.up * speed;         //heading in the direction it was created
    }

    /// <summary>
    /// This runs only after a renderer has been visible and then leaves the view of every camera.
    /// </summary>
    void OnBecameInvisible()
    {
        Destroy(gameObject);                        //destroying the bullet once it leaves the camera
    }
}
