using UnityEngine;

public class ExplosionParticlesScript : MonoBehaviour
{
    public float DestroyTimer = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // SpawnExplosionParticles sets this right after Instantiate, before the first Update, so
        // its Duration replaces the 0.5 default.
        DestroyTimer -= Time.deltaTime;
        if (DestroyTimer <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
