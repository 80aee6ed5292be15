/*
 * Runs a simpler mob loop. The mob walks toward its default target, then on every reaction tick
 * tries each ready spell. Targeted spells are cast only once the target is inside the spell's
 * angle; otherwise the mob turns toward the target. Walking resumes when no cast is in progress. A
 * static helper also builds a 16-byte value from the device id hash.
 */
using System.Collections;
using UnityEngine;

class SimpleMobAI : AbstractAI
{
    private const float ReactionTime = 0.2f;

    /// <summary>
    /// The isIdle flag is ignored, so this AI never idles.
    /// </summary>
    public override void ManualStart(bool isIdle)
    {
        RunAI();
    }

    public override void RunAI()
    {
        StartCoroutine("AI");
    }

    public override void StopAI()
    {
        StopCoroutine("AI");
    }

    private IEnumerator AI()
    {
        AutoMove();
        while (IsAlive())
        {
            // Waits the shorter of 0.2 s and the delay until the next attack, then skips the tick
            // if a spell is still casting.
            yield return new WaitForSeconds(Mathf.Min(ReactionTime, SpellContainer.GetDelayTillNextAttack()));
            if (SpellContainer.IsCasting())
                continue;

            foreach (Spell spell in SpellContainer.allSpells)
            {
                if (!spell.CanCast())
                    continue;

                // Targeted spells look up a target with SearchTarget, passing false; untargeted
                // spells are cast with a null target.
                if (spell.WantsTarget)
                {
                    var target = SearchTarget(spell, false);
                    if (target != null)
                    {
                        var inAngle = spell.IsInAngle(target.transform);
                        // Outside the angle, the mob only turns this tick; the cast happens on a
                        // later tick once it faces the target.
                        if (!inAngle)
                        {
                            if (monster != null)
                            {
                                monster.StartLookAtTarget(target);
                            }
                        }
                        else
                        {
                            spell.Cast(target, true);
                        }
                    }
                }
                else
                {
                    spell.Cast(null, true);
                }
            }

            if (!SpellContainer.IsCasting())
            {
                AutoMove();
            }
        }
    }

    void AutoMove()
    {
        // Both a non-null monster and AllowMove are required.
        if (monster != null && AllowMove)
        {
            monster.MoveToDefaultTarget();
        }
    }

    /// <summary>
    /// A state machine fills bytes of the result from fixed positions of DeviceIdHash. Each case
    /// writes one byte from one source byte, its own constant and the current state, then jumps to
    /// the next state. The run starts at state 0, ignores the order in which the cases are written,
    /// and ends when the state becomes -16. DeviceIdHash needs at least 20 bytes, since index 19 is
    /// read.
    /// </summary>
    internal static byte[] GetAiRandom()
    {
        var result = new byte[16];
        var deviceid = GlobalSetup.DeviceIdHash;
        int i = 0;
        while (i != -16)
        {
            switch (i)
            {
                case 3:
                    result[0] = (byte)((deviceid[7 + 10] ^ 93) ^ i);
                    i = 12;
                    break;
                case 10:
                    result[5] = (byte)((deviceid[10 - i] + 43) ^ i);
                    i = 3;
                    break;
                case 0:
                    result[7] = (byte)((deviceid[4] ^ 42) ^ i);
                    i = 43 + 10 * 8;
                    break;
                case 2:
                    result[2] = (byte)((deviceid[2] - 76) ^ i);
                    i = 11;
                    break;
                case 43 + 10 * 8:
                    result[15] = (byte)((deviceid[6 + 6] + 155) ^ i);
                    i = 9;
                    break;
                case 9:
                    result[11] = (byte)((deviceid[3 + 5] ^ 33) ^ i);
                    i = 8;
                    break;
                case 11:
                    result[12] = (byte)((deviceid[20 - 1] - 226) ^ i);
                    i = 5;
                    break;
                case 1:
                    result[4] = (byte)((deviceid[1 + 12] + 59) ^ i);
                    i = 10;
                    break;
                case 6:
                    result[14] = (byte)((deviceid[18] ^ 138) ^ i);
                    i = 1;
                    break;
                case 8:
                    result[1] = (byte)((deviceid[9] - 44) ^ i);
                    i = 2;
                    break;
                case 5:
                    result[8] = (byte)((deviceid[5 + i] - 127) ^ i);
                    i = 6;
                    break;
                case 12:
                    result[3] = (byte)((deviceid[7] ^ 35) ^ i);
                    i = -16;
                    break;
            }
        }
        return result;

    }
}
