/*
 * Plays the assigned audio source on every collision this object enters, whatever the impact
 * speed.
 */
using UnityEngine;

public class PlaySoundOnCollision : MonoBehaviour
{
 [SerializeField] private AudioSource wallSource;
 [SerializeField] private Rigidbody rb;

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Collidine");
        wallSource.Play();
    }
}
