using System.Windows;
using OSIsoft.AF;
using OSIsoft.AN.Notification;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.UI.Compatibility;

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

        /// <summary>
        /// The window that edits the PI system's global message formats (the explorer's contacts plug-in shows it
        /// from its Tools menu): the formats list and editor beside the content tree; OK saves the formats.
        /// </summary>
        public static Window Create(PISystem system)
        {
            var viewModel = new GlobalMessageViewModel(new MessageFormatManager(new GlobalMessageFormatContext(system)));
            viewModel.Contents = new GlobalContentControlViewModel(system, new ContentConfigurationStore(system), Version295Adapter.Instance);

            var window = new GlobalFormatsWindow();
            window.Resources.Add(new DataTemplateKey(typeof(GlobalMessageViewModel)),
                new DataTemplate(typeof(GlobalMessageViewModel)) { VisualTree = new FrameworkElementFactory(typeof(MessageAndContentView)) });
            window.DataContext = viewModel;
            window.OKButton.Command = viewModel.SaveFormatsCommand;
            window.OKButton.CommandParameter = window;
            return window;
        }

    }
}
