/*
 * Moves the body toward the Hub found at load, at a fixed speed and with a random spin. On
 * touching an object tagged Hub, it deals its damage, gives the Hub 5 energy and removes itself.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    [SerializeField] public float speed;
    public int damage;
    private Rigidbody2D rb;
    private Hub hub;
    
    /// <summary>
    /// Cleared before a Hub hit, so DestroyAsteroid removes the object without going through Split.
    /// </summary>
    protected bool isSplitting = true;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        hub = FindAnyObjectByType<Hub>();
    }
    
    void Start()
    {
        if (hub != null)
        {
            Launch();
        }
        else
        {
            Debug.LogWarning("Hub не найден на сцене!");
        }
    }

    public void Launch()
    {
        Vector2 dir = ((Vector2)hub.transform.position - rb.position).normalized;
        
        rb.linearVelocity = dir * speed;

        // The integer overload excludes the upper bound, so the spin is 15 to 29 degrees per
        // second, negated half the time.
        float rotationSpeed = Random.Range(15, 30);
        if (Random.value > 0.5f) rotationSpeed *= -1f;
        
        rb.angularVelocity = rotationSpeed;
    }

    public void DestroyAsteroid()
    {
        if (isSplitting) Split();
        else Destroy(gameObject);
    }

    private void Split()
    {
        Debug.Log("Split");
        Destroy(gameObject);
    }
    
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Hub")
        {
            other.gameObject.GetComponent<Hub>().TakeDamage(damage);
            other.gameObject.GetComponent<Hub>().GainEnergy(5);
            isSplitting = false;
            DestroyAsteroid();
        }
    }
}
