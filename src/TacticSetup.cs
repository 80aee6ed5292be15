/*
 * Two fixed tables map monster kinds to float values: AntiAirUnits lists three Human and three
 * Nature monsters, and SupportUnits lists two. Keys must be unique, because the collection
 * initializer throws on a duplicate.
 */
using System.Collections.Generic;


public static class TacticSetup
{
    public static Dictionary<MonsterKind, float> AntiAirUnits = new Dictionary<MonsterKind, float>()
    {
        {MonsterKind.RevoGirl, 150},
        {MonsterKind.SteamoCopter, 750},
        {MonsterKind.Airship, 3000},

        {MonsterKind.ElfArcher, 150},
        {MonsterKind.Eagle, 750},
        {MonsterKind.Dragon, 2500},
    };

    public static Dictionary<MonsterKind, float> SupportUnits = new Dictionary<MonsterKind, float>()
                                                                    {
                                                                        {MonsterKind.Cannon, 4500},
                                                                        {MonsterKind.Druid, 3000},
                                                                    };
}
