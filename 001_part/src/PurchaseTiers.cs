/// <summary>
/// Seven Aether tiers valued 0 to 6, then four energy levels valued 7 to 10, then None at 11.
/// </summary>
public enum PurchaseTiers
{
	Aether_125,
	Aether_300,
	Aether_875,
	Aether_1875,
	Aether_4000,
	Aether_11250,
	Aether_25000,
	
	EnergyLevel1,
	EnergyLevel2,
	EnergyLevel3,
	EnergyLevel4,
	None,
}
