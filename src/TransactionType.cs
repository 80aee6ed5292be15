/// <summary>
/// The reason for a wealth change; sent by name.
/// </summary>
public enum TransactionType
{
	PurchaseRubies,
	ConvertRubies,
	ConvertRubiesWithBonus,
	PurchaseStars,
	PurchaseLives,
	LifeIncomeByTimer,
	SpendLife,
	ReturnLife,
	Resurrect,
	UpgradeSpell,
	UpgradeBuilding,
	UpgradeUnit,
	UpgradeArtifact,
	RepairArtifact
}
