namespace Host
{
    /// <summary>
    /// The level scenes (campaign, skirmish, network and test maps): GameLogic with its components, a small generated map, the scenario, and the prefabs they load.
    /// </summary>
    public static class LevelScenes
    {
        public static void Register()
        {
        }
    }
}
