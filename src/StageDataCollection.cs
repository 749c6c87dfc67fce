/*
 * Lists stage assets and finds one by name tag, scanning in order and returning the first match or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "[Collection] StagesData", menuName = "Blitz/Collection/Stage Data Collection", order = 1 )]
public class StageDataCollection : ScriptableObject
{
	[SerializeField] [ReadOnly] private List<StageData> _stagesData = new();
	public List<StageData> StagesData => _stagesData;

	/// <summary>
	/// Matches StageNameTag rather than the asset name, so when two stages share a tag only the
	/// first is found.
	/// </summary>
	public StageData GetItem( string nameTag )
	{
		for ( var i = 0; i < _stagesData.Count; i++ )
		{
			if ( nameTag == _stagesData[i].StageNameTag )
			{
				return _stagesData[i];
			}
		}

		return null;
	}
}
