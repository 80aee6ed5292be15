namespace Host
{
    /// <summary>
    /// The scenes from the loader to the main menu: Loader, MainMenu, MainMenuAdditive, Loading, with the resources and popups they load.
    /// </summary>
    public static class MenuScenes
    {
        public static void Register()
        {
        }
    }
}
