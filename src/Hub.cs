/*
 * Holds the Hub's hp and energy, which other objects change through TakeDamage, GainEnergy and
 * GainHp, while a coroutine drains energy on a timer. Hp reaching zero reports a loss to
 * GameManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Hub : MonoBehaviour
{
    [SerializeField] public int hp;
    [SerializeField] public int energy;
    
    private Coroutine loseEnergyCoroutine;

    void Start()
    {
        loseEnergyCoroutine = StartCoroutine(LoseEnergy());
    }

    public void TakeDamage(int damage)
    {
        hp -= damage;
        if (hp <= 0)
        {
            hp = 0;
            
            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameOver("lose");
            }
        }
    }

    public void GainEnergy(int energyToGive)
    {
        // An amount that would pass 100 is dropped whole, not capped: at 98, +5 is ignored.
        // Negative amounts always apply.
        if (energy + energyToGive > 100)
        {
            Debug.Log("Превышен макс хп");
            return;
        }
        energy += energyToGive;
    }
    public void GainHp(int hpToGive)
    {
        if (hp + hpToGive > 100)
        {
            Debug.Log("Превышен макс хп");
            return;
        }
        hp += hpToGive;
    }

    private IEnumerator LoseEnergy()
    {
        // The check comes before each drain, so energy can end at -5, e.g. 0 passes, drops to -5,
        // and the loop stops.
        while (energy >= 0)
        {
            energy -= 5;
            yield return new WaitForSeconds(3f);
        }
    }
}
