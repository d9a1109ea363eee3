/*
 * Drives one enemy: each frame it pushes itself sideways toward the player, or away from the
 * nearest Explosive-tagged object when one is within 10 units, adds its own drag, downward force
 * and periodic jumps, and fires at the player when close. The GameManager found by tag supplies
 * death particles and the AllEnemies list that the enemy removes itself from. Health lives on the
 * linked Healthbar's HealthbarScript; DamageEnemy lowers it, and Update turns zero or less into
 * death, which leaves the body as a ragdoll and removes only this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    private GameObject GameManager;
    public GameObject Healthbar;
    private GameObject Player;
    public float speed = 200;
    private float TerminalVelocity = 10;
    private float AirResistance;
    private float EnemyRegainJumpTimer = 2f;
    private bool IsJump = false;
    private float ShootTimer = 2f;
    public GameObject GrenadePrefab;
    public GameObject BulletPrefab;
    public int EnemyVariant;
    /// <summary>
    /// Indexed by EnemyVariant in Start, so it needs an entry for each variant in use.
    /// </summary>
    public List<Color32> EnemyVariantColours;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = GameObject.FindGameObjectWithTag("GameManager");
        // The first delay is the reverse of the later cadence: variant 0 waits 2 seconds and then
        // fires every 1, while variant 1 waits 1 and then throws every 2.
        if (EnemyVariant == 0)
        {
            ShootTimer = 2f;
        } 
        if (EnemyVariant == 1)
        {
            ShootTimer = 1f;
            
        } 
        GetComponent<SpriteRenderer>().color = EnemyVariantColours[EnemyVariant];
    }

    // Update is called once per frame
    void Update()
    {
        // Until a Player-tagged object exists, movement and shooting are skipped for the frame;
        // the jump timer and the health check below still run.
        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        } else
        {        
            GameObject[] allExplosiveObjects = GameObject.FindGameObjectsWithTag("Explosive");
            GameObject NearestExplosiveObject = null;
            float NearestExplosiveObjDistance = 100000f;
            for (int g = 0; g < allExplosiveObjects.Length; g++)
            {
                Vector3 RelativeDistanceToExplosiveObj = this.transform.position - allExplosiveObjects[g].transform.position;
                if (RelativeDistanceToExplosiveObj.magnitude < NearestExplosiveObjDistance)
                {
                    NearestExplosiveObjDistance = RelativeDistanceToExplosiveObj.magnitude;
                    NearestExplosiveObject = allExplosiveObjects[g];
                }
            }
            Vector3 RelativeDistanceBetweenExplosive = new Vector3(100000f, 100000f); 
            if (NearestExplosiveObject != null)
            {
                RelativeDistanceBetweenExplosive = this.transform.position - NearestExplosiveObject.transform.position;
            }
            
            Vector3 RelativeDistanceBetweenPlayer = Player.transform.position - this.transform.position;
            if (RelativeDistanceBetweenPlayer.magnitude > 15f)
            {
                DestroyThisObject();
            }
            Vector2 MoveToPlayerForceDirection = new Vector2(RelativeDistanceBetweenPlayer.x, 0);
            // Within 10 units of an explosive, the push points away from it instead of toward the
            // player; only the x part is kept, so this force never steers vertically.
            if (RelativeDistanceBetweenExplosive.magnitude < 10f)
            {
                MoveToPlayerForceDirection = new Vector2(RelativeDistanceBetweenExplosive.x, 0);
            }
            transform.GetComponent<Rigidbody2D>().AddForce(MoveToPlayerForceDirection.normalized * Time.deltaTime * speed);

            // Drag grows with speed and frame time and is applied against the sign of the x
            // velocity; at speed 2 and 60 fps it is 2 × (1/60) × 240 = 8.
            AirResistance = this.GetComponent<Rigidbody2D>().velocity.magnitude * Time.deltaTime * 240;          
            if (AirResistance <= 0)
            {
                AirResistance = 0.05f;
            }

            if (this.GetComponent<Rigidbody2D>().velocity.x > 0)
            {
                this.GetComponent<Rigidbody2D>().AddForce(new Vector2(-AirResistance, 0));
            } 

            if (this.GetComponent<Rigidbody2D>().velocity.x < 0)
            {
                this.GetComponent<Rigidbody2D>().AddForce(new Vector2(AirResistance, 0));
            }

            if (this.GetComponent<Rigidbody2D>().velocity.magnitude < TerminalVelocity)
            {
                this.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -240 * Time.deltaTime));
            }

            if (RelativeDistanceBetweenPlayer.magnitude > 0.5f && !IsJump)
            {
                this.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 120));
                IsJump = true;
            }

            // The shot countdown only runs within 5 units, so a player who steps away pauses it
            // rather than resetting it.
            if (RelativeDistanceBetweenPlayer.magnitude < 5f)
            {
                ShootTimer -= Time.deltaTime;
            }

            if (ShootTimer <= 0)
            {
                if (EnemyVariant == 0)
                {
                    ShootTimer = 1f;
                    // Projectiles spawn 0.2 units from the enemy's centre toward the player and
                    // move at speed 5 in that direction.
                    GameObject NewBullet = Instantiate(BulletPrefab, RelativeDistanceBetweenPlayer.normalized*0.2f + this.transform.position, Quaternion.identity);
                    NewBullet.tag = "EnemyProjectile";
                    NewBullet.GetComponent<SimpleProjectileScript>().ProjectileDamage = 1f;
                    NewBullet.GetComponent<Rigidbody2D>().velocity = RelativeDistanceBetweenPlayer.normalized * 5f;
                }
                if (EnemyVariant == 1)
                {
                    ShootTimer = 2f;
                    GameObject NewGrenade = Instantiate(GrenadePrefab, RelativeDistanceBetweenPlayer.normalized * 0.2f + this.transform.position, Quaternion.identity);
                    NewGrenade.GetComponent<Rigidbody2D>().velocity = RelativeDistanceBetweenPlayer.normalized * 5f;
                }
            }
    }

        // A jump becomes available again 2 seconds after it starts, or at once on any collision.
        if (IsJump)
        {
            EnemyRegainJumpTimer -= Time.deltaTime;
        }

        if (EnemyRegainJumpTimer <= 0)
        {
            EnemyRegainJumpTimer = 2f;
            IsJump = false;
        }

        if (Healthbar.GetComponent<HealthbarScript>().Health <= 0)
        {
            this.GameManager.GetComponent<GameManager>().SpawnExplosionParticles(0.2f, this.transform.position);
            DestroyThisObject();
        }

    }

    /// <summary>
    /// Removes the enemy from GameManager's list first, then swaps its box collider for a capsule,
    /// hides the health bar with a zero scale, starts the RagdollTimer and destroys only this
    /// script, which leaves the GameObject in the scene.
    /// </summary>
    void DestroyThisObject()
    {
        this.GameManager.GetComponent<GameManager>().AllEnemies.Remove(this.gameObject);
        this.GameManager.GetComponent<GameManager>().RemoveAllEmptyIndexFromAllEnemiesList();
        Destroy(this.GetComponent<BoxCollider2D>());
        this.gameObject.AddComponent<CapsuleCollider2D>();
        Healthbar.transform.localScale = new Vector3(0, 0, 0);
        this.GetComponent<RagdollTimer>().EnableRagdollTimer();
        Destroy(this);
    }

    public void DamageEnemy(float amount)
    {
        Healthbar.GetComponent<HealthbarScript>().Health -= amount;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        EnemyRegainJumpTimer = 2f;
        IsJump = false;
    }
}
