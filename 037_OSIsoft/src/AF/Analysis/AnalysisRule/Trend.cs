using System;
using System.Linq;
using System.Xml.Serialization;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
  internal class Trend : PatternTest
  {
    internal Trend()
    {
      X=defaultX;
      Y=defaultY;
    }
    static readonly string Name=Patterns.Trend;
    static int defaultX=8;
    static int defaultY=9;

    public override string Pattern
    {
      get
      {
        return Name;
      }
    }
    /* A trend is detected by looking at the last Y points (or whatever's in the buffer first).
     If at least X consecutive steps between those points go up, or at least X consecutive steps go down,
     a trend has been found. An unchanged value breaks the run.
    */
    public override bool Run(PatternTestsData testData)
    {
      if (testData.Buffer.Count<X)
      {
        return false;
      }
      int indexToExamine=testData.Buffer.Count-1;
      double currentValue;
      double marker=currentValue=Convert.ToDouble(testData.Buffer[indexToExamine].Value);
      int upCount=0;
      int downCount=0;
      bool found=false;

      for (int i=0; i<Y; i++)
      {
        if (i>=testData.Buffer.Count)
        {
          break;
        }
        currentValue=Convert.ToDouble(testData.Buffer[indexToExamine-i].Value);
        // The newest point only seeds the marker; a window of Y points gives at most Y-1 steps, so
        // defaults 8 and 9 need every step in one direction.
        if (i==0)
        {
          marker=currentValue;
          continue;
        }
        else if (currentValue>marker)
        {
          marker=currentValue;
          if (upCount>0&&downCount==0)
          {
            upCount++;
          }
          else
          {
            // A change of direction starts a new run of one rather than resetting to zero.
            downCount=0;
            upCount=1;
          }
        }
        else if (currentValue<marker)
        {
          marker=currentValue;
          if (downCount>0&&upCount==0)
          {
            downCount++;
          }
          else
          {
            downCount=1;
            upCount=0;
          }
        }
        else
        {
          marker=currentValue;
          upCount=0;
          downCount=0;
        }
        found=found||upCount>=X||downCount>=X;
      }

      return found;
    }
  }
}
