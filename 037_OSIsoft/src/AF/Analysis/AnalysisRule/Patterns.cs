/*
 * Defines the SQC pattern codes as an enum and caches each member's name as a string, so pattern
 * tests can report the pattern they detect by that name.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AN;
using System.Windows.Forms;
using OSIsoft.AN.UI;
using System.Xml.Serialization;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
  internal static class Patterns
  {
    /// <summary>
    /// Only Normal is zero; the pattern members carry codes 64 through 70.
    /// </summary>
    public enum SQCEnumeration
    {
      Normal = 0,
      OutsideControl = 70,
      Outside2Sigma=68,
      Outside1Sigma=69,
      OneSideOfCenterLine=67,
      Stratification=66,
      Mixture=65,
      Trend=64
    }
    /// <summary>
    /// Enum ToString yields the member name, so Outside2Sigma holds the text "Outside2Sigma", not
    /// its number 68.
    /// </summary>
    public static readonly string Normal = SQCEnumeration.Normal.ToString();
    public static readonly string OutsideControl = SQCEnumeration.OutsideControl.ToString();
    public static readonly string Outside2Sigma=SQCEnumeration.Outside2Sigma.ToString();
    public static readonly string Outside1Sigma=SQCEnumeration.Outside1Sigma.ToString();
    public static readonly string OneSideOfCenterLine=SQCEnumeration.OneSideOfCenterLine.ToString();
    public static readonly string Stratification=SQCEnumeration.Stratification.ToString();
    public static readonly string Mixture=SQCEnumeration.Mixture.ToString();
    public static readonly string Trend=SQCEnumeration.Trend.ToString();
    
  }
}
