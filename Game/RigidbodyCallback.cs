/*
 * Forwards rigidbody collisions to the player's current control, when both are set.
 */
using UnityEngine;

public class RigidbodyCallback : MonoBehaviour 
{
    [SerializeField] private InterPlayer player;

    private void OnCollisionEnter(Collision col) 
    {
        if(player && player.CurrentControl)
            player.CurrentControl.RigidBodyDidCollide(col);
    }
}
