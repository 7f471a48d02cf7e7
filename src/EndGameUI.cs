/*
 * Shows the end-of-round panel with a win or loss message and freezes game time; restarting
 * unfreezes time and reloads the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class EndGameUI : MonoBehaviour
{
    [SerializeField] private TMP_Text resultText;
    [SerializeField] private GameObject restartButton;

    public void Show(bool isWin)
    {
        gameObject.SetActive(true);
        
        if (isWin)
        {
            resultText.text = "<color=#55FF55>ПОБЕДА!</color>\nВы выжили!";
        }
        else
        {
            resultText.text = "<color=#FF5555>ПОРАЖЕНИЕ!</color>\nHub уничтожен.";
        }
        
        Time.timeScale = 0f; // Заморозка
    }

    public void RestartGame()
    {
        Time.timeScale = 1f; // Разморозка перед рестартом
        // Reloads by build index, so the active scene has to be in the build settings.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
