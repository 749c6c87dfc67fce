/*
 * Editor-created asset holding a list of PatrolData, exposed through a getter-only property.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GlobalCollection", menuName = "Blitz/Data/GlobalCollection", order = 1)]
public class GlobalCollections : ScriptableObject
{
    [SerializeField] private List<PatrolData> _patrolDatas;

    public List<PatrolData> PatrolDatas => _patrolDatas;
}
