/*
 * Counts down one second from creation and then explodes through the GameManager found by tag: a
 * 0.5 second camera shake, distance-scaled damage to the player and enemies, removal of tiles of
 * hardness up to 1 in the 3×3 cells around it, and 0.4 seconds of particles, before it destroys
 * itself.
 */
using UnityEngine;

public class GrenadeScript : MonoBehaviour
{

    private GameObject GameManager;
    float BombTimer = 1;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = GameObject.FindGameObjectWithTag("GameManager");
    }

    // Update is called once per frame
    void Update()
    {

        BombTimer -= Time.deltaTime;
        if (BombTimer <= 0)
        {
            GameManager.GetComponent<GameManager>().ExplosionShake(new Vector2(this.transform.position.x,this.transform.position.y), 0.5f);
            GameManager.GetComponent<GameManager>().ExplosionDamagePlayer(new Vector2(this.transform.position.x, this.transform.position.y));
            GameManager.GetComponent<GameManager>().ExplosionDamageEnemies(new Vector2(this.transform.position.x, this.transform.position.y));
            GameManager.GetComponent<GameManager>().TryDestroyClosestTiles(this.transform.position, 1f);
            GameManager.GetComponent<GameManager>().SpawnExplosionParticles(0.4f, transform.position);
            Destroy(this.gameObject);
        }
    }
}
