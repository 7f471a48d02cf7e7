using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HubUI : MonoBehaviour
{
    [Header("Ссылка на данные")]
    [SerializeField] private Hub hub; 

    [Header("UI Элементы: HP")]
    [SerializeField] private Slider hpSlider;
    [SerializeField] private TMP_Text hpText;

    [Header("UI Элементы: Energy")]
    [SerializeField] private Slider energySlider;
    [SerializeField] private TMP_Text energyText;
    
    [Header("Настройки Максимума (для шкал)")]
    // Слайдеры в Unity имеют диапазон 0..1 по умолчанию. 
    // Нам нужно знать, какое значение считать "100%", чтобы правильно рисовать полоску.
    [SerializeField] private float maxHp = 100f;
    [SerializeField] private float maxEnergy = 100f;
    
    [Header("Всплывающий текст")]
    [SerializeField] private FlyingText floatingTextPrefab;
    [SerializeField] private Transform canvasTransform;

    public static HubUI Instance { get; private set; }

    void Awake()
    {
        // Last Awake wins. Reassigned per scene load.
        Instance = this;
    }

    void Start()
    {
        if (hub == null) return;

        // Настраиваем максимумы слайдеров при старте (опционально)
        // Это позволит слайдерам "заполняться" до нужного тебе предела
        if (hpSlider != null)
        {
            // Matching maxValue to the hub's range lets raw hp and energy go straight into the
            // sliders.
            hpSlider.maxValue = maxHp;
        }

        if (energySlider != null)
        {
            energySlider.maxValue = maxEnergy;
        }
    }

    void Update()
    {
        // Polls every frame, so Hub values changed from anywhere show up without events.
        if (hub == null) return;

        // Обновляем HP
        if (hpSlider != null && hpText != null)
        {
            // Clamp чтобы значение не ушло в минус или больше максимума визуально
            float currentHp = Mathf.Clamp(hub.hp, 0f, maxHp);
            
            hpSlider.value = currentHp;
            // currentHp is an unformatted float, so 75 hp prints as 75 / 100.
            hpText.text = $"Sphere HP: {currentHp} / {maxHp}";
        }

        // Обновляем Energy
        if (energySlider != null && energyText != null)
        {
            float currentEnergy = Mathf.Clamp(hub.energy, 0f, maxEnergy);
            
            energySlider.value = currentEnergy;
            // F0 rounds to whole numbers for display.
            energyText.text = $"Star Resources: {currentEnergy:F0} / {maxEnergy:F0}";
        }
    }
    
    public void SpawnFloatingTextAtPosition(float delta, Vector3 worldPosition, bool isEnergy)
    {
        // Does nothing if either reference is unset.
        if (floatingTextPrefab == null || canvasTransform == null) return;

        // Создаем текст
        FlyingText flyingTextInstance = Instantiate(floatingTextPrefab, canvasTransform);
        
        // Вычисляем экранную позицию со случайным смещением
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPosition);
        // Up to 20 px jitter each way keeps texts spawned at the same point from stacking exactly.
        screenPos.x += Random.Range(-20f, 20f);
        screenPos.y += Random.Range(-20f, 20f);
        flyingTextInstance.transform.position = screenPos;

        // Логика выбора цвета и текста в зависимости от типа и знака
        if (delta < 0)
        {
            // Урон получен (Красный цвет)
            flyingTextInstance.Setup($"<b>{delta:F0}</b>", Color.red);
        }
        else
        {
            // Лечение или прирост энергии (Жёлтый или Красный цвет)
            // Определяем цвет по типу отвечающего переменной
            Color typeColor = isEnergy ? Color.yellow : Color.red;
            
                flyingTextInstance.Setup($"<b>+{delta:F0}</b>", typeColor);
        }
    }
}
