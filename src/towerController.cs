using UnityEngine;

//Core controller features of the tower prefab. (they move inwards towards the centre of the map as you play longer)
public class towerController : MonoBehaviour
{
    public float speed;             //speed at which the tower spins
    public float movespeed; //(man this name isn't very creative lol) speed at which the tower moves towards target
    public GameObject map;          //indentifying the map object 
    /// <summary>
    /// This is the prefab for hands, spawned at the tower's position and rotation.
    /// </summary>
    public GameObject hand;         //identifying the hand object for spawning timer
    float next;                    //temp time holder
    public float wait = 10.0f;      //adjustable stopper to control how often hands appear
    private int time;
    
    public AudioSource handsound;
    /// <summary>
    /// Start finds the object named "Arena", which replaces any map set in the inspector. That name
    /// must exist in the scene.
    /// </summary>
    void Start()
    {
        //Sets start time
        next = Time.time;
        //indentifies the Parent Map object
        map = GameObject.Find("Arena");
        //sources the audio
        handsound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Time is truncated for the hand timer. Movement is applied per frame and not scaled by
        // deltaTime, and it stops exactly at the map's position.
        time = (int)Time.time;
        //spins the tower
        transform.Rotate(Vector3.back, speed);
        //Gradually adjusts the tower to move towards the maps (or it's centre points) position
        //Ended up doing it this way because it's a little easier to have them in a more direct angle from the arena. 
        transform.position = Vector2.MoveTowards(new Vector2(transform.position.x, transform.position.y), map.transform.position, movespeed);
        
        //Destroys a tower if it has no child elements
        if (gameObject.transform.childCount == 0)
        {
            // A tower with no children removes itself, so the prefab needs children or it vanishes
            // on its first frame.
            Destroy(gameObject);
        }
        
        //Timer checker to control hand spawning, and resets timer on spawn.
        if (time > next)
        {
            // Next moves on from its old value, so hands appear on a fixed grid of wait seconds.
            next = next + wait;
            Spawnhand();
        }
    }

    /// <summary>
    /// This is a collision, not a trigger, so bullets only disappear here when they hit a
    /// non-trigger collider.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        //Destroys incoming bullet for for effect
        if (other.gameObject.tag.Equals("bullet"))
        {
            Destroy(other.gameObject);
        }
    }

    //Hand spawning
    public void Spawnhand()
    {
        handsound.Play();
        //alerts spawning hand
        Debug.Log("hand spawn");
        
        //Location is determined from parent
        Vector3 location = this.gameObject.transform.position;
        //orientation is determined from partner
        Quaternion orientation = this.gameObject.transform.rotation;
        //produces instance of hand, endowing position and orientation
        Instantiate(hand, location, orientation);
    }
}
