using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PlayerController : MonoBehaviour
{
    public float speed;             //value for moving speed
    public GameObject map;          //part of vector to decernt when player leaves map
    public GameObject gameover;     //gameobject for gameover page
    public Text gameovertext;       //gameover page text content
    bool dead;                      //value to determine if player is dead
    public GameObject timeDisp;     //gameobject to hold timer
    UITimer uitimer;                //timer value
    public Text hiScore;            //hi score value
    int hiScoreVal;                 //holds int version of hi score
    public AudioSource firesource;  //audio source for firing bullet
    
    //Redid movement, firing, and shooting principles to make the game feel more shmuptastic. 
    public float fireSpeed;         //speed in which you fire bullets
    float fireWait = 0f;            //createds a gap in which you can fire bullets
    Rigidbody2D body;               //creating a rigidbody to add velocity to
    public GameObject bullet;       //gameobject for bullets, adding this to inspector
    Quaternion fireSpread;         //added a firespread so you would have options to have some orientation on the direction
    
    //each shot is slighty different and random
    float spreadVar;                //used as a variable to hold just the value that changes slightly per bullet.

    // Start is called before the first frame update
    void Start()
    {
        //resetting timeScale to 1x speed
        Time.timeScale = 1f;
        //Rigidbody gives user input
        body = GetComponent<Rigidbody2D>();
        //deactivates the gameOver gameObject
        gameover.SetActive(false);
        //Sets bool dead to false
        dead = false;
        //Gets the timer
        uitimer = timeDisp.GetComponent<UITimer>();
        //gets hi score
        hiScoreVal = PlayerPrefs.GetInt("hiScoreVal");
        //holds and displays hi score
        hiScore.text = "High-Score:" + hiScoreVal;
        //sets noise beign created by spawning bullets
        firesource = GetComponent<AudioSource>();
    }
    //checks for input each frame, moves accordingly, rotates accordingly. 
    void Update()
    {
        //"fireSpread" captures body rotation
        fireSpread = transform.rotation;
        
        // The cooldown carries a negative remainder into the next shot. For example, -0.01 plus a
        // fireSpeed of 0.2 gives 0.19, which keeps the average rate close to fireSpeed.
        if (fireWait > 0f)
        {
            fireWait = fireWait - Time.deltaTime;
        }
        else if (Input.GetMouseButton(0))
        {
            // The sound restarts on every shot, because each shot calls Play on the same source.
            firesource.Play();
            // The offset is added directly to the z component of the quaternion, not to an angle.
            // The tilt it gives therefore depends on the current rotation.
            spreadVar = Random.Range(-0.05f , 0.05f);
            //the bullet is incresed/decreased by "spreadVar"
            fireSpread[2] += spreadVar;
            //counts for the gap between bullets being fixed.
            fireWait = fireWait + fireSpeed;
            //Creation of the bullet
            Instantiate(bullet, transform.position, fireSpread);

        }

        //checks if the player is a certain distance from the centre point of map.
        //function will activate if more than 6.7 away, indicating user has left the map.
        if (Vector2.Distance(map.transform.position, gameObject.transform.position) > 6.7)
        {
            // Update keeps running at zero time scale, so kill is called every frame while outside
            // the radius. It only sets the same state again.
            Debug.Log("falling");
            kill();
        }
        
        //checks refresh commnds on kill
        if (Input.GetKeyDown("r") && dead == true)
        {
            // The dead check means restart and menu keys do nothing during a live run.
            SceneManager.LoadSceneAsync("GameScene");
        }

        //checks main menu commands on kill
        if (Input.GetKeyDown("m") && dead == true)
        {
            SceneManager.LoadSceneAsync("MainMenu");
        }

        //Recalibrates the hi-score if you pass it. 
        if (uitimer.timer > hiScoreVal)
        {
            // After death the timer stops counting, so the best score stops changing too.
            hiScoreVal = uitimer.timer;
            hiScore.text = "High-Score: " + hiScoreVal;
            PlayerPrefs.SetInt("hiScoreVal", hiScoreVal);
            // The value is saved straight away so the best time survives a quit or crash.
            PlayerPrefs.Save();
        }
    }

    void FixedUpdate()
    {
        //Holds the input "Wasd" commands
        float horizontalinput = Input.GetAxis("Horizontal");
        float verticalinput = Input.GetAxis("Vertical");

        //Changes those little vectors to 2d ones
        Vector2 movement = new Vector2(horizontalinput, verticalinput);
        
        // Velocity is replaced on every physics step, so there is no momentum. Diagonal input
        // reaches about 1.41 times speed.
        body.velocity = movement * speed;

        //custom rotation scene
        Vector3 screenPos = Input.mousePosition;
        // With an orthographic camera, the mouse's z value does not affect the world x and y.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
        // Subtracting 90 degrees aligns the sprite's up axis with the mouse, and bullets use that
        // same axis.
        transform.rotation = Quaternion.Euler(
            0f,
            0f,
            Mathf.Atan2(worldPos.y - transform.position.y,
                worldPos.x - transform.position.x) * Mathf.Rad2Deg - 90);

    }

    /// <summary>
    /// Death happens only on trigger contact, so the colliders involved must raise trigger events.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        //Kill character if you're touching the tower OR a hand, using the OR states to destroy
        if (other.gameObject.tag.Equals("tower") || other.gameObject.tag.Equals("hand"))
        {
            kill();
        }
    }

    //Method to kill the character and launch gameover page and its values.
    void kill()
    {
        // A zero time scale stops physics and the scaled wait in UITimer, but Update still runs
        // for the R and M keys.
        Time.timeScale = 0f;                            //stops time
        gameover.SetActive(true);                       //activates gameover page
        dead = true;                                    //sets dead to true 
        gameovertext.text = "The Darkness took you!\n\n" +  //Lose message
                            "Time: " + uitimer.timer + " seconds" +  //version of show time/your time.
                            "\n\nPress R to restart" +
                            "\n\nPress M for main menu";

    }
}
