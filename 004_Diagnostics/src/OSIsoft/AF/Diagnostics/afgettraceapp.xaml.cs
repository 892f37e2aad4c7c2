namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Interaction logic for afgettraceapp.xaml
    /// </summary>
    public partial class AFGetTraceApp
    {
    }
}
