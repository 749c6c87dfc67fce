/// <summary>
/// Eighteen ingredient types; the elements sit at 5 to 12, in a different order from EElement.
/// </summary>
public enum EIngredientType
{
	Allegiance,
	Bounty,
	TribalRunes,
	GenericI,
	GenericII,
	Earth,
	Fire,
	Water,
	Air,
	Plant,
	Metal,
	Ice,
	Rock,
	FriendshipJimmy,
	FriendshipAce,
	FriendshipPinkyy,
	FriendshipRaff,
	BlueprintShard
}
