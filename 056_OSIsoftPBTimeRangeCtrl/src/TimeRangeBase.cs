using System;

namespace OSIsoft.PB.TimeRangeCtrl
{
 /// <summary>
 /// A time span laid out on the control in pixels: its start and end times (UTC), its left and right
 /// edges, its width and the widths of the buttons at its two ends. Times in seconds ("UTC") count from
 /// 1 January 1970 UTC, as the time server does.
 /// </summary>
 public abstract class TimeRangeBase
 {
  /// <summary>The latest time the control keeps: the highest time in seconds the time server holds.</summary>
  public const double MaxUTC = int.MaxValue;
  static readonly DateTime UTCBase = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
  protected DateTime mStart;
  protected DateTime mEnd;
  protected double mPosLeft;
  protected double mPosRight;
  protected double mRangeWidth;
  protected int mStartButWidth;
  protected int mEndButWidth;
  string mStartTimeString;
  string mEndTimeString;
  /// <summary>
  /// Starts as the 40 hours up to now, five times the display range's 8 hours.
  /// </summary>
  protected TimeRangeBase(int iStartButtonWidth, int iEndButtonWidth)
  {mStartButWidth = iStartButtonWidth;
   mEndButWidth = iEndButtonWidth;
   mEnd = DateTime.UtcNow;
   mStart = mEnd.AddHours(-40);
  }
  public abstract double RangeWidth {get; set;}
  public DateTime StartTime
  {get {return mStart;}
   set {mStart = value;}
  }
  public DateTime EndTime
  {get {return mEnd;}
   set {mEnd = value;}
  }
  /// <summary>The start as the host gave or the user typed it (such as "*-8h"); the times above stay absolute.</summary>
  public string StartTimeString
  {get {return mStartTimeString;}
   set {mStartTimeString = value;}
  }
  public string EndTimeString
  {get {return mEndTimeString;}
   set {mEndTimeString = value;}
  }
  public double PosLeft
  {get {return mPosLeft;}}
  public double PosRight
  {get {return mPosRight;}}
  public int StartButWidth
  {get {return mStartButWidth;}}
  public int EndButWidth
  {get {return mEndButWidth;}}
  public double GetStartTimeUTC()
  {return ConvertDateTimeToUTC(mStart);}
  public double GetEndTimeUTC()
  {return ConvertDateTimeToUTC(mEnd);}
  public void SetStartTimeUTC(double dStart)
  {StartTime = ConvertUTCTimeToDateTime(dStart);}
  public void SetEndTimeUTC(double dEnd)
  {EndTime = ConvertUTCTimeToDateTime(dEnd);}
  /// <summary>Seconds since 1970 of a time read as UTC, whatever its Kind.</summary>
  public static double ConvertDateTimeToUTC(DateTime dt)
  {return (double)(dt.Ticks - UTCBase.Ticks) / TimeSpan.TicksPerSecond;}
  public static DateTime ConvertUTCTimeToDateTime(double dUTC)
  {return UTCBase.AddTicks((long)Math.Round(dUTC * TimeSpan.TicksPerSecond));}
 }
}
