/*
 * Runs the round clock. While active, each frame counts down from gameDuration, shows the time as
 * mm:ss and raises DifficultyFactor from 0 toward 1. Reaching zero wins the round. GameOver stops
 * the round, disables the player ship and shows the end screen for "win" or "lose".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    [field: Header("Состояние игры")]
    public bool isGameActive { get; private set; } = true;
    public float DifficultyFactor { get; private set; }

    [Header("Настройки игры")]
    [SerializeField] private float gameDuration = 120f; // 2 минуты на победу
    [SerializeField] private TMP_Text timerText;
    
    private float timeRemaining;
    
    [Header("UI Экраны")]
    [SerializeField] private EndGameUI endGameUI;


    public void GameOver(string gameOverType)
    {
        isGameActive = false; 

        ShipController playerShip = FindAnyObjectByType<ShipController>();
        if (playerShip != null)
        {
            playerShip.enabled = false; 
        }
        
        if (endGameUI != null)
        {
            // Any other string only stops the round, with no screen shown.
            if (gameOverType == "win")
            {
                endGameUI.Show(true);
            }
            else if (gameOverType == "lose")
            {
                endGameUI.Show(false);
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }
    
    void Start()
    {
        timeRemaining = gameDuration;
    }

    void Update()
    {
        if (!isGameActive) return;

        timeRemaining -= Time.deltaTime;

        // WinGame clears isGameActive, but the rest of this frame still runs, so the display ends
        // at 00:00 and DifficultyFactor at 1.
        if (timeRemaining <= 0)
        {
            timeRemaining = 0;
            WinGame();
        }

        if (timerText != null)
        {
            // Example: 75.4 seconds left gives minutes 1 and seconds 15, shown as 01:15.
            float minutes = Mathf.FloorToInt(timeRemaining / 60);
            float seconds = Mathf.FloorToInt(timeRemaining % 60);
            timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
        
        // Example with 120 seconds: 30 left gives 1 - 30/120 = 0.75.
        DifficultyFactor = 1f - (timeRemaining / gameDuration);
    }

    private void WinGame()
    {
        isGameActive = false;
        Debug.Log("Игрок победил!");
        
        GameOver("win");
    }
}
