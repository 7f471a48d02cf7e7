using UnityEngine;

public class Rocket : MonoBehaviour
{
    [SerializeField] private float speed = 12f;
    [SerializeField] private float rotationSpeed = 360f; // Угловая скорость (градусов/сек)
    [SerializeField] private float lifetime = 5f;

    private Transform target;
    private Rigidbody2D rb;

    void Start()
    {
        // Start runs before the first FixedUpdate, so rb is ready in time.
        rb = GetComponent<Rigidbody2D>();
        // Удаляем ракету через N секунд, если она никуда не попала
        Destroy(gameObject, lifetime);
    }

    public void SetTarget(Transform newTarget)
    {
        // Works right after Instantiate, before Start has run.
        target = newTarget;
    }

    void FixedUpdate()
    {
        // Also covers a target destroyed elsewhere, since a destroyed Transform compares equal to
        // null. The rocket then flies straight until its lifetime ends.
        if (target == null)
        {
            // Если цель пропала, летим просто по прямой
            rb.linearVelocity = transform.up * speed;
            return;
        }

        // 1. Находим направление к цели
        Vector2 directionToTarget = (target.position - transform.position).normalized;

        // 2. Находим угол, при котором наш "нос" смотрит точно на цель
        float targetAngle = Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg - 90f;

        // 3. Плавно поворачиваемся к этому углу
        float newAngle = Mathf.MoveTowardsAngle(rb.rotation, targetAngle, rotationSpeed * Time.fixedDeltaTime);
        // MoveTowardsAngle takes the short way round: at 360°/s and 0.02 s steps the rocket turns
        // at most 7.2° per step.
        rb.MoveRotation(newAngle);

        // 4. Летим вперед по нашей текущей оси
        rb.linearVelocity = transform.up * speed;
    }

    // Столкновение с врагом
    void OnTriggerEnter2D(Collider2D other)
    {
        // Only trigger contacts reach here. Other objects are ignored and the rocket keeps flying.
        if (other.CompareTag("Asteroid") || other.GetComponent<Asteroid>() != null)
        {
            Asteroid asteroid = other.GetComponent<Asteroid>();
            if (asteroid != null)
            {
                // Goes through DestroyAsteroid, so the asteroid's isSplitting decides what
                // happens.
                asteroid.DestroyAsteroid();
            }
            Destroy(gameObject); // Уничтожаем ракету при попадании
        }
    }
}
