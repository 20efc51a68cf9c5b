/// <summary>
/// One value per bike, by bike index: the prefab Prefabs/Bikes/Bike{index} and GameDataCache.BikeReferenceNames[index].
/// </summary>
public enum eBikeTypes {
	eBikeArmyAtv,
	eBikeQuadRed,
	eBikeQuadBlue,
	eBikeQuadYellow,
	eBikeQuadGreen
}
