/*
 * Detects stratification: a run of recent points lying strictly inside the inner third of the band
 * between the center line and each control limit.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
  internal class Stratification : PatternTest
  {
    internal Stratification()
    {
      X=defaultX;
      Y=defaultY;
    }
    static readonly string Name=Patterns.Stratification;
    /// <summary>
    /// With both defaults at 15, each of the last 15 points must fall inside the band.
    /// </summary>
    static int defaultX=15;
    static int defaultY=15;

    public override string Pattern
    {
      get
      {
        return Name;
      }
    }

    public override bool Run(PatternTestsData testData)
    {
      if (testData.Buffer.Count<X)
      {
        return false;
      }
      double upperLimit;
      double lowerLimit;
      // With UCL 13, CL 10 and LCL 7, the band is 9 to 11, both ends excluded.
      GetLimits(testData.UCLValue.Value, testData.CLValue.Value, testData.LCLValue.Value, out upperLimit, out lowerLimit);
      int indexToExamine=testData.Buffer.Count-1;
      double lastValue=Convert.ToDouble(testData.Buffer[indexToExamine].Value);
      double currentValue=lastValue;
      int stratCount=0;

      for (int i=0; i<Y; i++)
      {
        if (i>=testData.Buffer.Count)
        {
          break;
        }
        currentValue=Convert.ToDouble(testData.Buffer[indexToExamine-i].Value);
        // The newest point is part of every check, so if it lies outside the band nothing is
        // counted and the test fails.
        if (lastValue<upperLimit&&lastValue>lowerLimit&&currentValue<upperLimit&&currentValue>lowerLimit)
        {
          stratCount++;
        }
      }
      return stratCount>=X;
    }

    private static
      void GetLimits(double upper, double center, double lower, out double upperLimit, out double lowerLimit)
    {
      upperLimit=center+((upper-center)/3);
      lowerLimit=center-((center-lower)/3);
    }
  }
}
