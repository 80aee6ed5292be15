/*
 * Serializable wood and crystal amounts; every read of Resources builds a new GameResources.
 */
using System;

[Serializable]
public class ResourceConfig
{
    public int Wood;
    public int Crystals;

    public GameResources Resources { get { return new GameResources(this); } }
}
