/*
 * Keeps a turret hidden until unlockTime seconds pass, then reveals it with an effect, a sound and
 * a notice. From then on, every fireInterval seconds it launches a homing rocket at a randomly
 * picked asteroid on or near the camera view. Only the unlock coroutine starts the fire loop, so
 * no rocket spawns before unlock. A shot is skipped while GameManager reports the round inactive,
 * when there is no main camera, or when no asteroid qualifies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoTurret : MonoBehaviour
{
    [Header("Разблокировка улучшения")]
    [SerializeField] private float unlockTime = 30f;
    
    [SerializeField] private GameObject turretVisual;
    [SerializeField] private ParticleSystem unlockEffect;
    [SerializeField] public AudioClip upgrade;
    
    private bool isUnlocked = false;

    [Header("Настройки стрельбы")]
    [SerializeField] private float fireInterval = 3f;
    [SerializeField] private GameObject rocketPrefab;
    [SerializeField] private float spawnOffset = 1f;

    void Start()
    {
        if (turretVisual != null)
        {
            turretVisual.SetActive(false);
        }
        
        StartCoroutine(UnlockRoutine());
    }

    private IEnumerator UnlockRoutine()
    {
        yield return new WaitForSeconds(unlockTime);

        isUnlocked = true;
        
        if (turretVisual != null)
        {
            turretVisual.SetActive(true);
        }

        if (unlockEffect != null)
        {
            unlockEffect.Play();
        }
        
        AudioManager.Instance.PlaySFX(upgrade, 0.8f);
        if (NotificationManager.Instance != null)
        {
            NotificationManager.Instance.ShowNotification("УЛУЧШЕНИЕ: <color=#FFAA00>Авто-турель!</color>\nРаз в 3.5 секунды выпускается ракета!.");
        }
        
        StartCoroutine(AutoFireRoutine());
    }

    private IEnumerator AutoFireRoutine()
    {
        // Loops for the life of the coroutine; game-over state is checked on each shot rather than
        // ending the loop.
        while (true)
        {
            yield return new WaitForSeconds(fireInterval);
            TryShoot();
        }
    }

    private void TryShoot()
    {
        if (GameManager.Instance != null && !GameManager.Instance.isGameActive) 
            return;

        Camera mainCam = Camera.main;
        if (mainCam == null) return;

        Asteroid[] allAsteroids = FindObjectsByType<Asteroid>(FindObjectsSortMode.None);
        List<Asteroid> visibleAsteroids = new List<Asteroid>();

        foreach (Asteroid asteroid in allAsteroids)
        {
            Vector3 viewportPos = mainCam.WorldToViewportPoint(asteroid.transform.position);
            
            // Viewport coordinates span 0..1 across the screen, so the margin also accepts
            // asteroids just off-screen, e.g. x = -0.05 passes while x = -0.2 does not.
            float margin = 0.1f; 
            
            // z > 0 rejects positions behind the camera.
            if (viewportPos.x >= -margin && viewportPos.x <= 1 + margin &&
                viewportPos.y >= -margin && viewportPos.y <= 1 + margin &&
                viewportPos.z > 0)
            {
                visibleAsteroids.Add(asteroid);
            }
        }

        if (visibleAsteroids.Count == 0)
        {
            return;
        }

        // The integer overload excludes Count, so every index from 0 to Count - 1 can be chosen.
        Asteroid target = visibleAsteroids[Random.Range(0, visibleAsteroids.Count)];

        if (rocketPrefab != null)
        {
            // The rocket appears spawnOffset units along the turret's local up axis and copies its
            // rotation.
            Vector3 spawnPosition = transform.position + transform.up * spawnOffset;
            GameObject rocketObj = Instantiate(rocketPrefab, spawnPosition, transform.rotation);

            Rocket rocket = rocketObj.GetComponent<Rocket>();
            if (rocket != null)
            {
                rocket.SetTarget(target.transform);
            }
        }
    }
}
