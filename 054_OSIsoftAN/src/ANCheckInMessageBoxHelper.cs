using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace OSIsoft.AN
{
  /// <summary>
  /// This Class is used to check in the referenced objects used in Analysis.
  /// </summary>
  public static class ANCheckInMessageBoxHelper
  {
    /// <summary>
    /// Checks-in all the checked-out objects for this analysis (if it's checked out)
    /// </summary>
    /// <param name="analysis">The Analysis</param>
    /// <param name="desctiptionHeader">The description informaation</param>
    /// <param name="questionMessage">The Question to be asked to the user</param>
    /// <param name="showAnalysisName"></param>
    /// <returns></returns>
    internal static bool ShowAllCheckedOutObjectsByUserIfAnalysisIsCheckedOut(IANAnalysisConfigurable analysis, string desctiptionHeader, string questionMessage, bool showAnalysisName = true)
    {
      // Throws ArgumentException when the AF object is neither an analysis nor an analysis
      // template.
      IList<IAFTransactable> checkedOutObjects = GetCheckedOutObjects(analysis);
      bool result = true;

      // Returns true when nothing is checked out, without saving or checking in.
      if (checkedOutObjects.Count > 0)
      {
        // Filter original analysis from list
        IList<IAFTransactable> list = showAnalysisName ? checkedOutObjects : checkedOutObjects.Where((IAFTransactable i) => (i != analysis.AFObject)).ToList();

        // If it was the only checked out element, just save it.
        if (list.Count==0)
        {
          // With no other objects to show, the save and check-in happen without asking.
          analysis.Save();
          analysis.AFObject.PISystem.CheckIn(checkedOutObjects);
          return result;
        }

        // If there are other elements checked out, ask the user
        StringBuilder str = new StringBuilder();

        if (!string.IsNullOrEmpty(desctiptionHeader))
        {
          str.AppendLine(desctiptionHeader);
        }

        str.AppendLine();

        foreach (IAFTransactable i in list)
        {
          // Named objects are listed by name, and the rest by their ToString text.
          string m = (i is IAFNamedObject) ? (i as IAFNamedObject).Name : i.ToString();
          
          str.AppendLine("\t" + m);
        }
        
        str.AppendLine();

        if (!string.IsNullOrEmpty(questionMessage))
        {
          str.Append(questionMessage);
        }

        // Declining leaves every object checked out, including the analysis, and returns false so
        // the caller can stop.
        if (ANDrawingHelper.ShowQuestionMessage(null, LocalizedResources.N_CheckIn, null, str.ToString())== DialogResult.Yes)
        {
          analysis.Save();
          analysis.AFObject.PISystem.CheckIn(checkedOutObjects);
        }
        else
        {
          result = false;
        }
      }

      return result;
    }

    /// <summary>
    /// Return all the checked-out objects being used by the analysis
    /// </summary>
    internal static IList<IAFTransactable> GetCheckedOutObjects(IANAnalysisConfigurable analysis)
    {
      //Check dependencies
      ANAnalysisVerifier verifier;
      if (analysis.AFObject is AFAnalysis afAnalysisObject)
      {
        verifier = ANAnalysisVerifier.Create(afAnalysisObject);
      }
      else if(analysis.AFObject is AFAnalysisTemplate afAnalysisTemplate)
      {
        verifier = ANAnalysisVerifier.Create(afAnalysisTemplate);
      }
      else
      {
        throw new ArgumentException($"The analysis can not be null.", nameof(analysis));
      }
      // Only objects checked out to the current user are returned, and objects with no check-out
      // information are skipped.
      return verifier.GetAllReferencedObjects()
          .OfType<IAFTransactable>()
          .Where(i => i.CheckOutInfo != null && i.CheckOutInfo.IsCheckedOutToMe )
          .ToList();
    }
  }
}
