/*
 * Keeps a movable sub-range, with start and end times and left and right pixel edges, inside a
 * parent ScrollRange. It converts between pixels and time with the parent's TicksPerPixel. The
 * drag, resize, reposition and timer-tick methods first change the pixel edges or the width, then
 * clamp them against the button widths and the parent's width. They then derive the new start and
 * end times from the parent's scale and report the result through SendTimeRangeChanged. The parent
 * must already have its times and layout set, since the constructor reads its edges, end time and
 * scale.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.PB.Utilities;

namespace OSIsoft.PB.TimeRangeCtrl
{public class DisplayRange:TimeRangeBase
 {
    //via the time range changed interface
    public DelUTCTimeRangeChanged TimeRangeChanged;
    public DelStringTimeRangeChanged TimeRangeChangedString;
    public DelScrollByTime TimeScrollChanged;
    /// <summary>
    /// Parent that supplies the pixel-to-time scale and the bounds this range is clamped to; every
    /// method except MoveTime and the constructor checks it for null before using it.
    /// </summary>
    ScrollRange pParentTimeRange;
    /// <summary>
    /// Value passed to TimeScrollChanged by the Scroll action; it is written through ScrollSeconds.
    /// </summary>
    public double mSecondsToMove;
    /// <summary>
    /// Step length in seconds for DRIntervalTick, starting at 1.0.
    /// </summary>
    private double mDtIntervalInSec;
    /// <summary>
    /// Starts as an 8-hour window ending at the parent's end time. AlignTimeRange(true) then
    /// recomputes the pixel width from that span and moves the window so that it begins at the
    /// parent's start time and left edge, which replaces the initial 40-pixel thumb width.
    /// </summary>
    public DisplayRange(int iStartButtonWidth, int iEndButtonWidth,
                         ScrollRange pParent):base(iStartButtonWidth,iEndButtonWidth)
    {
     pParentTimeRange = pParent;
     mDtIntervalInSec = 1.0;
     mRangeWidth = mStartButWidth + mEndButWidth + 40;

     //try to use the parent to get the basic information
     mPosLeft = pParent.PosLeft;
     mPosRight = mPosLeft + mRangeWidth;
     mEnd = pParent.EndTime;
     mStart = mEnd.AddHours(-8);
     //now align the display range to its parent
     AlignTimeRange(true);
    }
    public double ScrollSeconds
    {set
       { mSecondsToMove = value;}
    }
    public double DtIntervalInSec
    {set
       { mDtIntervalInSec = value;}
    }
    public override double RangeWidth
    {get
      {return mRangeWidth;}
     set
      {mRangeWidth = value;}
    }
    /// <summary>
    /// The whole dispatch is skipped unless TimeRangeChanged is set. The action then picks the
    /// delegate: UTC start and end for a drag, the formatted strings for manual entry, and
    /// mSecondsToMove for a scroll. Any other action sends nothing.
    /// </summary>
    public void SendTimeRangeChanged(General.TimeAction action)
    {if (this.TimeRangeChanged != null)
       {switch (action)
          {case General.TimeAction.DragTimeRangeInside:
                  TimeRangeChanged(this.GetStartTimeUTC(),this.GetEndTimeUTC(), false);
           break;
           case General.TimeAction.ManualEnter:
                  TimeRangeChangedString(this.StartTimeString, this.EndTimeString, false);
           break;
           case General.TimeAction.Scroll:
                  this.TimeScrollChanged(this.mSecondsToMove, false);
           break;
          }
       }
    }
    public void ScaleRangeWidth()
    {
     if (pParentTimeRange != null)
       { if(pParentTimeRange.TicksPerPixel != 0)
          {TimeSpan sp = this.EndTime - this.StartTime;
           // Example: a parent spanning 24 hours over 480 pixels has 8.64e11 / 480 = 1.8e9 ticks
           // per pixel, which is 3 minutes per pixel, so an 8-hour span becomes 2.88e11 / 1.8e9 =
           // 160 pixels.
           double newWidth = sp.Ticks / pParentTimeRange.TicksPerPixel;
           if (newWidth < StartButWidth + EndButWidth)
            { mRangeWidth = StartButWidth + EndButWidth; }
           else
            { mRangeWidth = newWidth;}
          }
       }
    }
    /// <summary>
    /// Clamps mRangeWidth to at least the sum of both button widths and at most the parent's
    /// RangeWidth; without a parent nothing changes.
    /// </summary>
    public void CheckRangeWidth()
    {if (pParentTimeRange != null)
      {if (mRangeWidth < StartButWidth + EndButWidth)
        { mRangeWidth = StartButWidth + EndButWidth; }
       else
        {if (mRangeWidth > pParentTimeRange.RangeWidth)
          {mRangeWidth = pParentTimeRange.RangeWidth; }
        }
      }
    }

    /// <summary>
    /// Keeps the time span and recomputes the pixel width. It then snaps either the left edge and
    /// start time to the parent's left edge and start, or the right edge and end time to the
    /// parent's right edge and end.
    /// </summary>
    public void AlignTimeRange(bool bAlignLeft)
    {ScaleRangeWidth();
     //keep the time range width unchanged, this means that the time is not changed
     if (pParentTimeRange != null)
      {TimeSpan sp = this.EndTime - this.StartTime;
       if (bAlignLeft == true)
        {//posLeft could be smaller than the parent display range,but it does not matter
         //since it is clip
         mPosLeft = pParentTimeRange.PosLeft;
         mPosRight = mPosLeft + mRangeWidth;
         mStart = pParentTimeRange.StartTime;
         mEnd = mStart + sp;
        }
       else
        {mPosRight = pParentTimeRange.PosRight;
         mPosLeft = mPosRight - mRangeWidth;
         mEnd = pParentTimeRange.EndTime;
         mStart = mEnd - sp;
        }
      }

    }
    public void PositionTimeRange(bool bLeftAlign, General.TimeAction action)
    {ScaleRangeWidth();
     if (pParentTimeRange != null)
      {TimeSpan sp = this.EndTime - this.StartTime;
       double newPos = pParentTimeRange.PTimeToPos(this.StartTime);
       // The start's pixel is accepted only if the whole width still fits between the parent's
       // edges; otherwise the range snaps to the side chosen by bLeftAlign. The action is passed
       // on so that the caller decides which delegate fires.
       if ((newPos >= pParentTimeRange.PosLeft)
           && (newPos <= pParentTimeRange.PosRight - mRangeWidth))
         {//new location is valid
          mPosLeft = newPos;
          mPosRight = mPosLeft + mRangeWidth;
          this.mEnd = mStart + sp;
         }
       else
         {//align to left or right
          AlignTimeRange(bLeftAlign);
         }
       SendTimeRangeChanged(action);
      }
    }
    /// <summary>
    /// A positive distance drags the start edge rightwards: the width shrinks, the right edge stays
    /// fixed, and the start is recomputed from the left pixel's offset past the parent's start
    /// button. Example: mPosLeft 100, StartButWidth 20 and 1.8e9 ticks per pixel give 80 × 3 min,
    /// so the start lands 4 hours after the parent's start.
    /// </summary>
    public void MoveStartTimeBy(double distance)
    {mRangeWidth -= distance;
     CheckRangeWidth();
     mPosLeft = mPosRight - mRangeWidth;
     if(pParentTimeRange != null)
      {TimeSpan sp = new TimeSpan((long)Math.Round(
          pParentTimeRange.TicksPerPixel*(mPosLeft - pParentTimeRange.StartButWidth)));
       this.mStart = pParentTimeRange.StartTime + sp;
      }    
     SendTimeRangeChanged(General.TimeAction.DragTimeRangeInside);
    }

    public void MoveEndTimeBy(double distance)
    {mRangeWidth += distance;
     CheckRangeWidth();
     if(pParentTimeRange != null)
      {this.mEnd = this.StartTime
             + new TimeSpan((long)Math.Round(pParentTimeRange.TicksPerPixel*mRangeWidth));
      }     
     double ThumbWidth = mRangeWidth - (StartButWidth + EndButWidth);
     // The thumb width plus both buttons adds back up to mRangeWidth, so this is left + width.
     mPosRight = mPosLeft + StartButWidth + ThumbWidth + EndButWidth;
     SendTimeRangeChanged(General.TimeAction.DragTimeRangeInside);
    }
    public void MoveStartTimeTo(double newLeft)
    {double distance = mPosLeft - newLeft;
     mRangeWidth += distance;
     CheckRangeWidth();
     if (pParentTimeRange != null)
      {TimeSpan sp = new TimeSpan((long)Math.Round(pParentTimeRange.TicksPerPixel*(distance*-1)));
       this.mStart = this.StartTime.Add(sp);
      }
     mPosLeft = newLeft;
     SendTimeRangeChanged(General.TimeAction.DragTimeRangeInside);
    }

    /// <summary>
    /// Mirror of MoveStartTimeTo for the right edge: the end follows from the start plus the
    /// clamped width, and the right edge is rebuilt from the left edge.
    /// </summary>
    public void MoveEndTimeTo(double newRight)
    {double distance = newRight - mPosRight;
     mRangeWidth += distance;
     if (pParentTimeRange != null)
      {CheckRangeWidth();
       this.mEnd = this.StartTime + new TimeSpan((long)Math.Round(
                                pParentTimeRange.TicksPerPixel * mRangeWidth));
      }     
     double ThumbWidth = mRangeWidth - (StartButWidth + EndButWidth);
     mPosRight = mPosLeft + StartButWidth + ThumbWidth + EndButWidth;
     SendTimeRangeChanged(General.TimeAction.DragTimeRangeInside);
    }

    /// <summary>
    /// Clamps the requested left pixel so that the whole range stays inside the parent, and keeps
    /// the current span. Without a parent nothing moves and nothing is sent.
    /// </summary>
    public void PosTime(double dPos)
    {//reposition timerange
     //align left with parent time range
     if (pParentTimeRange != null)
       {if (dPos < pParentTimeRange.PosLeft)
        { mPosLeft = pParentTimeRange.PosLeft; }
       else
        { if (dPos > pParentTimeRange.PosRight - mRangeWidth)
           {mPosLeft = pParentTimeRange.PosRight - mRangeWidth;}
          else
           {mPosLeft = dPos;}
        }
      TimeSpan sp = mEnd - mStart;
      double NewDistance = mPosLeft - pParentTimeRange.StartButWidth;
      // PPosToTime(double) takes an offset from the parent's start, hence the subtraction of
      // StartButWidth, which is also where ScrollRange puts its PosLeft.
      mStart = pParentTimeRange.PPosToTime(NewDistance);
      mEnd = mStart + sp;
      mPosRight = mPosLeft + mRangeWidth;
      SendTimeRangeChanged(General.TimeAction.DragTimeRangeInside);
     }
    }

    /// <summary>
    /// A move that would push the left edge past the parent's left edge is ignored rather than
    /// clamped; moves past the right side are clamped by PosTime.
    /// </summary>
    public void MoveTime(double dDistance)
    {if (mPosLeft + dDistance < pParentTimeRange.PosLeft)
       {return;}

     mPosLeft += dDistance;
     PosTime(mPosLeft);
    }

    public void SizingTime(int iDistance)
    {//reposition posleft
     // The left edge moves by iDistance while the width shrinks by twice that amount, so the right
     // edge moves the opposite way: iDistance 5 gives left +5, width -10, right -5.
     mPosLeft +=iDistance;
     //reset the time range width
     mRangeWidth += iDistance * -1;
     mRangeWidth += iDistance* -1;
     if(pParentTimeRange != null)
      {CheckRangeWidth();
       mStart = pParentTimeRange.PPosToTime(mPosLeft-pParentTimeRange.StartButWidth);
       mEnd = StartTime
         + new TimeSpan((long)Math.Round(pParentTimeRange.TicksPerPixel * mRangeWidth));

       mPosRight = PosLeft + mRangeWidth;
       SendTimeRangeChanged(General.TimeAction.DragTimeRangeInside);
      }
    }
    /// <summary>
    /// Shifts the whole range by iDistance steps of mDtIntervalInSec, with the step truncated to
    /// whole milliseconds; at 1.0 second and iDistance 5 it moves 5 seconds. It returns true after
    /// reaching the parent's end and wrapping back to the parent's start with the same span.
    /// Without a parent it returns false and changes nothing.
    /// </summary>
    public Boolean DRIntervalTick(int iDistance)
    {Boolean RetVal = false;
     TimeSpan IncSpanInterval
         = new TimeSpan(0, 0, 0, 0,(int)(this.mDtIntervalInSec * 1000));
     TimeSpan sp = new TimeSpan(iDistance * IncSpanInterval.Ticks);
     DateTime TPos = mStart + sp;
     DateTime tStart = ConvertUTCTimeToDateTime(GetStartTimeUTC());
     if (pParentTimeRange != null)
     {double NewDistance = pParentTimeRange.PTimeToPos(TPos);
      mPosLeft = NewDistance;
      mPosRight = mPosLeft + mRangeWidth;
      mStart += sp;
      this.mEnd +=  sp;
      if (this.mEnd >= pParentTimeRange.EndTime)
        {RetVal = true;}
      if (RetVal == true)
     {//restart this time range from pParentTimeRange.StartTime
      mPosLeft = pParentTimeRange.PosLeft;
      mPosRight = mPosLeft + mRangeWidth;
      sp = mEnd - mStart;
      mStart = pParentTimeRange.StartTime;
      mEnd = mStart + sp;
      TPos = mStart;
     }
      SendTimeRangeChanged(General.TimeAction.DragTimeRangeInside);
     }
     return RetVal;
    }

  }

}
