using System;
using System.Collections.Generic;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Represents a point class on a PI data archive
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("PIPointClass '{ToString()}' {ID}")]
	public sealed class PIPointClass : IAFNamedObject, IComparable, IComparable<PIPointClass>, IEquatable<PIPointClass>
	{
		private string _name;
		private PIPointClasses _parentCollection;
		private StreamPointClass _streamPointClass;
		private Dictionary<string, object> _pointAttributeValues;

		/// <summary>
		/// Constructor called by factory method on PIPointClasses
		/// </summary>
		internal PIPointClass(PIPointClasses parentCollection, string name, StreamPointClass streamPointClass)
		{
			_parentCollection = parentCollection;
			_name = name;
			_streamPointClass = streamPointClass;
		}

		/// <summary>
		/// The name of the point class
		/// </summary>
		public string Name
		{
			get { return AFObject.NonNullString(_name); }
		}
	
		/// <summary>
		/// PI server to which the point class belongs
		/// </summary>
		public PIServer Server
		{
			get { return _parentCollection.Server; }
		}

		/// <summary>
		/// Returns the specified point class attribute's value
		/// </summary>
		public object GetAttributeValue(string name)
		{
			// An unknown attribute name throws KeyNotFoundException; lookup ignores case.
			return GetAttributes()[name];
		}

		/// <summary>
		/// Returns a point class attributes dictionary containing names and values
		/// </summary>
		public IDictionary<string, object> GetAttributes()
		{
			LoadPointAttributes();

			// The StreamPointClass class does not retrieve ptclassname point class attribute.
			// To be consistent with PI SDK 1.4, this method will return a point class attribute
			// dictionary that contains the point class name attribute.
			if (_pointAttributeValues != null)
			{
				// The name is written into the cached dictionary itself, so it persists for later
				// calls.
				_pointAttributeValues["ptclassname"] = _name;
			}

			// A copy is returned so callers cannot change the cache; if no stream class was
			// supplied the cache stays null and this constructor throws.
			Dictionary<String, Object> pointAttributesSubstituted = new Dictionary<String, Object>(_pointAttributeValues, StringComparer.OrdinalIgnoreCase);
			return pointAttributesSubstituted;
		}

		/// <summary>
		/// Standard ToString implementation
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Base class comparison method
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;

			// Throws when the two objects' types are unrelated; null sorts before any point class.
			if ((this.GetType() != obj.GetType()) && !this.GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(this.GetType()))
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), this.GetType()), "obj");

			return this.CompareTo(obj as PIPointClass);
		}

		/// <summary>
		/// Standard comparison method
		/// </summary>
		public int CompareTo(PIPointClass obj)
		{
			if ((object)obj == null)
				return 1;
			// Ordering uses current-culture case-insensitive comparison, while Equals uses ordinal
			// case-insensitive, so the two can disagree for some names.
			return string.Compare(this.Name, obj.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Standard Equals implementation
		/// </summary>
		public bool Equals(PIPointClass obj)
		{
			try
			{
				if ((object)obj == null)
					return false;

				return String.Equals(this.Name, obj.Name, StringComparison.OrdinalIgnoreCase);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Standard Object overload for Equals
		/// </summary>
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIPointClass);
		}

		/// <summary>
		/// Base class hash code generator
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public override int GetHashCode()
		{
			// The hash ignores case, as Equals does.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(this.Name);
		}

		/// <summary>
		/// Standard comparison overload
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator ==(PIPointClass lhs, PIPointClass rhs)
		{
			if ((object)lhs == null)
				return (object)rhs == null;

			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Standard comparison overload
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator !=(PIPointClass lhs, PIPointClass rhs)
		{
			if ((object)lhs == null)
				return (object)rhs != null;

			return !lhs.Equals(rhs);
		}

		/// <summary>
		/// Standard comparison overload
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <(PIPointClass lhs, PIPointClass rhs)
		{
			// Null sorts first: null < x holds for any non-null x.
			if ((object)lhs == null)
				return (object)rhs != null;

			return lhs.CompareTo(rhs) < 0;
		}

		/// <summary>
		/// Standard comparison overload
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <=(PIPointClass lhs, PIPointClass rhs)
		{
			if ((object)lhs == null)
				return true;

			return lhs.CompareTo(rhs) <= 0;
		}

		/// <summary>
		/// Standard comparison overload
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >(PIPointClass lhs, PIPointClass rhs)
		{
			if ((object)lhs == null)
				return false;

			return lhs.CompareTo(rhs) > 0;
		}

		/// <summary>
		/// Standard comparison overload
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >=(PIPointClass lhs, PIPointClass rhs)
		{
			if ((object)lhs == null)
				return (object)rhs == null;

			return lhs.CompareTo(rhs) >= 0;
		}
				
		/// <summary>
		/// Initializes (if not already initialized) and retrieves the point attributes from
		/// the StreamPointClass object
		/// </summary>
		internal void LoadPointAttributes(IDictionary<string, StreamAttributeIdentifier> pointAttributes = null)
		{
			if (_streamPointClass != null)
			{
				lock (_streamPointClass)
				{
					// The cache is rebuilt whenever a caller supplies pointAttributes to fill;
					// otherwise it loads only once.
					if (pointAttributes != null || _pointAttributeValues == null)
					{
						try
						{
							_pointAttributeValues = new Dictionary<String, Object>(StringComparer.OrdinalIgnoreCase);
							foreach (var attr in _streamPointClass)
							{
								String nativeAttributeName = attr.Key.NativeAttributeName;
								// Attributes without a native name are skipped and appear in
								// neither dictionary.
								if (!String.IsNullOrEmpty(nativeAttributeName))
								{
									_pointAttributeValues[nativeAttributeName] = PICommonPointAttributes.ConvertFromStreamAttributeValue(attr.Key, attr.Value);
									if (pointAttributes != null)
										pointAttributes[nativeAttributeName] = attr.Key;
								}
							}
						}
						catch (Exception ex)
						{
							_pointAttributeValues = null;
							PIException.ConvertAndThrowException(this.Server, ex);
							// Rethrows the original exception if the conversion call returns
							// without throwing.
							throw;
						}
					}
				}
			}
		}
	}
}
