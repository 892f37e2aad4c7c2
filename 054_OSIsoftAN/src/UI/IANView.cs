/*
 * A view bound to a settable view model of type TViewModel.
 */
namespace OSIsoft.AN.UI
{
    internal interface IANView<TViewModel>
    {
        TViewModel ViewModel { get; set; }
    }
}
