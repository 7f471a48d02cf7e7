/*
 * Shows a text hint that, after a delay, fades out and deactivates its object, unless hidden
 * earlier by a call that stops the fade.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using UnityEngine.UI;

public class TutorialHint : MonoBehaviour
{
    [SerializeField] private TMP_Text hintText; 
    [SerializeField] private float maxDisplayTime = 10f;
    private void Start()
    {
        StartCoroutine(FadeOutRoutine(maxDisplayTime));
    }

    public void HideHintImmediately()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    private IEnumerator FadeOutRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        float fadeSpeed = 2f;

        // Alpha drops by 2 per second, so full opacity fades in about half a second; the loop ends
        // once alpha reaches zero or below.
        while (hintText.color.a > 0)
        {
            Color color = hintText.color;
            color.a -= fadeSpeed * Time.deltaTime;
            hintText.color = color;
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
