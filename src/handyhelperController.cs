using UnityEngine;

//This controller is attached to gameobject handnoise, it carries the main source for hand creation
//I added this because when I created a sound on the spawned hands it would mean if too many spawned at once it could cause hickups. 
public class handyhelperController : MonoBehaviour
{
    //temp var to store the start time
    private float next;
    //var to hold the integer version of time for comparison
    private int time;
    //private var to hold the main hand sound
    public AudioSource handsound;
    //var to hold timer
    public float wait = 6.0f;
    // Start is called before the first frame update
    void Start()
    {   
        // This replaces any AudioSource set in the inspector with the one on this object.
        handsound = GetComponent<AudioSource>();
        //starting the time
        next = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        //converting time to int
        time = (int)Time.time;
        //if time is greater than next, gives the hand time to attack
        if (time > next)
        {
            // Next moves on from its old value rather than from now, which keeps plays on a fixed
            // grid. Time is truncated, so if next is 6, the sound plays once time reaches 7.
            next += wait;
            handsound.Play();
        }
    }
}
