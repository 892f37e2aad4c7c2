/*
 * Supplies autocomplete entries for a PEBuilder, along with their images and an item to preselect.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.AN.UI
{
    internal interface ICompletionDataProvider
    {
        ImageList ImageList { get; }
        
        String PreSelection { get; }
        
        CompletionData[] GenerateCompletionData(PEBuilder control); 
    }
}
