/*
 * Variant of Asteroid that launches straight at the Hub already in Awake, turns its up axis along
 * its course without spin, and on a Hub hit deals damage but drains 5 Hub energy.
 */
using UnityEngine;

public class Comet : Asteroid
{
    private Rigidbody2D rb;
    private Hub hub;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        hub = FindAnyObjectByType<Hub>();

        if (hub != null)
        {
            Launch();
        }
        else
        {
            Debug.LogWarning("Hub не найден на сцене!");
        }
    }

    // Hides Asteroid's Start: the comet is already launched, and the base hub and rb stay unset.
    void Start()
    {
    }

    private void Launch()
    {
        Vector2 dir = ((Vector2)hub.transform.position - rb.position).normalized;
        rb.linearVelocity = dir * speed;

        // Atan2 measures from the x axis, so subtracting 90 makes the up axis face dir, e.g. dir
        // (0,1) gives 90 - 90 = 0.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
        rb.rotation = angle;
    }
    
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Hub")
        {
            other.gameObject.GetComponent<Hub>().TakeDamage(damage);
            other.gameObject.GetComponent<Hub>().GainEnergy(-5);
            isSplitting = false;
            DestroyAsteroid();
        }
    }
}
