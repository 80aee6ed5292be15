/*
 * Inspector-set data for a building prefab: kind, icons, hit sound.
 */
using UnityEngine;

public class BuildingPrefabConfig : MonoBehaviour
{
  public BuildingKind BuildingKind;
  public Texture Icon;
  public Texture Icon16;
    public SoundPool HitSound;
}
