/*
 * Holds the name and version text of one PI server and treats two instances as equal when both
 * strings match, so hash sets can merge servers found on different outputs. Both values are set
 * once, through private setters, in the constructor.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;

namespace OSIsoft.AN.UI
{
    class ANPIServerViewModel : ANNotifyPropertyChanged, IEquatable<ANPIServerViewModel>
    {
        public ANPIServerViewModel(string serverName, string serverVersion)
        {
            this.Name = serverName;
            this.VersionNumber = serverVersion;
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            private set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private string _versionNumber;

        public string VersionNumber
        {
            get { return _versionNumber; }
            private set
            {
                _versionNumber = value;
                OnPropertyChanged("VersionNumber");
            }
        }

        #region IEquatable

        public bool Equals(ANPIServerViewModel obj)
        {
            // True only when obj is not null and both name and version match by ordinal string
            // equality.
            return !(obj == null || !obj.Name.Equals(this.Name) || !obj.VersionNumber.Equals(this.VersionNumber));
        }

        public override bool Equals(object obj)
        {
            // An exact type match is required, so a derived type never equals this one.
            if (obj == null || GetType() != obj.GetType())
                return false;
            var output = (ANPIServerViewModel)obj;

            return (output.Name.Equals(this.Name) && output.VersionNumber.Equals(this.VersionNumber));
        }

        public override int GetHashCode()
        {
            var name = this.Name == null ? 0 : this.Name.GetHashCode();
            var version = this.VersionNumber == null ? 0 : this.VersionNumber.GetHashCode();

            // XOR combines both hashes, with a null part counting as 0; equal objects get equal
            // hashes because equality uses the same two strings.
            return name ^ version;
        }

        #endregion
    }
}
