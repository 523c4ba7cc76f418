/*
 * Advances the CharacterSwitcher one stage when the player enters, then destroys itself so it
 * fires once.
 */
using UnityEngine;

public class CharacterSwitcherTrigger : MonoBehaviour
{
    [SerializeField] private CharacterSwitcher characterSwitcher;
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) {
            characterSwitcher.nextStage();
            Destroy(this.gameObject);
        }
    }
}
