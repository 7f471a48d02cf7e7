/*
 * Keeps a Rigidbody2D on screen. Each physics step it converts the body's position to screen
 * pixels, and once it is within borderOffset pixels of an edge or past it, snaps it back inside
 * that margin and sends it toward the camera's view centre at pushBackSpeed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class ScreenBounds : MonoBehaviour
{
    [Header("Настройки границ")]
    [SerializeField] private float pushBackSpeed = 6f;
    [SerializeField] private float borderOffset = 0.5f;

    private Camera mainCamera;
    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        
        mainCamera = Camera.main;
    }

    void FixedUpdate()
    {
        Vector3 screenPosition = mainCamera.WorldToScreenPoint(rb.position);

        bool isOffScreen = false;
        

        // borderOffset is in pixels, so the default 0.5 triggers only right at the edge.
        if (screenPosition.x < borderOffset || screenPosition.x > Screen.width - borderOffset ||
            screenPosition.y < borderOffset || screenPosition.y > Screen.height - borderOffset)
        {
            isOffScreen = true;
        }

        if (isOffScreen)
        {
            screenPosition.x = Mathf.Clamp(screenPosition.x, borderOffset, Screen.width - borderOffset);
            screenPosition.y = Mathf.Clamp(screenPosition.y, borderOffset, Screen.height - borderOffset);

            // The z from WorldToScreenPoint is the depth from the camera, so converting back lands
            // on the body's original plane.
            Vector3 clampedWorldPosition = mainCamera.ScreenToWorldPoint(screenPosition);
            rb.position = clampedWorldPosition;

            Vector2 directionToCenter = ((Vector2)mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0)) - (Vector2)clampedWorldPosition).normalized;
            rb.linearVelocity = directionToCenter * pushBackSpeed;
        }
    }
}
