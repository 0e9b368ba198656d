using UnityEngine;

//This spawner is a child of the Map, and spawns the towers in a predetermined radius around the centre of the map, using some trigonometry
//It rotates around the map, and spawns in a tower once it reaches a certain angle, and how often you want it to rotate around the map 
//You could adjust the radius if you wanted it to feel more similar. 
public class SpawnerController : MonoBehaviour
{
    //speed the spawner rotates at.
    public float RotateSpeed;
    /// <summary>
    /// This is the distance in world units from the start position to the circle the spawner
    /// travels.
    /// </summary>
    public float Radius;

    /// <summary>
    /// Start overwrites this with the spawner's start position, so the circle is centred wherever
    /// the spawner was placed.
    /// </summary>
    public Vector2 centre;
    //Angle of the rotation
    float angle;
    //timer, I could modify this so it lowers once you start getting into an advanced state of the game. 
    public float wait = 7.0f;
    //Temp time holder
    float next;
    //Tower prefab to spawn. 
    public GameObject tower;
    //Changing angles of the spawned tower. 
    Quaternion spin;
    //couldn't figure out a better way of seting angle values of spawned towers, just random values of start.
    float spinvar;

    /// <summary>
    /// Start replaces this with this object's own AudioSource.
    /// </summary>
    public AudioSource spawnernoise;
    // Start is called before the first frame update
    void Start()
    {
        //Storing the middle of the map
        centre = transform.position;
        //Staritng the time
        next = Time.time;
        //Source of the audio.
        spawnernoise = GetComponent<AudioSource>();
        //at least they will always appear at a random angle from the start.
        angle = Random.Range(0f ,90f);
    }

    // Update is called once per frame
    void Update()
    {
        //slowing down the rotation to the desired speed
        angle = angle + (RotateSpeed * Time.deltaTime);
        //the circle formula using trig, defining my spherical radius
        var offset = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * Radius;
        //preventing the original cross, and setting the position to 2 values so it doesn't spawn in the z, which is a 3rd dimension
        //with no reason to be, don't want the spawner out of the "play plane"
        transform.position = centre + offset;
        
        //checks the timer for if it has passed.
        if (Time.time > next)
        {
            // Stepping from the last due time keeps spawns every wait seconds. After a long frame,
            // only one tower spawns per frame while the others catch up.
            next = next + wait;
            // The tower appears at the spawner's current point on the circle, with the spawner's
            // rotation.
            spawnTower();
        }
    }
    
    void spawnTower()
    {
        //plays the spawn noise, I added this because if it spawns too many at once, the sound:
        //distance falloff is more noticeable, and this way you always hear them when they spawn. 
        spawnernoise.Play();
        Debug.Log("spawn tower");
        //defines the vector of the spawn location
        Vector3 location = this.gameObject.transform.position;
        //uses the spawner's orientation for the spawn towers. 
        Quaternion orientation = this.gameObject.transform.rotation;
        //spawn the object uisng the information above. 
        Instantiate(tower, location, orientation);
    }
}
