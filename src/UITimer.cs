using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Timer Object
public class UITimer : MonoBehaviour
{
    public int timer = 0;       //Integer version of the timer object
    public Text display;        //Text version to display to user

    // Start is called before the first frame update
    void Start()
    {
        // The coroutine is started by its string name, so the name must match the method exactly.
        StartCoroutine("addtime");      //Starts counting
        //sets back to normal time
        Time.timeScale = 1f;
    }

    // Update is called once per frame
    void Update()
    {
        //display(visual) version of the timer
        display.text = "" + timer;
    }

    //Timer counter is very barebones
    IEnumerator addtime()
    {
        while (true)
        {
            // The wait uses scaled time, so counting stops at zero time scale, which freezes the
            // time shown after death.
            yield return new WaitForSeconds(1);
            timer++;
        }
    }
}
