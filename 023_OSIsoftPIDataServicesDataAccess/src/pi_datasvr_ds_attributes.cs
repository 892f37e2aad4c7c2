/*
 * Declares four attributes. One carries a default-value object for properties and fields, one
 * carries a version string for classes and structs, and two property-or-field markers carry no
 * data. Each may be applied at most once per target, and the shown code only stores and returns
 * the given values.
 */
using System;

namespace OSIsoft.PIDataServices.DataAccess
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class PropertyDefaultValueAttribute : Attribute
    {
        #region Private Members

        private object _value;

        #endregion Private Members

        /// <summary>
        /// Stores the value as given, including null, and DefaultValue returns that same reference.
        /// </summary>
        public PropertyDefaultValueAttribute(object value)
        {
            this._value = value;
        }

        #region Public Members

        public object DefaultValue
        {
            get { return this._value; }
        }

        #endregion Public Members
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public sealed class ObjectVersionAttribute : Attribute
    {
        #region Private Members

        private string _version;

        #endregion Private Members

        /// <summary>
        /// Keeps the version string exactly as passed; nothing here parses or checks it.
        /// </summary>
        public ObjectVersionAttribute(string version)
        {
            this._version = version;
        }

        #region Public Members

        public string Version
        {
            get { return this._version; }
        }

        #endregion Public Members
    }

    /// <summary>
    /// Carries no data, so applying it to a property or field is the whole signal; the same holds
    /// for ValidFlagAttribute below.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ModuleVersionStringAttribute : Attribute
    {
        public ModuleVersionStringAttribute()
        {
        }
    }

    /// <summary>
    /// Attribute class for Property and Field types
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ValidFlagAttribute : Attribute
    {
        public ValidFlagAttribute()
        {
        }
    }
}
