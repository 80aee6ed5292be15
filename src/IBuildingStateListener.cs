/// <summary>
/// Receives a building's state, cooldown and health fill values, hits, upgrades, readiness and
/// destruction, sold or not.
/// </summary>
public interface IBuildingStateListener
{
    void OnBuildingStateChanged(Building.State state);
    void UpdateCooldownPercent(float fillPercent);
    void UpdateHealthPercent(float fillPercent);
    void OnDestroyBuilding(bool sold);
    void OnBuildingReady(bool manually);
    void OnUpgradeStart();
    void OnUpgradeFinish();
    void OnHit(BuildingKind kind, float damage);
}
