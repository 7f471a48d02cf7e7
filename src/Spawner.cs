/*
 * Spawns random prefabs on a circle just outside the camera view in a coroutine loop until the
 * game manager reports the game inactive. The game manager's difficulty factor eases both the
 * spawn wait and the speed multiplier of spawned asteroids from start to end values. Spawning
 * pauses while the scene holds the asteroid cap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [Header("Настройки спавна")]
    [SerializeField] private List<GameObject> objectPrefab;
    [Header("Границы экрана")]
    [SerializeField] private float spawnOffset = 2f; // Дистанция от края экрана, на которой спавнятся астероиды

    [Header("Сложность: Интервалы спавна")]
    [Tooltip("Сколько секунд ждать между спавнами в самом начале")]
    [SerializeField] private float startSpawnInterval = 4.5f;
    [Tooltip("Минимальный интервал (в самом конце игры)")]
    [SerializeField] private float endSpawnInterval = 1.5f;

    [Header("Сложность: Скорость астероидов")]
    [SerializeField] private float startSpeedMultiplier = 1f;
    [SerializeField] private float endSpeedMultiplier = 2f;

    [Header("Ограничения (Защита от перегрузки)")]
    [Tooltip("Максимум астероидов на экране одновременно")]
    [SerializeField] private int maxAsteroidsOnScreen = 15;
    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
        StartCoroutine(SpawnRoutine());
    }

    private IEnumerator SpawnRoutine()
    {
        while (true)
        {
            // With no game manager the loop never stops; it only stops when one exists and reports
            // the game inactive.
            if (GameManager.Instance != null && !GameManager.Instance.isGameActive)
            {
                break;
            }

            // Проверяем количество астероидов на экране
            if (FindObjectsByType<Asteroid>(FindObjectsSortMode.None).Length >= maxAsteroidsOnScreen)
            {
                // Every active Asteroid in the scene counts, visible or not; at the cap the count
                // is rechecked each second.
                yield return new WaitForSeconds(1f);
                continue;
            }

            float currentInterval = startSpawnInterval;

            if (GameManager.Instance != null)
            {
                // Squaring keeps the wait long early: factor 0.5 gives 0.25, so 4.5 to 1.5 lerps
                // to 3.75 seconds.
                float curve = Mathf.Pow(GameManager.Instance.DifficultyFactor, 2f);
                currentInterval = Mathf.Lerp(startSpawnInterval, endSpawnInterval, curve);
            }

            // This half-second floor holds even if the inspector end interval is set lower.
            currentInterval = Mathf.Max(currentInterval, 0.5f);

            yield return new WaitForSeconds(currentInterval);

            // После ожидания спавним объект
            SpawnObject();
        }
    }

    private void SpawnObject()
    {
        if (objectPrefab == null || objectPrefab.Count == 0) return;

        Vector2 spawnPos = GetOffScreenPosition();

        GameObject newObj = Instantiate(objectPrefab[Random.Range(0, objectPrefab.Count)], spawnPos, Quaternion.identity);

        if (GameManager.Instance != null)
        {
            // Factor 0.5 raised to 1.5 is about 0.354, so a multiplier of 1 to 2 becomes about
            // 1.35.
            float speedCurve = Mathf.Pow(GameManager.Instance.DifficultyFactor, 1.5f);
            float currentSpeed = Mathf.Lerp(startSpeedMultiplier, endSpeedMultiplier, speedCurve);

            Asteroid asteroidScript = newObj.GetComponent<Asteroid>();
            if (asteroidScript != null)
            {
                // Applied once at spawn, so earlier asteroids keep their speed.
                asteroidScript.speed *= currentSpeed;
            }
        }
    }
    private Vector2 GetOffScreenPosition()
    {
        if (mainCamera == null) return Vector2.zero;

        // Orthographic size is half the view height, so these are half-extents and their
        // hypotenuse reaches the view corner, putting every angle outside the view.
        float camHeight = mainCamera.orthographicSize;
        float camWidth = camHeight * mainCamera.aspect;
        Vector2 camPos = mainCamera.transform.position;

        // Расчитываем диагональ камеры + небольшое дополнительное смещение (spawnOffset)
        float radius = Mathf.Sqrt(camWidth * camWidth + camHeight * camHeight) + spawnOffset;

        // Выбираем случайный угол от 0 до 2 * PI
        float angle = Random.Range(0f, 2f * Mathf.PI);

        // Переводим угол и радиус в прямоугольные координаты (X и Y), используем косинус и синус
        Vector2 offset = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));

        // The offset is a unit vector; size 5, aspect 1.6 and offset 2 give a radius of
        // sqrt(64+25)+2, about 11.43.
        return camPos + (offset * radius);
    }
}
