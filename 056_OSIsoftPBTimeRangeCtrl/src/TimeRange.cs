/*
 * Models a time range drawn in whole pixels, linked to a parent it sits inside and to a child
 * drawn inside it. Each range keeps a time span per pixel in SpanPerPoint. Changing its times or
 * widths recomputes that value, resets TPos to the start and revalidates the child, so a change to
 * the parent ripples down. The drag and resize methods move the pixel edges and derive new times
 * from the parent's SpanPerPoint. They write the time fields directly, so the setters'
 * recalculation and notification don't run partway through an update, and then raise
 * TimeRangeChanged.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace OSIsoft.PB.TimeRangeCtrl
{public class TimeRange
 {//for time range display
  public TimeRange pChildTimeRange;
  public TimeRange pParentTimeRange;
  //if user drag the time range,send out a time range changed
  public DelTimeRangeChanged TimeRangeChanged;
  //for time range
  DateTime mStart;
  /// <summary>
  /// Marker stepped by DRIntervalTick. CalSpanPerPoint resets it to StartTime, so any change to the
  /// times or widths restarts it.
  /// </summary>
  DateTime mTPos; //time pos is used to synchronize the time interval
  DateTime mEnd;
  int mStartButWidth;
  int mEndedButWidth;
  int mPosLeft;
  int mPosRight;
  int mWidth;
  int mRangeWidth;
  int mThumbWidth;
  //for time value calculation
  TimeSpan mSpanPerPoint;
  long mTicksPerPoint;
  /// <summary>
  /// Seconds per DRIntervalTick step, turned into IncSpanInterval by CalSpanPerPoint; the default
  /// of 300 means 5 minutes.
  /// </summary>
  long mDtIntervalInSec;
  TimeSpan mIncSpanInterval;
  /// <summary>
  /// Defaults to the last 40 hours of local time over 58 pixels. SpanPerPoint stays zero until
  /// CalSpanPerPoint runs through a setter or InitTimeRange.
  /// </summary>
  public TimeRange()
  {mStart = DateTime.Now.AddHours(-40);
   mEnd = DateTime.Now;
   mWidth = 58;
   mRangeWidth = 58;
   mThumbWidth = 40;
   mTicksPerPoint = 1;
   mDtIntervalInSec = 300;
  }
  public DateTime StartTime
  {get{return mStart;}
   // Each time setter recomputes the per-pixel span, which also revalidates any child, before
   // listeners are told.
   set {mStart = value;
        CalSpanPerPoint();
        SendTimeRangeChanged();
       }
  }
  public string sStartTime
  {get{return mStart.ToString(System.Globalization.CultureInfo.CurrentCulture);}}
  public string sStartDate
 {get{TimeSpan ts = EndTime - StartTime;
      // Spans under 24 hours in either direction show the time of day; longer spans show only the
      // date.
      if(Math.Abs(ts.TotalHours)<24)
       {return mStart.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);}
      else
       {
        return mStart.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
       }
     }}
  public DateTime TPos
  {get{return mTPos;}
   set {mTPos = value;}
  }
  public DateTime EndTime
  {get{return mEnd;}
   set {mEnd = value;
        CalSpanPerPoint();
        SendTimeRangeChanged();
       }
  }
  public string sEndTime
  {get{return mEnd.ToString(System.Globalization.CultureInfo.CurrentCulture);}}
  public string sEndDate
  {get{TimeSpan ts = EndTime - StartTime;
      if(Math.Abs(ts.TotalHours)<24)
       {return mEnd.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);}
      else
       {
        return mEnd.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
       }
      }}
  public TimeSpan Range
  {get{return this.EndTime - this.StartTime;}}
      
  //for time range ,all properties arange with pixel unit
  public int StartButWidth
  {get{return mStartButWidth;}
   set{mStartButWidth = value;}
  }
  public int EndedButWidth
  {get{return mEndedButWidth;}
   set{mEndedButWidth = value;}
  }
  public int PosLeft
  {get{return mPosLeft;}
   set{mPosLeft = value;}
  }
  public int PosRight
  {get{return mPosRight;}
   set{mPosRight = value;}
  }
  public int RangeWidth
  {get{return mRangeWidth;}
   // The RangeWidth and Width setters also rerun CalSpanPerPoint.
   set{mRangeWidth = value;
       CalSpanPerPoint();}
  }
  public int ThumbWidth
  {get{return mThumbWidth;}
   set{mThumbWidth = value;}
  }
  public int Width
  {get{return mWidth;}
   set{mWidth = value;
       CalSpanPerPoint();}
  }
  /// <summary>
  /// Sizes a child from its own span on the parent's scale, never narrower than both buttons: 8
  /// hours on a parent with 3 minutes per pixel gives 160 pixels.
  /// </summary>
  public void InitTimeRange()
  {CalSpanPerPoint();
   if(pParentTimeRange != null)
    {TimeSpan sp = this.EndTime - this.StartTime;
     int NewRangeWidth = (int)(sp.Ticks /pParentTimeRange.SpanPerPoint.Ticks);
     if (NewRangeWidth < StartButWidth + EndedButWidth)
      {
       RangeWidth = StartButWidth + EndedButWidth;
      }
     else
      {RangeWidth = NewRangeWidth;}
    }   
  }
  /// <summary>
  /// Keeps the start's pixel only when it lies strictly between the parent's left edge and its
  /// right edge minus Width. The start is then snapped to that whole pixel; otherwise it jumps to
  /// the parent's start and left edge. The span is kept in both cases.
  /// </summary>
  public void ValidateTimeRange()
  {CalSpanPerPoint();
   if(pParentTimeRange != null)
    {TimeSpan sp = this.EndTime - this.StartTime;
    //first check the start time
     int xPos = pParentTimeRange.PTimeToPos(this.StartTime);
     if((xPos > pParentTimeRange.PosLeft)&&(xPos < pParentTimeRange.PosRight - this.Width))
      {//drag inside pParentTimerange
       PosLeft = xPos;
       mStart = pParentTimeRange.PPosToTime(xPos - pParentTimeRange.PosLeft);
      }
     else
      {PosLeft = pParentTimeRange.PosLeft;
       mStart = pParentTimeRange.StartTime;
      }
     mEnd = mStart + sp;
     SendTimeRangeChanged();
    }         
  }
  private void CalSpanPerPoint()
  {TimeSpan sp = this.EndTime - this.StartTime;
   // A width below 1 is forced to 2 through the RangeWidth setter, which runs this method once
   // with the valid width before the outer call continues.
   if (RangeWidth < 1) 
    {RangeWidth = 2;}
   mSpanPerPoint = new TimeSpan(sp.Ticks / this.RangeWidth);
   // Only whole seconds are used, because the long value is cast to int.
   IncSpanInterval = new TimeSpan(0,0,(int)mDtIntervalInSec);
   TPos = this.StartTime;
   // Runs last, so the child is placed using this range's new SpanPerPoint.
   if(pChildTimeRange != null)
    {pChildTimeRange.ValidateTimeRange();}

  }
  public void SendTimeRangeChanged()
  {
     if (TimeRangeChanged != null)
      { TimeRangeChanged(this.StartTime, this.EndTime);}
  }
  public TimeSpan SpanPerPoint
  {get{return mSpanPerPoint;}
   set {mSpanPerPoint = value;}
  }
  public long TicksPerPoint
  {set{this.mTicksPerPoint = value;}}
  public long DtIntervalInSec
  {get{return mDtIntervalInSec;}
   set {mDtIntervalInSec = value;
        CalSpanPerPoint();
       }
  }
  public TimeSpan IncSpanInterval
  {get { return mIncSpanInterval;}
    set { mIncSpanInterval = value;}
  }
  public DateTime PPosToTime(Point iPPos)
  {int Distance = iPPos.X - this.PosLeft;
   TimeSpan NewTS = new TimeSpan(mSpanPerPoint.Ticks*Distance);
   return (this.StartTime + NewTS);
  }
  public DateTime PPosToTime(int iPPos)
  {
   TimeSpan NewTS = new TimeSpan(mSpanPerPoint.Ticks * iPPos);
   return (this.StartTime + NewTS);
  }
  public int PTimeToPos(DateTime pDateTime)
  {TimeSpan sp = (new TimeSpan(pDateTime.Ticks - StartTime.Ticks));
   // Integer division truncates, so a time 1.5 pixels past the start maps to PosLeft + 1.
   int TotalTime = (int)(sp.Ticks/mSpanPerPoint.Ticks);
   return(PosLeft + TotalTime);
  }
  /// <summary>
  /// Grows the range leftwards by iDistance pixels. The start moves that many parent pixels
  /// earlier, and the end is rebuilt from the start plus the new width. The RangeWidth setter
  /// recalculates with the old times; the later Width assignment reruns CalSpanPerPoint with the
  /// new ones.
  /// </summary>
  public void SpanStartTime(int iDistance)
  {RangeWidth += iDistance;
   if(pParentTimeRange != null)
    {TimeSpan NewSpan = new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks * iDistance * -1);
     mStart = this.StartTime.Add(NewSpan);
     mEnd = StartTime + new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks*RangeWidth);
    }
   Width = RangeWidth;
   ThumbWidth = RangeWidth - (StartButWidth + EndedButWidth);
   PosRight = PosLeft + StartButWidth + ThumbWidth + EndedButWidth;
   SendTimeRangeChanged();
  }
  public void SpanEndTime(int iDistance)
  {RangeWidth += iDistance;
   if(pParentTimeRange != null)
    {
      mEnd = StartTime + new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks*RangeWidth);
    }
   Width = RangeWidth;
   ThumbWidth = RangeWidth - (StartButWidth + EndedButWidth);
   PosRight = PosLeft + StartButWidth + ThumbWidth + EndedButWidth;
   SendTimeRangeChanged();
  }
  /// <summary>
  /// A positive distance moves the start later and narrows the range while the right edge stays
  /// fixed.
  /// </summary>
  public void MoveStartTimeBy(int distance)
  {RangeWidth -= distance;
   if (pParentTimeRange != null)
    {TimeSpan NewSpan = new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks * distance);
     mStart += NewSpan;
    }     
   Width = RangeWidth;
   ThumbWidth = RangeWidth - (StartButWidth + EndedButWidth);
   PosLeft = PosRight - RangeWidth;
   SendTimeRangeChanged();
  }

  public void MoveEndTimeBy(int distance)
  {RangeWidth += distance;
   if(pParentTimeRange != null)
      mEnd = StartTime + new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks*RangeWidth);
   Width = RangeWidth;
   ThumbWidth = RangeWidth - (StartButWidth + EndedButWidth);
   PosRight = PosLeft + StartButWidth + ThumbWidth + EndedButWidth;
   SendTimeRangeChanged();
  }
  public void MoveStartTimeTo(int newLeft)
  {int distance = PosLeft - newLeft;
   RangeWidth +=distance;
   if (pParentTimeRange != null)
    {TimeSpan NewSpan = new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks*(distance*-1));
     this.mStart = this.StartTime.Add(NewSpan);
    }
   Width = RangeWidth;
   ThumbWidth = RangeWidth - (StartButWidth + EndedButWidth);
   PosLeft = newLeft;
   SendTimeRangeChanged();
  }

  public void MoveEndTimeTo(int newRight)
  {int distance = newRight - PosRight;
   RangeWidth += distance;
   if (pParentTimeRange != null)
    {mEnd = StartTime + new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks*RangeWidth);}
   Width = RangeWidth;
   ThumbWidth = RangeWidth - (StartButWidth + EndedButWidth);
   PosRight = PosLeft + StartButWidth + ThumbWidth + EndedButWidth;
   SendTimeRangeChanged();
  }
  /// <summary>
  /// The start is the parent's start plus the offset past the parent's start button, and the span
  /// is kept. Listeners are notified before PosRight is reset, so during the callback it still
  /// holds the old value.
  /// </summary>
  public void PosTime(int iPos)
  {//reposition timerange
   //align left with parent time range
   PosLeft = iPos;
   if (pParentTimeRange != null)
    {TimeSpan tp = mEnd - mStart;
     int NewDistance = PosLeft - pParentTimeRange.StartButWidth;
     TimeSpan NewSpan = new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks*NewDistance);
     mStart =pParentTimeRange.StartTime + NewSpan;
     TPos = mStart;
     mEnd = mStart + tp;
     SendTimeRangeChanged();
     //reset pos right
     PosRight = PosLeft + RangeWidth;
    }
  }

  public void MoveTime(int iDistance)
  {PosLeft += iDistance;
   PosTime(PosLeft);
  }

  /// <summary>
  /// PosTime first shifts the range and notifies. The width then shrinks by twice iDistance,
  /// written to mRangeWidth to skip recalculation. The times are rebuilt and a second notice is
  /// sent. iDistance 5 moves the left edge +5 and the right edge -5.
  /// </summary>
  public void SizingTime(int iDistance)
  {//reposition posleft
   PosLeft +=iDistance;
   //reset the time range width
   PosTime(PosLeft);
   mRangeWidth += iDistance * -1;
   mRangeWidth += iDistance* -1;   
   if(pParentTimeRange != null)
    {mStart = pParentTimeRange.PPosToTime(PosLeft - pParentTimeRange.PosLeft);
     mEnd = StartTime
         + new TimeSpan(pParentTimeRange.mSpanPerPoint.Ticks*RangeWidth);
     SendTimeRangeChanged();
    }
   Width = RangeWidth;
   ThumbWidth = RangeWidth - (StartButWidth + EndedButWidth);
   PosRight = PosLeft + StartButWidth + ThumbWidth + EndedButWidth;
  }
  /// <summary>
  /// Advances TPos by iDistance intervals, for example 2 × 300 s = 10 minutes, moves the left edge
  /// to TPos's pixel on the parent and shifts both times. Reaching the parent's end wraps the range
  /// to the parent's start with the same span and returns true. The new pixel is written to the
  /// console.
  /// </summary>
  public Boolean DRIntervalTick(int iDistance)
  {Boolean RetVal = false;
   TimeSpan sp = new TimeSpan(iDistance * IncSpanInterval.Ticks);
   TPos += sp;
   if (pParentTimeRange != null)
    {int NewDistance = pParentTimeRange.PTimeToPos(TPos);     
     PosLeft = NewDistance;
     PosRight = PosLeft + RangeWidth;
     mStart += sp;
     this.mEnd +=  sp;
     if (this.mEnd >= pParentTimeRange.EndTime)
      {RetVal = true;}
     if(RetVal == true)
      {//restart this time range from pParentTimeRange.StartTime
       PosLeft = pParentTimeRange.PosLeft;
       PosRight = PosLeft + RangeWidth;
       sp = mEnd - mStart;
       mStart = pParentTimeRange.StartTime;
       mEnd = mStart + sp;
       TPos = mStart;
      }
     SendTimeRangeChanged();
     Console.WriteLine(NewDistance.ToString());
    }      
   return RetVal;
  }
 }
}
