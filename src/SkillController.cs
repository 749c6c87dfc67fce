/*
 * Start and Update are empty, so this component does nothing.
 */
using UnityEngine;

public class SkillController : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
