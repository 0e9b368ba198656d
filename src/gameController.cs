using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


//Mainly controls the menu navigation in the main menu. 
public class gameController : MonoBehaviour
{
    public GameObject main;         //Primary page of the menu
    public GameObject help;         //Subpage with the help instructions
    public Text cleared;            //Score cleared text
    bool helped;                    //check for if the help function has been used
    // Start is called before the first frame update
    void Start()
    {
        // The game scene sets time scale to zero on death, so the menu must restore it.
        Time.timeScale = 1f;                //set time scale back to 1x speed
        main.SetActive(true);               //activates the main page
        help.SetActive(false);              //deactivates the help page
        helped = false;
    }

    // Update is called once per frame
    void Update()
    {
        //if space is pressed, start game
        if (Input.GetKeyDown("space"))
        {
            // The scene is loaded by name, so the name must match a scene in the build settings.
            SceneManager.LoadSceneAsync("GameScene");
        }
        //if q is pressed, quit out of game
        if (Input.GetKeyDown("q"))
        {
            // This has no effect in the editor. Only a built player quits.
            Application.Quit();
        }
        
        //if h is pressed, swap over to help page and inactivate the main page.
        if (Input.GetKeyDown("h"))
        {
            // The h and b keys only swap which page is visible, so pressing either one again keeps
            // the same state.
            help.SetActive(true);
            main.SetActive(false);
        }
        
        //if b is pressed, swap over to main page and inactivate help page
        if (Input.GetKeyDown("b"))
        {
            main.SetActive(true);
            help.SetActive(false);
        }
        
        //if c is pressed, clear the saved score
        if (Input.GetKeyDown("c"))
        {
            //Putting the saved score to 0
            PlayerPrefs.SetInt("hiScoreVal", 0);
            //Confirmation that it's been cleared
            cleared.text = "Score cleared";
        } 
        
    }
}
