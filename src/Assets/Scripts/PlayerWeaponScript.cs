/*
 * Keeps a weapon object near the player, on the side facing the mouse, with its up axis pointing
 * away from the cursor. A left click fires a projectile and a right click throws a grenade. Once
 * the player's RagdollTimer is enabled, the weapon becomes a falling physics object with the
 * player's velocity and removes this script.
 */
using UnityEngine;

public class PlayerWeaponScript : MonoBehaviour
{
    public GameObject PlayerGameobject;
    public GameObject GrenadePrefab;
    public GameObject ProjectilePrefab;

    void Start()
    {
        
    }

    private void DoRagdollProcedure()
    {
        gameObject.AddComponent<BoxCollider2D>();
        GetComponent<Rigidbody2D>().gravityScale = 1f;
        GetComponent<Rigidbody2D>().velocity = PlayerGameobject.GetComponent<Rigidbody2D>().velocity;
        Destroy(this);
    }

    void Update()
    {
        Vector3 mousePosition = Input.mousePosition;
        mousePosition.z = Camera.main.nearClipPlane;
        Vector3 mouseToWorldLocation = Camera.main.ScreenToWorldPoint(mousePosition);
        mouseToWorldLocation = new Vector3(mouseToWorldLocation.x, mouseToWorldLocation.y, 0f);
        // Up points from the cursor to the weapon, so shots moving along negative up head toward
        // the cursor.
        Vector3 DistanceFromMouse = transform.position - mouseToWorldLocation;
        transform.up = DistanceFromMouse.normalized;

        Vector3 MouseFromPlayer = PlayerGameobject.transform.position - mouseToWorldLocation;
        // The offset grows with cursor distance: a cursor 8 units away puts the weapon 0.4 units
        // from the player, toward it.
        transform.position = PlayerGameobject.transform.position + (MouseFromPlayer.normalized * (-0.4f * (MouseFromPlayer.magnitude / 8f)));

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 spawningLocation = transform.position - (transform.up * 0.4f);
            GameObject instance = Instantiate(ProjectilePrefab, spawningLocation, Quaternion.identity);
            // SimpleProjectileScript reads this tag, so this shot damages only enemies.
            instance.tag = "PlayerProjectile";
            instance.transform.up = transform.up;
            instance.GetComponent<Rigidbody2D>().velocity = -(transform.up * 5f);
        }

        if (Input.GetMouseButtonDown(1))
        {
            Vector3 spawningLocation = transform.position - (transform.up * 0.5f);
            GameObject instance = Instantiate(GrenadePrefab, spawningLocation, Quaternion.identity);
            instance.transform.up = transform.up;
            instance.GetComponent<Rigidbody2D>().velocity = -(transform.up * 5f);
        }

        if (PlayerGameobject.GetComponent<RagdollTimer>().HasEnabledRagdollTimer)
        {
            DoRagdollProcedure();
        }
    }
}
