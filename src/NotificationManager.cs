/*
 * Spawns a notification prefab under the assigned canvas and hands the message to its
 * UpgradeNotificationUI if it has one. Nothing is shown while either reference is unassigned.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    public static NotificationManager Instance { get; private set; }

    [SerializeField] private GameObject notificationPrefab;
    [SerializeField] private Transform canvasTransform;

    void Awake()
    {
        Instance = this;
    }

    public void ShowNotification(string message)
    {
        if (notificationPrefab == null || canvasTransform == null) return;

        GameObject notification = Instantiate(notificationPrefab, canvasTransform);
        
        UpgradeNotificationUI ui = notification.GetComponent<UpgradeNotificationUI>();
        if (ui != null)
        {
            ui.ShowMessage(message);
        }
    }
}
