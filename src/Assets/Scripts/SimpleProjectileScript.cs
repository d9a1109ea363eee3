/*
 * Handles a projectile that expires after two seconds or on its first collision, damaging an enemy
 * or the player depending on its own tag. In both cases it sets the tile beneath it on fire
 * through the GameManager, refreshes that tile, spawns explosion particles and destroys itself.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class SimpleProjectileScript : MonoBehaviour
{
    private GameObject GameManager;
    private float DestroyTimer = 2f;
    public float ProjectileDamage = 35f;

    void Start()
    {
        GameManager = GameObject.FindGameObjectWithTag("GameManager");
    }

    private void DestroyThis()
    {
        Vector3Int cellPosition = GameManager.GetComponent<GameManager>().TileMap.GetComponent<Tilemap>().WorldToCell(transform.position);
        // The strict bounds skip column and row zero and any cell at or past Width or Height
        // before BlockArrays is indexed.
        if (cellPosition.x > 0 && cellPosition.x < GameManager.GetComponent<GameManager>().Width && cellPosition.y > 0 && cellPosition.y < GameManager.GetComponent<GameManager>().Height)
        {
            GameManager.GetComponent<GameManager>().BlockArrays[cellPosition.x].Blocks[cellPosition.y].SetIsOnFire(true); 
            GameManager.GetComponent<GameManager>().UpdateTile(GameManager.GetComponent<GameManager>().BlockArrays, cellPosition.x, cellPosition.y);
        }

        GameManager.GetComponent<GameManager>().SpawnExplosionParticles(0.5f, transform.position);
        Destroy(gameObject);
    }

    void Update()
    {
        DestroyTimer -= Time.deltaTime;
        
        if (DestroyTimer <= 0f)
        {
            DestroyThis();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Damage goes only to the opposite side: player shots hit tagged enemies and enemy shots
        // hit the tagged player, while targets without the script take none.
        if (tag == "PlayerProjectile" && collision.gameObject.tag == "Enemy")
        {
            if (collision.gameObject.GetComponent<EnemyScript>())
            {
                collision.gameObject.GetComponent<EnemyScript>().DamageEnemy(ProjectileDamage);
            }
        }

        if (tag == "EnemyProjectile" && collision.gameObject.tag == "Player")
        {
            if (collision.gameObject.GetComponent<PlayerScript>())
            {
                collision.gameObject.GetComponent<PlayerScript>().DamagePlayer(ProjectileDamage);
            }
        }

        DestroyThis();
    }
}
