namespace Host
{
    /// <summary>
    /// The comic scenes, UpgradeScreen and FinalScreen, with the prefabs they load.
    /// </summary>
    public static class ScreenScenes
    {
        public static void Register()
        {
        }
    }
}
