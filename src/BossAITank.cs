/*
 * A MonoBehaviour whose empty Start and Update give it no behaviour.
 */
using UnityEngine;

public class BossAITank : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
