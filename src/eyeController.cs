using UnityEngine;

public class eyeController : MonoBehaviour
{
    public float speed;
    public int health = 5;

    private void OnTriggerEnter2D(Collider2D other)
    {
        //if hit by a bullet, destroy bullet and lose health
        if (other.gameObject.tag.Equals("bullet"))
        {
            Debug.Log("hit");
            Destroy(other.gameObject);
            health -= 1;
        }
        //If side of tower, destroy self
        if (other.gameObject.tag.Equals("tower"))
        {
            // Touching a tower removes the eye whatever health it has left.
            Destroy(this.gameObject);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Several hits in one frame can take health below zero. At 5, the eye takes five bullet
        // hits.
        if (health <= 0)
        {
            Destroy(this.gameObject);
        }
        
        //eyeball spins, making it look eyeballish 
        transform.Rotate(Vector3.back, speed);
    }
}
