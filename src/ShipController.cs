/*
 * Flies the player ship from input actions. Update only records dash presses and tints the sprite;
 * FixedUpdate applies dash, thrust with sideways grip and smoothed turning unless a stun is
 * counting down. A dash locks onto an asteroid ahead if one is found. Dash hits on enemies destroy
 * them and reward the Hub, other enemy hits stun the ship, and touching the Hub knocks the ship
 * back and costs the Hub 5 hp. Top speed rises once after speedBoostDelay seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class ShipController : MonoBehaviour
{   
    [Header("Movement")]
    [SerializeField] private float thrustPower = 15f;
    [SerializeField] private float reversePower = 6f;
    [SerializeField] private float maxSpeed = 8f;
    
    [Header("Rotation")]
    [SerializeField] private float rotationSpeed = 200f;
    [SerializeField] private float rotationSmoothTime = 0.1f;
    /// <summary>
    /// Velocity state that SmoothDamp carries between steps in HandleRotation, separate from the
    /// body's angular velocity.
    /// </summary>
    private float currentAngularVelocity; 
    
    [Header("Hub Collision")]
    [SerializeField] private float hubKnockbackSpeed = 12f;
    [SerializeField] private float hubBounceStunTime = 0.2f;
    
    [Header("Dash")]
    [SerializeField] private float dashSpeed = 25f;
    [SerializeField] private float dashDuration = 0.15f;
    /// <summary>
    /// After the dash burst ends, isDashing stays true this long, so contacts just after still
    /// count as dash hits.
    /// </summary>
    [SerializeField] private float dashCoyoteTime = 0.2f;
    /// <summary>
    /// The search circle sits searchDistance ahead of the nose with radius searchRadius; the
    /// defaults reach from 1 unit behind the ship to 7 ahead.
    /// </summary>
    [SerializeField] private float searchRadius = 4f;
    [SerializeField] private float searchDistance = 3f;
    [Header("Dash Target Assist")]
    [SerializeField] private LayerMask asteroidLayer;
    [Range(0f, 10f)] // Ползунок в инспекторе для удобства
    [Tooltip("0 - чистый космос (сильный занос), 10 - аркада (заноса нет)")]
    [SerializeField] private float gripPower = 3f; // Как быстро мы гасим дрифт (чем выше, тем стабильнее)
    
    [Header("Upgrades")]
    [SerializeField] private float speedBoostDelay = 90f; 
    [SerializeField] private float speedBoostAmount = 4f; 
    public AudioClip upgrade;
    
    private Rigidbody2D rb;
    private InputSystem_Actions controls;
    
    public bool IsThrusting { get; private set; }
    
    private float dashTimer;
    public bool isDashing { get; private set; }
    private float coyoteTimer;
    /// <summary>
    /// Set in Update and read in the next FixedUpdate, so a press on a frame without a physics step
    /// is not lost.
    /// </summary>
    private bool dashRequested;
    
    [field: Header("Stun")]
    public bool isStunned { get; private set; }
    private float stunTimer;
    public Hub hub;
    private bool hasSpeedBoost = false; 
    
    public SpriteRenderer spriteRenderer;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = 0f; 
        // Created in Awake because OnEnable, which enables the Ship map, runs right after it.
        controls = new InputSystem_Actions(); 
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    
    void Start()
    {
        StartCoroutine(SpeedBoostRoutine());
    }
    
    private IEnumerator SpeedBoostRoutine()
    {
        yield return new WaitForSeconds(speedBoostDelay);

        if (!hasSpeedBoost)
        {
            hasSpeedBoost = true;
            maxSpeed += speedBoostAmount; // Повышаем потолок скорости
            if (NotificationManager.Instance != null)
            {
                NotificationManager.Instance.ShowNotification("УЛУЧШЕНИЕ: <color=#55FF55>Турбо-двигатель!</color>\nМакс. скорость увеличена.");
                AudioManager.Instance.PlaySFX(upgrade, 0.8f);
            }
        }
    }

    void OnEnable()
    {
        controls.Ship.Enable();
    }

    void OnDisable()   
    {
        controls.Ship.Disable();
    }

    void Update()
    {
        if (!isStunned)
        {
            if (controls.Ship.Dash.WasPressedThisFrame())
            {
                dashRequested = true;
            }
        }
        
        if (isStunned)
        {
            // PingPong of Time.time * 10 takes the tint from white to red and back every 0.2
            // seconds.
            spriteRenderer.color = Color.Lerp(Color.white, Color.red, Mathf.PingPong(Time.time * 10f, 1f));
        }
        else
        {
            spriteRenderer.color = Color.white;
        }
    }

    void FixedUpdate()
    {
        if (isStunned)
        {
            stunTimer -= Time.fixedDeltaTime;
            
            // At a 0.02 second step the factor is 0.2, removing a fifth of the spin each step.
            rb.angularVelocity = Mathf.Lerp(rb.angularVelocity, 0f, Time.fixedDeltaTime * 10f);
            
            if (stunTimer <= 0)
            {
                isStunned = false;
            }
            // While stunned, no input, grip or speed cap applies, so a knockback velocity carries
            // the ship freely.
            return; 
        }
        
        HandleDashTimers();
        HandleThrust();
        HandleRotation();
    }
    
    public void ApplyStun(float duration)
    {
        isStunned = true;
        stunTimer = duration;
        // A stun also ends any dash and its grace period.
        isDashing = false;
        dashTimer = 0f;
        coyoteTimer = 0f;
    }

    private void HandleDashTimers()
    {
        // With defaults a dash keeps isDashing true for about 0.15 + 0.2 = 0.35 seconds, and any
        // request before then is dropped.
        if (dashRequested && !isDashing)
        {
            StartDash();
        }
        
        dashRequested = false;

        if (dashTimer > 0)
        {
            dashTimer -= Time.fixedDeltaTime;
            if (dashTimer <= 0)
            {
                coyoteTimer = dashCoyoteTime;
            }
        }
        else if (coyoteTimer > 0)
        {
            coyoteTimer -= Time.fixedDeltaTime;
            if (coyoteTimer <= 0)
            {
                isDashing = false;
            }
        }
    }

    private void StartDash()
    {
        isDashing = true;
        dashTimer = dashDuration;
        coyoteTimer = 0f;
        
        Vector2 direction = transform.up;
        
        // Returns one overlapping collider on asteroidLayer, not necessarily the nearest; with
        // none, the dash goes straight along the nose.
        Collider2D targetAsteroid = Physics2D.OverlapCircle(
            (Vector2)transform.position + (Vector2)transform.up * searchDistance, 
            searchRadius, 
            asteroidLayer
        );

        if (targetAsteroid != null)
        {
            direction = ((Vector2)targetAsteroid.transform.position - rb.position).normalized;
            
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
            rb.rotation = angle;
        }

        // Set once; HandleThrust skips its speed cap while dashing, so dashSpeed can exceed
        // maxSpeed.
        rb.linearVelocity = direction * dashSpeed; 
    }

    private void HandleThrust()
    {
        float verticalInput = controls.Ship.Thrust.ReadValue<float>();
        IsThrusting = Mathf.Abs(verticalInput) > 0.01f;
        
        if (!isDashing)
        {
            if (verticalInput > 0.01f)
            {
                rb.AddRelativeForce(Vector2.up * thrustPower * verticalInput, ForceMode2D.Force);
            }
            else if (verticalInput < -0.01f)
            {
                rb.AddRelativeForce(Vector2.down * reversePower * Mathf.Abs(verticalInput), ForceMode2D.Force);
            }

            // Component of velocity along the nose (transform.up).
            float velocityOnLocalY = Vector2.Dot(rb.linearVelocity, transform.up);
            // Keeps only forward and backward motion; the sideways part is the drift that grip
            // removes.
            Vector2 targetVelocity = transform.up * velocityOnLocalY;

            
            // The lerp factor is gripPower times the step: 3 at 0.02 seconds removes 6% of the
            // sideways motion per step, and 10 removes 20%.
            rb.linearVelocity = Vector2.Lerp(rb.linearVelocity, targetVelocity, gripPower * Time.fixedDeltaTime);

            if (rb.linearVelocity.magnitude > maxSpeed)
            {
                rb.linearVelocity = rb.linearVelocity.normalized * maxSpeed;
            }
        }
    }

    private void HandleRotation()
    {
        float rotationInput = controls.Ship.Rotate.ReadValue<float>();
        
        float targetAngularVelocity = rotationInput * rotationSpeed;

        // Eases the spin toward input times rotationSpeed over about rotationSmoothTime; full
        // input targets 200 degrees per second at defaults.
        rb.angularVelocity = Mathf.SmoothDamp(rb.angularVelocity, targetAngularVelocity, ref currentAngularVelocity, rotationSmoothTime);
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            // Comet is tested first because it derives from Asteroid, so the Asteroid test would
            // also match comets.
            if (isDashing && collision.gameObject.GetComponent<Comet>() != null)
            {
                TutorialHint hintScript = FindAnyObjectByType<TutorialHint>();
                if (hintScript != null)
                {
                    hintScript.HideHintImmediately();
                }
                // A dashed comet heals the Hub 10 hp while an asteroid gives 10 energy; GainHp and
                // GainEnergy drop the amount whole if it would pass 100.
                hub.GainHp(10);
                collision.gameObject.GetComponent<Comet>().DestroyAsteroid();
                if (HubUI.Instance != null)
                {
                    HubUI.Instance.SpawnFloatingTextAtPosition(worldPosition: collision.transform.position, delta: 10f, isEnergy: false);
                }
            }
            else if (isDashing && collision.gameObject.GetComponent<Asteroid>() != null)
            {
                TutorialHint hintScript = FindAnyObjectByType<TutorialHint>();
                if (hintScript != null)
                {
                    hintScript.HideHintImmediately();
                }
                hub.GainEnergy(10);
                collision.gameObject.GetComponent<Asteroid>().DestroyAsteroid();
                if (HubUI.Instance != null)
                {
                    HubUI.Instance.SpawnFloatingTextAtPosition(worldPosition: collision.transform.position, delta: 10f, isEnergy: true);
                }
            }
            else
            {
                Debug.Log("Stun");
                ApplyStun(1.4f);
            }
        }
        if (collision.gameObject.CompareTag("Hub") || collision.gameObject.GetComponent<Hub>() != null)
        {
            isDashing = false;
            dashTimer = 0f;
            coyoteTimer = 0f;

            Vector2 bounceDirection = collision.contacts[0].normal;
            
            // A zero contact normal falls back to the direction from the Hub's centre to the
            // ship's.
            if (bounceDirection == Vector2.zero)
            {
                bounceDirection = ((Vector2)transform.position - (Vector2)collision.transform.position).normalized;
            }
            
            // The knockback replaces velocity, and the stun that follows skips grip and the speed
            // cap, so the bounce is not damped at once.
            rb.linearVelocity = bounceDirection * hubKnockbackSpeed;
            
            ApplyStun(hubBounceStunTime); 
            
            // Requires a Hub component. Each bounce costs the Hub 5 hp.
            collision.gameObject.GetComponent<Hub>().TakeDamage(5);
            if (HubUI.Instance != null)
            {
                HubUI.Instance.SpawnFloatingTextAtPosition(worldPosition: transform.position, delta: -5f, isEnergy: false);
            }
            Debug.Log("Бум! Корабль отскочил от Hub'а.");
        }
    }
}
