/*
 * One bit per trait, so a unit can combine several; None equals Unclassified at 0, and
 * HumanBuilding is Ground plus Building, 257.
 */
using System;

[Flags]
public enum UnitCategory
{
    None = 0,
    Unclassified = 0,
    Ground = 1,
    Flying = 2,
    Biological = 4,
    Mechanical = 8,
    Armored = 16,
    Massive = 32,
    Wooden = 64,
    Hero = 128,
    Building = 256,
    MainBuilding = 512,
    Invul = 1024,
    HumanBuilding = Ground | Building
}
