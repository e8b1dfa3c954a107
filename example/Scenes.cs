namespace Example
{
    /// <summary>Registers the builder of every scene with the engine, as a build's scene list would.</summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            MenuScenes.Register();
            Level1Scene.Register();
            Level2Scene.Register();
            MiniGameScenes.Register();
        }
    }
}
