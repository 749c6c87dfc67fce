/*
 * Checks each frame and destroys its own GameObject once the assigned particle system is no longer
 * alive, or at once if none is assigned or it was destroyed.
 */
using UnityEngine;
public class ParticleKiller : MonoBehaviour
{
    [SerializeField] private ParticleSystem _particle;

    private void Update()
    {
        if(_particle == null)
        {
            Destroy(gameObject);
             return;
        }
            

        if(!_particle.IsAlive())
        {
            Destroy(gameObject);
        }
    }

}
