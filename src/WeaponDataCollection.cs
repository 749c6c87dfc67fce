/*
 * Lists weapon data assets and returns one at random; the int Random.Range excludes its upper
 * bound, so the list must not be empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "[Collection] WeaponDatas", menuName = "Blitz/Collection/Weapon Data Collection", order = 1 )]
public class WeaponDataCollection : ScriptableObject
{
	[SerializeField] [ReadOnly] private List<WeaponData> _weapons = new();
	public List<WeaponData> Weapons => _weapons;

	public WeaponData GetRandomWeapon()
	{
		return _weapons[Random.Range( 0, _weapons.Count )];
	}
}
