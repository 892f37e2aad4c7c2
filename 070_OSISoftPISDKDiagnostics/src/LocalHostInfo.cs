/*
 * Gathers a snapshot of the local machine into XML-serializable objects: host and OS names,
 * processor count, time zone, the current culture with its date and number formats, memory figures
 * and drives. Constructing LocalHostInfo with an SDK object builds each section, and the shown
 * section types fill themselves in their own constructors, so one call collects everything. Fields
 * meant for output are public and marked XmlAttribute or XmlElement, while helpers stay private.
 * Native and registry lookups sit in try blocks, so a missing API or key leaves a field at its
 * default instead of failing the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.VisualBasic.Devices;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace OSISoft.PISDKDiagnostics
{
    #region Local Host Info
    [Serializable]
    public class LocalHostInfo
    {

        /// <summary>
        /// Empty constructor for Serialization
        /// </summary>
        public LocalHostInfo()
        {
        }

        /// <summary>
        /// Builds every section at construction time. Only the servers table and the SDK options
        /// use the SDK object.
        /// </summary>
        public LocalHostInfo(PISDK.PISDK piSDK)
        {
            glbProps = IPGlobalProperties.GetIPGlobalProperties();
            cmInfo = new ComputerInfo();

            // The host name comes from IPGlobalProperties, the OS full name from ComputerInfo, and
            // the version string from Environment.
            HostName = glbProps.HostName;
            WindowsFullName = cmInfo.OSFullName;
            WindowsVersion = Environment.OSVersion.ToString();
            ProcessorCount = Environment.ProcessorCount.ToString();
            TimeZone = new Timezone();
            this.CultureInfo = new CultureInfo();
            this.PIEnvironmentVariables = new PIEnvironmentVariables();
            HW_Info = new HWInfo();
            NetWorkSetup = new NetSetup();
            KnownServersTable = new KnowServersTab(piSDK);
            SDKOptions = new PISDKOptions(piSDK);
            this.PINSSetup = new PINSSetup();
        }


        /// <summary>
        /// These fields are private, so XmlSerializer leaves them out of the output. The
        /// constructor replaces cmInfo with a new instance.
        /// </summary>
        private ComputerInfo cmInfo = new ComputerInfo();
        private IPGlobalProperties glbProps;

        [XmlAttribute]
        public string xmlns = "www.vendor.example/PISDK-Diags.xsd";

        [XmlAttribute]
        public string HostName;

        [XmlAttribute]
        public string WindowsFullName;

        [XmlAttribute]
        public string WindowsVersion;

        [XmlAttribute]
        public string ProcessorCount;

        [XmlElement]
        public Timezone TimeZone;

        [XmlElement]
        public CultureInfo CultureInfo;

        [XmlElement]
        public PIEnvironmentVariables PIEnvironmentVariables;

        [XmlElement]
        public HWInfo HW_Info;

        [XmlElement]
        public NetSetup NetWorkSetup;

        [XmlElement]
        public KnowServersTab KnownServersTable;

        [XmlElement]
        public PISDKOptions SDKOptions;

        [XmlElement]
        public PINSSetup PINSSetup;
    }

    [Serializable]
    public class Timezone
    {
        public Timezone()
        {
            // StandardName is used even while daylight time applies. The offset below is taken for
            // the current moment, so it includes any daylight shift; an offset of minus five hours
            // is written as "-05:00:00".
            this.ZoneName = System.TimeZone.CurrentTimeZone.StandardName;
            this.UTCOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).ToString();
        }

        [XmlAttribute]
        public string ZoneName;

        [XmlAttribute]
        public string UTCOffset;
    }

    [Serializable]
    public class DatetimeFrmt
    {
        public DatetimeFrmt()
        {
        }

        /// <summary>
        /// Copies the culture's date and time settings. Enum values such as FirstDayOfWeek are
        /// stored by name, for example "Monday".
        /// </summary>
        public DatetimeFrmt(System.Globalization.CultureInfo curCulture)
        {
            this.AMDesignator = curCulture.DateTimeFormat.AMDesignator;
            this.PMDesignator = curCulture.DateTimeFormat.PMDesignator;
            this.DateSeparator = curCulture.DateTimeFormat.DateSeparator;
            this.TimeSeparator = curCulture.DateTimeFormat.TimeSeparator;
            this.FirstDayOfWeek = curCulture.DateTimeFormat.FirstDayOfWeek.ToString();
            this.FullDateTimePattern = curCulture.DateTimeFormat.FullDateTimePattern;
            this.LongDatePattern = curCulture.DateTimeFormat.LongDatePattern;
            this.LongTimePattern = curCulture.DateTimeFormat.LongTimePattern;
            this.ShortDatePattern = curCulture.DateTimeFormat.ShortDatePattern;
            this.ShortTimePattern = curCulture.DateTimeFormat.ShortTimePattern;
            this.YearMonthPattern = curCulture.DateTimeFormat.YearMonthPattern;
            this.MonthDayPattern = curCulture.DateTimeFormat.MonthDayPattern;
            this.CalendarWeekRule = curCulture.DateTimeFormat.CalendarWeekRule.ToString();
        }

        [XmlAttribute]
        public string AMDesignator;
        [XmlAttribute]
        public string PMDesignator;
        [XmlAttribute]
        public string DateSeparator;
        [XmlAttribute]
        public string TimeSeparator;
        [XmlAttribute]
        public string FirstDayOfWeek;
        [XmlAttribute]
        public string FullDateTimePattern;
        [XmlAttribute]
        public string LongDatePattern;
        [XmlAttribute]
        public string LongTimePattern;
        [XmlAttribute]
        public string ShortDatePattern;
        [XmlAttribute]
        public string ShortTimePattern;
        [XmlAttribute]
        public string YearMonthPattern;
        [XmlAttribute]
        public string MonthDayPattern;
        [XmlAttribute]
        public string CalendarWeekRule;
    }

    [Serializable]
    public class NumberFormat
    {
        public NumberFormat()
        {
        }

        /// <summary>
        /// Copies a subset of the culture's number symbols as strings.
        /// </summary>
        public NumberFormat(System.Globalization.CultureInfo curCulture)
        {
            this.NaNSymbol = curCulture.NumberFormat.NaNSymbol;
            this.NegativeSign = curCulture.NumberFormat.NegativeSign;
            this.NumberDecimalSeparator = curCulture.NumberFormat.NumberDecimalSeparator;
            this.NumberGroupSeparator = curCulture.NumberFormat.NumberGroupSeparator;
            this.PercentSymbol = curCulture.NumberFormat.PercentSymbol;
            this.PositiveInfinitySymbol = curCulture.NumberFormat.PositiveInfinitySymbol;
            this.PositiveSign = curCulture.NumberFormat.PositiveSign;
        }

        [XmlAttribute]
        public string NaNSymbol;
        [XmlAttribute]
        public string NegativeSign;
        [XmlAttribute]
        public string NumberDecimalSeparator;
        [XmlAttribute]
        public string NumberGroupSeparator;
        [XmlAttribute]
        public string PositiveInfinitySymbol;

        [XmlAttribute]
        public string CalendarWeekRule;
        [XmlAttribute]
        public string PositiveSign;
        [XmlAttribute]
        public string PercentSymbol;
    }

    [Serializable]
    public class CultureInfo
    {
        public CultureInfo()
        {
            System.Globalization.CultureInfo thisCulture = System.Globalization.CultureInfo.CurrentCulture;
            this.Name = thisCulture.Name;
            // SysCultureName starts as the current culture's name and is replaced by the installed
            // UI culture's name when the two differ. With a current culture of de-DE and an
            // installed UI culture of en-US, it becomes en-US.
            this.SysCultureName = this.Name;
            this.EnglishName = thisCulture.EnglishName;
            this.ISO_Name = thisCulture.ThreeLetterISOLanguageName;
            this.LCID = thisCulture.LCID;
            // This is the system locale, which can differ from the user's LCID above.
            // Left 0 where kernel32 does not answer (Mono).
            try { this.SystemLCID = GetSystemDefaultLCID(); } catch (Exception) { }

            this.DateTimeFormat = new DatetimeFrmt(thisCulture);
            this.NumberFormat = new NumberFormat(thisCulture);

            System.Globalization.CultureInfo uiCulture = System.Globalization.CultureInfo.InstalledUICulture;
            if (!uiCulture.Name.Equals(thisCulture.Name))
                this.SysCultureName = uiCulture.Name;

            // Get SDK Source/Language 
            Microsoft.Win32.RegistryKey langKey = null;
            try
            {
                // OpenSubKey returns null when the key is missing, and the catch covers access
                // failures. In both cases SDKLCID and SDKLangType stay 0.
                langKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\PISystem\PI-SDK\1.0\Language");
            }
            catch (Exception)
            {
            }
            if (langKey != null)
            {
                try
                {
                    // A missing value unboxes from null and a value of another type fails the
                    // cast; either one throws into the catch. LanguageID is read first, so it is
                    // kept if only SourceType fails.
                    this.SDKLCID = (int)langKey.GetValue("LanguageID");
                    this.SDKLangType = (int)langKey.GetValue("SourceType");
                }
                catch (Exception)
                {
                }
            }
        }

        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public string EnglishName;
        [XmlAttribute]
        public string ISO_Name;
        [XmlAttribute]
        public string SysCultureName;
        [XmlAttribute]
        public int LCID;
        [XmlAttribute]
        public int SystemLCID;
        [XmlAttribute]
        public int SDKLangType;
        [XmlAttribute]
        public int SDKLCID;

        [XmlElement]
        public DatetimeFrmt DateTimeFormat;
        [XmlElement]
        public NumberFormat NumberFormat;

        /// <summary>
        /// Returns the system default locale identifier as an int. It is only called inside the try
        /// block above.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetSystemDefaultLCID();
    }
 
    [Serializable]
    public class HWInfo
    {
        public HWInfo()
        {
            ComputerInfo cmInfo = new ComputerInfo();
            this.CPUCount = Environment.ProcessorCount;
            // Integer division by 1,000,000 gives decimal megabytes, rounded down: 8,589,934,592
            // bytes becomes 8589.
            this.PhysicalMemory_MB = cmInfo.TotalPhysicalMemory / 1000000;
            this.AvaiLablePhysicalMemory_MB = cmInfo.AvailablePhysicalMemory / 1000000;
            this.VirtualMemory_MB = cmInfo.TotalVirtualMemory / 1000000;
            this.AvailableVirtualMemory_MB = cmInfo.AvailableVirtualMemory / 1000000;
            this.Disks = new DiskCollection();
        }

        [XmlAttribute]
        public long CPUCount;
        [XmlAttribute]
        public UInt64 PhysicalMemory_MB;
        [XmlAttribute]
        public UInt64 AvaiLablePhysicalMemory_MB;
        [XmlAttribute]
        public UInt64 VirtualMemory_MB;
        [XmlAttribute]
        public UInt64 AvailableVirtualMemory_MB;

        [XmlElement]
        public DiskCollection Disks;
    }

    [Serializable]
    public class DiskCollection
    {
        public DiskCollection()
        {
            // NumDisks matches the entries added to Disk, one DiskInfo per drive, in the order
            // GetDrives returns them.
            System.IO.DriveInfo[] dInfos = System.IO.DriveInfo.GetDrives();
            this.NumDisks = dInfos.Length;

            foreach (System.IO.DriveInfo dInfo in dInfos)
            {
                this.Disk.Add(new DiskInfo(dInfo));
            }
        }

        [XmlAttribute]
        public int NumDisks;

        /// <summary>
        /// The list is created in the field initializer so that it exists before the constructor
        /// body adds to it.
        /// </summary>
        [XmlElement]
        public List<DiskInfo> Disk = new List<DiskInfo>();
    }


    #endregion
}
