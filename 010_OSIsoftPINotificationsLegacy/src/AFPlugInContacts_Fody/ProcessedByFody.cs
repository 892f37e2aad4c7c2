/*
 * Holds two internal version-string constants, one for Fody and one for its Costura add-in.
 */
namespace AFPlugInContacts_Fody
{
    class ProcessedByFody
    {
        internal const string FodyVersion = "6.1.1.0";
        internal const string Costura = "4.1.0.0";
    }
}
