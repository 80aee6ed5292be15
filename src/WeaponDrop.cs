/*
 * Pickup lying on the track: when the hero walks over it, the spell is unlocked and researched,
 * the object destroys itself and returns Destroyed, so the walking code removes it from the edge;
 * other walkers pass by.
 */
using UnityEngine;

public class WeaponDrop : Script, IGraphObject
{
    public GraphPosition GraphPosition { get; set; }
    public SpellKind spell;

    public WalkResult OnWalked(GraphTraveler walker)
    {
        if (walker.monster.IsHero)
        {
            The.Players.Local.sessionPlayer.UnlockSpell(spell);
            The.Players.Local.UnlockSpellForScene(spell, 1);
            The.Players.Local.ResearchSpell(spell, false);
            Destroy(gameObject);
            return WalkResult.Destroyed;
        }
        else
        {
            return WalkResult.None;
        }
    }

    /// <summary>
    /// Only stores the position and spell; unlike TriggerProxyObject it doesn't add itself to an
    /// edge.
    /// </summary>
    public void ManualStart(GraphPosition graphPosition, SpellKind weapon)
    {
        GraphPosition = graphPosition;
        spell = weapon;
    }
}
