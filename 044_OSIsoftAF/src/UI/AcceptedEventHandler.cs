/*
 * Declares the handler signature taking a sender and AcceptedEventArgs.
 */
namespace OSIsoft.AF.UI
{
    internal delegate void AcceptedEventHandler(object sender, AcceptedEventArgs e);
}
