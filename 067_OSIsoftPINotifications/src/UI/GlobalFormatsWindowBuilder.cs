namespace OSIsoft.PINotifications.UI
{
    public static class GlobalFormatsWindowBuilder
    {
        /// <summary>
        /// Static Constructor that will register path so that it can load assemblies.
        /// </summary>
        static GlobalFormatsWindowBuilder()
        {
            AssemblyLoader.Register(CommonFilePaths.Version285DirectoryPath);
        }

    }
}
