using UnityEngine;

//Hand enemy controller that lunges toward you. 
public class handController : MonoBehaviour
{
    public float thrust = 4.0f;
    private GameObject target;      //to hold the player object
    public int health = 5;
    private Rigidbody2D rb2d;
    public float maxspeed = 50f;
    // Start is called before the first frame update
    void Start()
    {
        //Getting the player object ready to follow
        target = GameObject.FindGameObjectWithTag("player");
        rb2d = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        //seek behaviour bit of code, the "1/Vector2.Distance" part is the only thing I added.
        //because without it they would not adjust their speed accurately. (as in it would always get faster)
        //having this portion made it best so they go slower as they get closer to the target (which is desired)
        Vector2 vec = target.transform.position - this.gameObject.transform.position;
        // Subtracting 90 degrees points the sprite's up axis at the player, which matches the
        // transform.up used for thrust.
        float angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg - 90;
        this.gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        // The force is thrust divided by distance, so 4 at a distance of 2 gives 2. It grows as
        // the hand gets closer, and it is undefined at zero distance.
        rb2d.AddForce(transform.up * thrust / Vector2.Distance(this.gameObject.transform.position, target.transform.position));
        
        
        //destroy this if the health is 0 or less
        if (health <= 0)
        {
            // Health is checked after moving, so a hand hit to zero still pushes once in that
            // frame.
            Destroy(this.gameObject);
        }
        
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        //if hit by a bullet, get hurt and destroy bullet. 
        if (other.gameObject.tag.Equals("bullet"))
        {
            // Health counts down by one, and several hits in one frame can take it below zero.
            health -= 1;
            Destroy(other.gameObject);
        }
    }
}
