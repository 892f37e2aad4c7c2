/*
 * Adds an awaitable execution path to a standard WPF command.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace OSIsoft.PINotifications.UI
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }
}
