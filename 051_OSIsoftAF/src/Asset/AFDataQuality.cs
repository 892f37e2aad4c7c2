using System;

namespace OSIsoft.AF.Asset
{
   /// <summary>
   /// Represents quality information including information about whether the value is substituted, constant, and questionable or bad.
   /// </summary>
   [Flags]
   public enum AFValueStatus
   {
      /// <summary>
      /// Bad quality
      /// </summary>
      Bad = 0,
      /// <summary>
      /// Questionable quality
      /// (Bit 7 is set.)
      /// </summary>
      Questionable = 0x0040,
      /// <summary>
      /// Good quality
      /// (Bits 7-8 are set.)
      /// </summary>
      Good = 0x00C0,
      /// <summary>
      /// QualityMask = Good + Bad + Questionable
      /// </summary>
      QualityMask = 0xC0,
      /// <summary>
      /// Mask for the substatus bits.
      /// </summary>
      SubstatusMask = 0x003C,       // does not include quality
      /// <summary>
      /// Bad substitute value
      /// </summary>
      BadSubstituteValue = 0x003C,
      /// <summary>
      /// Uncertain substitute value
      /// (Only Bit 4 is set.)
      /// </summary>
      UncertainSubstituteValue = 0x0008,
      /// <summary>
      /// Substituted (but value not specified)
      /// (Bits 4 and 5 are set.)
      /// </summary>
      Substituted = 0x0018,
      /// <summary>
      /// Constant
      /// </summary>
      Constant = 0x0003,

      /// <summary>
      /// Annotated
      /// </summary>
      Annotated = 0x8000,

      /// <summary>
      /// The value was just written by this client and not read back from its source; an
      /// interpolated value never carries it.
      /// </summary>
      IsNew = 0x4000
   }

   /// <summary>
   /// For system states
   /// </summary>
   public enum AFSystemStateCode
   {
      /// <summary>
      /// Detail of status not known
      /// </summary>
      None = 0,

      /// <summary>
      /// Access denied.
      /// </summary>
      AccessDenied = 210,
      /// <summary>
      /// No sample in the past 24 hours.
      /// </summary>
      NoSample = 211,
      /// <summary>
      /// Not enough variables.
      /// </summary>
      NoResult = 212,
      /// <summary>
      /// Unit down.
      /// </summary>
      UnitDown = 213,
      /// <summary>
      /// Sample value is bad.
      /// </summary>
      SampleBad = 214,
      /// <summary>
      /// Equipment failure.
      /// </summary>
      EquipFail = 215,
      /// <summary>
      /// No recent lab data.
      /// </summary>
      NoLabData = 216,
      /// <summary>
      /// Trace.
      /// </summary>
      Trace = 217,

      /// <summary>
      /// DCS has failed.
      /// </summary>
      DCSFailed = 233,

      /// <summary>
      /// Bad Output
      /// </summary>
      BadOutput = 237,
      /// <summary>
      /// Scan Off
      /// </summary>
      ScanOff = 238,
      /// <summary>
      /// Scan On
      /// </summary>
      ScanOn = 239,
      /// <summary>
      /// In Configure
      /// </summary>
      Configure = 240,
      /// <summary>
      /// Failed
      /// </summary>
      Failed = 241,
      /// <summary>
      /// Error
      /// </summary>
      Error = 242,
      /// <summary>
      /// Execute..
      /// </summary>
      Execute = 243,
      /// <summary>
      /// Filtered
      /// </summary>
      Filtered = 244,
      /// <summary>
      /// Calc Off
      /// </summary>
      CalcOff = 245,

      /// <summary>
      /// I/O Timeout
      /// </summary>
      IOTimeout = 246,
      /// <summary>
      /// Set to Bad
      /// </summary>
      SetToBad = 247,
      /// <summary>
      /// No Data
      /// </summary>
      NoData = 248,
      /// <summary>
      /// Calc Failed
      /// </summary>
      CalcFailed = 249,
      /// <summary>
      /// Calc Overflow
      /// </summary>
      CalcOverflow = 250,
      /// <summary>
      /// Under Range
      /// </summary>
      UnderRange = 251,
      /// <summary>
      /// Over Range
      /// </summary>
      OverRange = 252,
      /// <summary>
      /// Point Created
      /// </summary>
      PointCreated = 253,
      /// <summary>
      /// Shutdown
      /// </summary>
      Shutdown = 254,
      /// <summary>
      /// Bad Input
      /// </summary>
      BadInput = 255,
      /// <summary>
      /// Bad Total
      /// </summary>
      BadTotal = 256,
      /// <summary>
      /// No Alarm
      /// </summary>
      NoAlarm = 257,
      /// <summary>
      /// Over UCL
      /// </summary>
      OverUCL = 258,
      /// <summary>
      /// Under LCL
      /// </summary>
      UnderLCL = 259,
      /// <summary>
      /// Over WL
      /// </summary>
      OverWL = 260,
      /// <summary>
      /// Under WL
      /// </summary>
      UnderWL = 261,
      /// <summary>
      /// Manually entered
      /// </summary>
      Substituted = 298,
      /// <summary>
      /// Invalid Data
      /// </summary>
      InvalidData = 299,
      /// <summary>
      /// Scan Timeout
      /// </summary>
      ScanTimeout = 300,

      /// <summary>
      /// No_Sample is passed to a calculation when no value was present at a specific time stamp. This state is never stored in the archive, and only appears in calculation state information.
      /// </summary>
      No_Sample = 301,

      /// <summary>
      /// The point is configured as a compresser and at that time there where no values sent into the compression algorithm
      /// </summary>
      ArcOffline = 302,

      /// <summary>
      /// Good
      /// </summary>
      Good = 305,
      /// <summary>
      /// Bad
      /// </summary>
      Bad = 307,
      /// <summary>
      /// Questionable
      /// </summary>
      Doubtful = 308,
      /// <summary>
      /// Wrong Type
      /// </summary>
      WrongType = 309,
      /// <summary>
      /// Overflow
      /// </summary>
      Overflow_st = 310,
      /// <summary>
      /// Interface Shut
      /// </summary>
      InterfaceShut = 311,
      /// <summary>
      /// Out of Service
      /// </summary>
      OutOfService = 312,
      /// <summary>
      /// Communication Fail
      /// </summary>
      CommFail = 313,
      /// <summary>
      /// Not Connect
      /// </summary>
      NotConnect = 314,
      /// <summary>
      /// Coercion Failed
      /// </summary>
      CoercionFailed = 315,
      /// <summary>
      /// Snapshot from FIX
      /// </summary>
      Snapfix = 316,
      /// <summary>
      /// Invalid Float
      /// </summary>
      InvalidFloat = 317,
      /// <summary>
      /// Future data unsupported
      /// </summary>
      FutureDataUnsupported = 318
   }
}
