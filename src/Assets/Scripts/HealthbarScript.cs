/*
 * Draws the bar width and a "Health / MaxHealth" label each frame and clamps Health to zero
 * through MaxHealth; other scripts change Health directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthbarScript : MonoBehaviour
{
    public GameObject HealthbarBack;
    public GameObject HealthbarFront;
    public Text HealthText;
    public float Health;
    public float MaxHealth;

    void Start()
    {
        
    }

    void Update()
    {
        HealthbarFront.GetComponent<RawImage>().transform.localScale = new Vector3(Health / MaxHealth, 1f, 1f);
        HealthText.text = Health + " / " + MaxHealth;

        // Clamping runs after drawing, so an out-of-range value shows for one frame.
        if (Health <= 0)
        {
            Health = 0;
        }

        if (Health >= MaxHealth)
        {
            Health = MaxHealth;
        }
    }
}
