using System;

namespace OSIsoft.PB.TimeRangeCtrl
{
 /// <summary>A range's new start and end times.</summary>
 public delegate void DelTimeRangeChanged(DateTime dtStart, DateTime dtEnd);
 /// <summary>The display range's new start and end in seconds since 1970 UTC.</summary>
 public delegate void DelUTCTimeRangeChanged(double dStartTime, double dEndTime, bool synching);
 /// <summary>The display range's new start and end as time strings (such as "*-8h" and "*").</summary>
 public delegate void DelStringTimeRangeChanged(string sStartTime, string sEndTime, bool synching);
 /// <summary>The display range moved by this many seconds.</summary>
 public delegate void DelScrollByTime(double dSeconds, bool synching);
 /// <summary>The host's display and its start and end time strings.</summary>
 public delegate PBObjLib.Display DelGetDisplayTimes(out string sStartTime, out string sEndTime);
}
