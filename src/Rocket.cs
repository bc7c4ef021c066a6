/*
 * Flies one missile along a quadratic curve from its spawn point toward (0, 1), then applies
 * capped damage and coins when it touches the planet. Start picks the curve and the damage, Update
 * moves the rocket along the curve each frame, and the trigger handler settles the hit and removes
 * the rocket.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
    public bool specialRocket;
    public float duration = 3;
    public float damageModifier = 1;
    public float destructionRadius = .7f;
    public Color color;
    float currentDuration;

    Vector3 startPos;
    Vector3 endPos;
    Vector3 cp;

    public GameObject explosionPrefab;

    float damage;

    void Start()
    {
        startPos = transform.position;
        endPos = new Vector3(0, 1f, 0);
        if (!specialRocket)
        {
            // Plain rockets get a random flight time so their arrival times vary; special rockets
            // keep their set duration.
            duration = Random.Range(2.5f, 3.5f);
        }
        // A spawn far to the side bends the path with a random control-point height; otherwise the
        // control point's horizontal offset is randomized.
        if (Mathf.Abs(startPos.x) > 3.1f)
        {
            cp = new Vector3(startPos.x / 2, Random.Range(startPos.y, -startPos.y), 0);
        }
        else
        {
            cp = new Vector3(Random.Range(startPos.x, -startPos.x), startPos.y / 2, 0);
        }
        damage = Upgrades._instance.missileDamage * damageModifier;
    }

    void Update()
    {
        // t is not clamped, so once the duration has passed the same curve keeps extending past
        // the end point.
        transform.position = CalculateBezierPoint(currentDuration / duration, startPos, endPos, cp);
        currentDuration += Time.deltaTime;    
    }

    Vector3 CalculateBezierPoint(float t, Vector3 startPosition, Vector3 endPosition, Vector3 controlPoint)
    {
        //B(t) = (1 - t)^2 * P0 + 2 * (1 - t) * t * P1 + t^2 * P2, 0 < t < 1

        float u = 1 - t;
        float uu = u * u;
        Vector3 p = uu * startPosition;
        p += 2 * u * t * controlPoint;
        p += t * t * endPosition;

        // This runs before the new position is assigned, so it aims from the last position to the
        // next point; subtracting 90 turns the sprite's up axis along the direction of travel.
        transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(p.y - transform.position.y, p.x - transform.position.x) * Mathf.Rad2Deg - 90);
        
            return p;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Planet")
        {
            if (!specialRocket)
            {
                // The cap equals maxHp × secondsToSpawnMissile / 20; with 790 health and 2.2
                // seconds, a plain hit takes at most 86.9, and the coin cap below is half that.
                LevelManager._instance.currentPlanet.currentHp -= Mathf.Min(damage, LevelManager._instance.currentPlanet.maxHp / 20 / (1f / Upgrades._instance.secondsToSpawnMissile));
                CurrencyManager._instance.AddCoins(Mathf.Min(damage, LevelManager._instance.currentPlanet.maxHp / 40 / (1f / Upgrades._instance.secondsToSpawnMissile)));
            }
            else
            {
                LevelManager._instance.currentPlanet.currentHp -= Mathf.Min(damage, LevelManager._instance.currentPlanet.maxHp / 3f);
                CurrencyManager._instance.AddCoins(Mathf.Min(damage, LevelManager._instance.currentPlanet.maxHp / 3f));
            }

            if (explosionPrefab != null)
            {
                GameObject go = Instantiate(explosionPrefab, transform.parent);
                go.transform.position = transform.position;
            }

            // The floating label shows the uncapped damage.
            ClickAnimation.SetText(transform, (int)damage, color);

            // Holes are carved only while the planet's accumulated destructible damage stays below
            // 3500.
            if (LevelManager._instance.currentPlanet.GetComponent<Destructible2D.D2dDestructible>().Damage < 3500)
            {
                RocketSpawner._instance.CreateDestroyEffect(transform.position, destructionRadius);
            }           

            Destroy(gameObject);
        }
    }    
}
