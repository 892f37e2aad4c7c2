/*
 * Abstract storage for an object's name, deleted flag and basic security rights. The static CopyTo
 * copies those three values from one instance to another and returns the target, so the call can
 * be chained.
 */
using System.Security.Cryptography.X509Certificates;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.PI.Net;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;

namespace OSIsoft.AF
{
	internal abstract class AFObjectStorage
	{
		#region Public Properties

		public abstract AFName Name { get; set; }
		public abstract bool IsDeleted { get; set; }
		public abstract AFBasicSecurityRights BasicSecurityRights { get; set; }
		#endregion

		#region Public static routines

		/// <summary>
		/// Copies by assignment through each property and returns copyTo; any further state on the
		/// instances is left unchanged.
		/// </summary>
		public static AFObjectStorage CopyTo(AFObjectStorage copyTo, AFObjectStorage copyFrom)
		{

			copyTo.Name = copyFrom.Name;
			copyTo.IsDeleted = copyFrom.IsDeleted;
			copyTo.BasicSecurityRights = copyFrom.BasicSecurityRights;

			return copyTo;
		}
		#endregion


	}
}
