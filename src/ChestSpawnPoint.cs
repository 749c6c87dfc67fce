/*
 * Marks a scene position and holds a drop identifier, set in the inspector or through DropID.
 */
using UnityEngine;

public class ChestSpawnPoint : MonoBehaviour
{
    [SerializeField] private string _dropID;
    public string DropID 
    { 
        get
        {
            return _dropID;
        }

        set
        {
            _dropID = value;
        }
    }
}
