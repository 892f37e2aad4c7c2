using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;


namespace OSISoft.PISDKDiagnostics
{
    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Capture information about the logical disk drives.</para>
    /// </summary>
    /// 
    [Serializable]
    public class DiskInfo
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The name of the drive.  That is generally the drive letter.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String DriveName;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The Type of drive.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String FileType;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The Volume label.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String VolumeLabel;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The File system used for the drive.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String FileSystem;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The amount of free space on the drive in MB.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public long TotalAvailableSpace_MB=0;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The total space available on the drive in MB.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public long TotalDriveSize_MB=0;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        /// 
        public DiskInfo()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Function to create an instance of the DiskInfo class.</para>
        /// </summary>
        /// 
        public DiskInfo(DriveInfo d)
        {
            // Name and type are read for every drive. Label, format and sizes are read only when
            // the drive is ready, because those queries fail on an empty removable or disconnected
            // drive.
            DriveName = d.Name;
            FileType = d.DriveType.ToString();
            if (d.IsReady)
            {
                VolumeLabel = d.VolumeLabel;
                FileSystem = d.DriveFormat;
                // Sizes use decimal megabytes and truncate, so 2,500,000 free bytes gives 2. Both
                // size fields stay 0 for drives that are not ready.
                TotalAvailableSpace_MB = d.TotalFreeSpace / 1000000;
                TotalDriveSize_MB = d.TotalSize / 1000000;
            }
        }
    }

}
