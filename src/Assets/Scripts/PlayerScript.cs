/*
 * Moves a 2D player body from input each frame, with drag, a jump, a mana-fuelled hover, extra
 * gravity and buoyancy. It also drains or refills the mana, oxygen and health bars through their
 * HealthbarScript components. A jump sets IsJump until any collision clears it. While oxygen is
 * empty, health drops by 20 each second. Pressing G hands the body to RagdollTimer and removes
 * this script.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    private GameObject GameManager;
    public GameObject Healthbar;
    public GameObject ManaHealthbar;
    public GameObject OxygenHealthbar;
    public GameObject HoverParticleObject;
    private float Horizontal;
    private float Vertical;
    private bool IsJump;
    private bool HasReleasedJumpForHover;
    private bool IsHover;
    /// <summary>
    /// Seconds until the next 20-point drowning hit; it counts down only while oxygen is empty and
    /// keeps its progress when oxygen refills.
    /// </summary>
    private float DrownTimer = 1f;
    private float AirResistance = 0.1f;
    private float TerminalVelocity = 10f;

    void Start()
    {
        GameManager = GameObject.FindGameObjectWithTag("GameManager");
    }

    public void DamagePlayer(float amount)
    {
        Healthbar.GetComponent<HealthbarScript>().Health -= amount;
    }

    void Update()
    {
        Horizontal = Input.GetAxis("Horizontal");
        Vertical = Input.GetAxis("Vertical");
        // Drag grows with speed and frame time: at speed 5 and deltaTime 0.0167 it is 5 × 0.0167 ×
        // 240 ≈ 20.
        AirResistance = GetComponent<Rigidbody2D>().velocity.magnitude * Time.deltaTime * 240f;

        if (AirResistance <= 0f)
        {
            AirResistance = 0.1f;
        }

        if (GetComponent<Rigidbody2D>().velocity.x > 0f)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(-AirResistance, 0f)); //send force to go backwards
        }

        if (GetComponent<Rigidbody2D>().velocity.x < 0f)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(AirResistance, 0f));
        }

        GetComponent<Rigidbody2D>().AddForce(new Vector2(Horizontal * Time.deltaTime * 700f, 0f));
        
        if (Vertical < 0f) //accellerate je naar de grond
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, Vertical * Time.deltaTime * 200f));
        }

        // The upward impulse fires once per airborne period because IsJump blocks repeats until a
        // collision.
        if (Input.GetAxis("Jump") > 0f && !IsJump)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 120f));
            IsJump = true;
        }

        // To hover, the jump key must be released after the jump and pressed again; on the ground
        // the flag resets and mana refills at 120 per second.
        if (IsJump)
        {
            if (Input.GetAxis("Jump") <= 0f)
            {
                HasReleasedJumpForHover = true;
            }
        }
        else
        {
            HasReleasedJumpForHover = false;
            ManaHealthbar.GetComponent<HealthbarScript>().Health += Time.deltaTime * 120f;
        }

        IsHover = false;

        // Hover needs more than 0.5 mana and drains it at 42 per second.
        if (HasReleasedJumpForHover && Input.GetAxis("Jump") > 0f && ManaHealthbar.GetComponent<HealthbarScript>().Health > 0.5f) //hover jet pack
        {
            IsHover = true;
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 270f * Time.deltaTime));
            ManaHealthbar.GetComponent<HealthbarScript>().Health -= Time.deltaTime * 42f;
        }

        HoverParticleObject.SetActive(IsHover);

        // Gravity is added only below TerminalVelocity, measured as total speed in any direction.
        if (GetComponent<Rigidbody2D>().velocity.magnitude < TerminalVelocity)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, -240f * Time.deltaTime));
        }

        // In liquid the body is pushed up only while rising slower than 1, and oxygen drains at 12
        // per second; out of liquid oxygen refills at 60.
        if (GameManager.GetComponent<GameManager>().IsInLiquid(transform.position))
        {
            if (GetComponent<Rigidbody2D>().velocity.y < 1)
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 420f * Time.deltaTime));
            }

            OxygenHealthbar.GetComponent<HealthbarScript>().Health -= Time.deltaTime * 12f;
        }
        else
        {
            OxygenHealthbar.GetComponent<HealthbarScript>().Health += Time.deltaTime * 60f;
        }

        if (OxygenHealthbar.GetComponent<HealthbarScript>().Health <= 0f)
        {
            DrownTimer -= Time.deltaTime;
        }

        if (DrownTimer <= 0f)
        {
            DrownTimer = 1f;
            Healthbar.GetComponent<HealthbarScript>().Health -= 20f;
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            Healthbar.GetComponent<HealthbarScript>().Health += 10f;
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            OnRagdollStart();
        }
    }

    /// <summary>
    /// PlayerWeaponScript watches the flag that EnableRagdollTimer sets; destroying this script
    /// last ends all input handling.
    /// </summary>
    private void OnRagdollStart() //do ragdoll procedure
    {
        GetComponent<RagdollTimer>().EnableRagdollTimer();
        Destroy(GetComponent<BoxCollider2D>());
        gameObject.AddComponent<CapsuleCollider2D>();
        Destroy(this);
    }

    /// <summary>
    /// Any contact, including a wall, counts as landing, re-enabling the jump and clearing the
    /// hover flag.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        IsJump = false;
    }
}
