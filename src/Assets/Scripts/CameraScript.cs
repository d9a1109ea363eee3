/*
 * Positions the camera every frame from the player: it normally follows the player's x and y,
 * nudged toward the mouse cursor, and snaps straight there. After SetCameraShakeTimer is called,
 * Update instead lerps toward a fresh random point around that position each frame until the shake
 * timer runs out. While the player's RagdollTimer reports HasEnabledRagdollTimer, the camera
 * centres exactly on the player and the shake timer stops counting down.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public GameObject PlayerGameobject;
    public float CameraDirectionOffset = 0.1f;
    public bool IsCameraShake = false; 
    private float CameraShakeMagnitude = 0.2f;
    private float CameraShakeSpeed = 0.2f;
    private float CameraShakeTimer = 0.8f;
    private Vector3 TargetCamShakePos;
    private Vector3 ProperCameraPosition;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void SetTargetCamShakePos()
    {
        Vector3 ShakeOffset = new Vector3(Random.Range(-CameraShakeMagnitude, CameraShakeMagnitude),Random.Range(-CameraShakeMagnitude, CameraShakeMagnitude),-10);
        TargetCamShakePos = ShakeOffset + GetProperCameraPosition();
    }

    /// <summary>
    /// The mouse world point is taken relative to this camera's position and scaled by
    /// CameraDirectionOffset; with the default 0.1, a cursor 5 units right of the camera puts the
    /// camera 0.5 units right of the player.
    /// </summary>
    Vector3 GetProperCameraPosition()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = Camera.main.nearClipPlane;
        Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePos) - transform.position;
        Vector3 CameraPos = new Vector3(PlayerGameobject.transform.position.x + mouseWorldPos.x * CameraDirectionOffset, PlayerGameobject.transform.position.y + mouseWorldPos.y * CameraDirectionOffset, -10);
        return CameraPos;
    }

    /// <summary>
    /// Magnitude sets the random offset range on x and y, and Speed is the Lerp fraction used each
    /// frame, so 0.2 covers a fifth of the remaining distance per frame.
    /// </summary>
    public void SetCameraShakeTimer(float Duration, float Magnitude, float Speed)
    {
        CameraShakeTimer = Duration;
        CameraShakeMagnitude = Magnitude;
        CameraShakeSpeed = Speed;
        IsCameraShake = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerGameobject != null)
        {
            if (!PlayerGameobject.GetComponent<RagdollTimer>().HasEnabledRagdollTimer)
            {
                ProperCameraPosition = GetProperCameraPosition();
                if (!IsCameraShake)
                {
                    this.transform.position = ProperCameraPosition;
                }
                else
                {
                    SetTargetCamShakePos();
                    if ((this.transform.position-TargetCamShakePos).magnitude > 0.1f)
                    {
                        this.transform.position = Vector3.Lerp(this.transform.position, TargetCamShakePos, CameraShakeSpeed);
                    }
                    else
                    {
                        SetTargetCamShakePos();
                    }
                    CameraShakeTimer -= Time.deltaTime;
                }
                // The timer only decreases while shaking, so the default 0.8 keeps this false
                // until a shake starts.
                if (CameraShakeTimer <= 0)
                {
                    IsCameraShake = false;
                }
            }
            else
            {
                this.transform.position = new Vector3(PlayerGameobject.transform.position.x, PlayerGameobject.transform.position.y, -10);
            }
            
        }
    }
}
