/*
 * Serializable pairing of a building kind with an integer limit.
 */
using System;

[Serializable]
public class BuildingLevelLimit
{
    public BuildingKind building;
    public int limit;
}
