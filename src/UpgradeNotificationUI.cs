/*
 * Fades a notification in, holds it, fades it out, then destroys the whole object, so each
 * instance plays its sequence only once.
 */
using UnityEngine;
using TMPro;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public class UpgradeNotificationUI : MonoBehaviour
{
    [SerializeField] private TMP_Text messageText;
    [SerializeField] private float displayTime = 3f;
    [SerializeField] private float fadeSpeed = 2f;

    private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
    }

    public void ShowMessage(string message)
    {
        messageText.text = message;
        // A new message restarts from the current alpha, so a visible notification skips the
        // fade-in and simply holds again.
        StopAllCoroutines();
        StartCoroutine(AnimateRoutine());
    }

    private IEnumerator AnimateRoutine()
    {
        while (canvasGroup.alpha < 1f)
        {
            canvasGroup.alpha += fadeSpeed * Time.deltaTime;
            yield return null;
        }
        // Pins alpha to exactly 1 because the last step can overshoot.
        canvasGroup.alpha = 1f;

        yield return new WaitForSeconds(displayTime);

        while (canvasGroup.alpha > 0f)
        {
            canvasGroup.alpha -= fadeSpeed * Time.deltaTime;
            yield return null;
        }
        canvasGroup.alpha = 0f;

        Destroy(gameObject);
    }
}
