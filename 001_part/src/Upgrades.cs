/// <summary>
/// maxGlobal aliases warKnowledge (10), so the boosters continue from large_families = 11, and max
/// = 16.
/// </summary>
public enum Upgrades
{
	infantry_i,
	infantry_ii,
	infantry_iii,

	vehicle_i,
	vehicle_ii,
	vehicle_iii,

	air_i,
	air_ii,
	air_iii,

	cartogoraphy,
	warKnowledge,
	maxGlobal = warKnowledge,

	// boosters
	large_families,
	deep_pockets,
	high_yields,
	vibrant_economy,
	shopkeepers,

	max
}
