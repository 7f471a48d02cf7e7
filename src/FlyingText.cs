using UnityEngine;
using TMPro;

public class FlyingText : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 40f; // На сколько пикселей всплывает
    [SerializeField] private float lifetime = 1.2f; // Сколько секунд живет текст
    
    private TMP_Text textComponent;
    private float timer;

    void Awake()
    {
        textComponent = GetComponent<TMP_Text>();
    }

    // Этот метод мы вызовем сразу после создания текста, чтобы задать ему значения
    public void Setup(string text, Color color)
    {
        textComponent.text = text;
        textComponent.color = color;
        // Timer starts full so alpha starts at 1. Without Setup the timer is 0 and the text is
        // destroyed on its first Update.
        timer = lifetime;
    }

    void Update()
    {
        // 1. Движение вверх
        transform.position += Vector3.up * moveSpeed * Time.deltaTime;

        // 2. Отсчет времени жизни
        timer -= Time.deltaTime;

        // 3. Исчезновение (плавное изменение прозрачности с 1 до 0)
        Color newColor = textComponent.color;
        // E.g. 0.6 s left of 1.2 gives alpha 0.5. The clamp holds 0 once the timer goes negative.
        newColor.a = Mathf.Clamp01(timer / lifetime);
        textComponent.color = newColor;

        // 4. Удаление объекта, когда время вышло
        if (timer <= 0)
        {
            Destroy(gameObject);
        }
    }
}
