/*
 * Slides the player's ship sideways under a held pointer and fires bullets on taps, planet clicks
 * and a fire-rate timer. All three shot sources share one shootTimer. Shoot refuses shots less
 * than 0.05 seconds apart and resets the timer, so any manual shot also delays the next automatic
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Ship : MonoBehaviour
{
    public static Ship _instance;
    public GameObject bulletPrefab;
    public Transform fireTransform;


    float autoShootTimer;
    float shootTimer;
    float offsetX;
    public float xPosLimit;

    float touchTimer;

    float minTimeBetweenTwoShoots = 0.05f;


    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        shootTimer += Time.deltaTime;

        autoShootTimer += Time.deltaTime;


        HandleMovement();

        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            Shoot();
        }

        AutoShoot();
    }

    void HandleMovement()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 pos = Input.mousePosition;
            // Records how far the ship sits from the pointer's mapped position, so dragging moves
            // the ship relative to where the touch began instead of jumping.
            offsetX = transform.localPosition.x - Mathf.Lerp(-xPosLimit,xPosLimit, pos.x / Screen.width);
            touchTimer = 0;
        }
        if (Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            touchTimer += Time.deltaTime;

            // Holds shorter than 0.2 seconds count as taps and leave the ship where it is.
            if(touchTimer < 0.2f)
            {
                return;
            }

            Vector2 pos = Input.mousePosition;
            float x = pos.x / Screen.width;

            float posX = Mathf.Lerp(-xPosLimit, xPosLimit, x);
            // Screen x maps linearly onto ±xPosLimit, the offset is added and the sum is scaled by
            // 1.5 before clamping; with a limit of 2, no offset and the pointer at three quarters
            // of the width, the target is 1.5.
            posX = Mathf.Clamp((posX + offsetX)*1.5f, -xPosLimit, xPosLimit);

            
            // Eases toward the target each frame instead of snapping to it.
            transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x, posX, Time.deltaTime*4), transform.localPosition.y, transform.localPosition.z);
        }
    }

    void AutoShoot()
    {
        if (shootTimer > Upgrades._instance.secondsToShoot && !RocketSpawner._instance.isPaused)
        {
            Shoot();
            shootTimer = 0;
        }
    }

   public void Shoot()
    {
        if (shootTimer < minTimeBetweenTwoShoots)
        {
            return;
        }

        shootTimer = 0;
        CreateBullet();
    }

    void CreateBullet()
    {
        GameObject go;
        // The selected shop ship's bullet replaces the default one.
        if(ShipShop._instance.currentShip.bulletPrefab != null)
        {
            go = Instantiate(ShipShop._instance.currentShip.bulletPrefab);
        }
        else
        {
            go = Instantiate(bulletPrefab);
        }

        // The bullet is parented beside the ship, its scale is reset, and it is placed at the fire
        // point's world position.
        go.transform.SetParent(transform.parent);
        go.transform.localScale = Vector3.one;
        go.transform.position = fireTransform.position;
    }
}
