/*
 * Prefab data for one spell kind: animation names, icon and attack sound, set on the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellPrefabConfig : MonoBehaviour 
{
    public List<string> AttackAnimations;
    public List<string> CastAnimations;
    public Texture2D Icon;
    public SpellKind SpellKind;
    public SoundPool attackSound;
}
