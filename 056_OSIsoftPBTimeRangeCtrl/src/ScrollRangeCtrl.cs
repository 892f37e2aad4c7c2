/*
 * Lays a time span across the control's width minus both end buttons. It converts between pixels
 * and times with a ticks-per-pixel ratio that it derives from that span and width.
 */
using System;
using System.Drawing;

namespace OSIsoft.PB.TimeRangeCtrl
{public class ScrollRange:TimeRangeBase
 { int mWidth;
   public ScrollRange(int iStartButtonWidth,int iEndButtonWidth, int iControlWidth):base(iStartButtonWidth,iEndButtonWidth)
   {mWidth = iControlWidth;
    mRangeWidth = mWidth - (mStartButWidth + mEndButWidth);
    mPosLeft = mStartButWidth;
    mPosRight = mPosLeft + mRangeWidth;               
   }
   public double TicksPerPixel
   {get
     {double Ans = 1.0;
      TimeSpan sp = EndTime - StartTime;
      // Falls back to 1.0 when the width or the span is zero, so PTimeToPos and
      // DisplayRange.ScaleRangeWidth get a non-zero divisor.
      if((mRangeWidth != 0) && (sp.Ticks != 0))
       { Ans = sp.Ticks / mRangeWidth;}
      return Ans;
     }
   }
   public int Width{get { return mWidth;}}
   public override double RangeWidth
   {get
     {return mRangeWidth;}
    // Writes are ignored; the width comes only from the constructor.
    set{}
   }
   public double PTimeToPos(DateTime pDateTime)
   {TimeSpan sp = (new TimeSpan(pDateTime.Ticks - StartTime.Ticks));
    double TotalTime = sp.Ticks/this.TicksPerPixel;
    return(mPosLeft + TotalTime);
   }
   public DateTime PPosToTime(Point iPPos)
   {double Distance = iPPos.X - mPosLeft;
    TimeSpan NewTS = new TimeSpan((long)Math.Round(this.TicksPerPixel*Distance));
    return (StartTime + NewTS);
   }
    /// <summary>
    /// Unlike the Point overload, the argument is already an offset from the start pixel.
    /// </summary>
    public DateTime PPosToTime(double iPPos)
    {      TimeSpan NewTS = new TimeSpan((long)Math.Round(this.TicksPerPixel * iPPos));
           return (StartTime + NewTS);
    }

}

}
