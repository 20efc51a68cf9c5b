/// <summary>
/// Pickup kinds; ePickupNone is first, so it is the default value.
/// </summary>
public enum ePickupTypes {
	ePickupNone,
	ePickupCoin,
	ePickupHealth,
	ePickupMine
}
