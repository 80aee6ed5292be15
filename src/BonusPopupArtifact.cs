/// <summary>
/// Shows an artifact bonus by its localised name; IntegrationService applies it.
/// </summary>
public class BonusPopupArtifact : EquipmentScreenPopup
{
}
