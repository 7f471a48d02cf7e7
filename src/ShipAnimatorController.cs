/*
 * Copies the ship controller's thrust flag into the Animator's "isThrusting" bool every frame,
 * looking for the Animator on this object or its children and the controller here or in parents.
 */
using UnityEngine;

public class ShipAnimatorController : MonoBehaviour
{
    private Animator animator;
    private ShipController shipController;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        shipController = GetComponent<ShipController>();
        if (shipController == null)
        {
            shipController = GetComponentInParent<ShipController>();
        }
    }

    private void Update()
    {
        // Either lookup in Awake can fail, so updating is skipped instead of throwing each frame.
        if (animator == null || shipController == null) return;

        // Передаем состояние тяги из контроллера корабля в Аниматор
        animator.SetBool("isThrusting", shipController.IsThrusting);
    }
}
