using UnityEngine;

/// <summary>
/// After EnableRagdollTimer, the object falls freely and is destroyed once 20 seconds have run out.
/// </summary>
public class RagdollTimer : MonoBehaviour
{
    public bool HasEnabledRagdollTimer = false;
    private GameObject GameManager;
    private float TheRagdollTimer = 20f;

    void Start()
    {

    }

    public void EnableRagdollTimer() //make the ragdoll fall down and enable ragdoll behaviour
    {
        HasEnabledRagdollTimer = true;
        // Lifting all constraints lets the body rotate and tumble.
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        GetComponent<Rigidbody2D>().gravityScale = 1f;
    }

    void Update()
    {
        if (GameManager == null) //gamemanager is looked up lazily, it may not be found yet
        {
            GameManager = GameObject.FindGameObjectWithTag("GameManager");
        }

        if (HasEnabledRagdollTimer)
        {
            TheRagdollTimer -= Time.deltaTime;
            
            if (TheRagdollTimer <= 0f)
            {
                // Destroy takes effect at the end of the frame, so the liquid check below still
                // runs once.
                Destroy(gameObject);
            }
            
            // Buoyancy here is 840, twice the player's. The angular drag set in liquid is never
            // reset.
            if (GameManager.GetComponent<GameManager>().IsInLiquid(transform.position) && GetComponent<Rigidbody2D>().velocity.y < 1) //lets swim a little you lava zombie things
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 840f * Time.deltaTime));
                GetComponent<Rigidbody2D>().angularDrag = 1f;
            }
        }
    }
}
