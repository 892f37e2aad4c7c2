/*
 * Holds the chosen event frame and an awaitable hook that runs when an option is selected.
 */
using System.Threading.Tasks;
// ReSharper disable once RedundantUsingDirective

namespace OSIsoft.PINotifications.UI
{
    public interface IEventFrameSelection
    {
        EventFrameViewModel SelectedEventFrame { get; set; }
        Task OptionSelected();
    }
}
