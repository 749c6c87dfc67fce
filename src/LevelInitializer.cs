/*
 * Base component whose empty virtual Initialize can be overridden to set up a level.
 */
using UnityEngine;

public class LevelInitializer : MonoBehaviour
{

    public virtual void Initialize()
    {

    }
}
