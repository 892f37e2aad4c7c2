using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using System;
using System.Text;

namespace PIAFBuilder
{
	/// <summary>
	/// Used to wrap an identity and associated type qualifier
	/// </summary>
	class IdentityWrapper
	{
		#region Fields

		// The original identity
		AFIdentity baseIdentity;

		// The identity of the given template in case of a template identity passed in
		AFIdentity derivedIdentity;

		// Used to keep track of the type qualifier
		Type typeQualifier = typeof(AFObject);
		#endregion

		#region Construction
		/// <summary>
		/// internal constructor for IdentityWrapper
		/// </summary>
		/// <param name="identity">the identity of type AFIdentity</param>
		/// <param name="typeQual">the associated type qualifier for identity</param>
		internal IdentityWrapper(AFIdentity identity, Type typeQual)
		{
			this.baseIdentity = identity;

			// If we have a base template, we want to get the derived identty
			if (this.baseIdentity == AFIdentity.Template)
			{
				this.derivedIdentity = AFHelper.GetTemplateTypeIdentity(typeQual);
			}
			else
			{
				this.derivedIdentity = this.baseIdentity;
			}

			// Track the type qualifier
			this.typeQualifier = typeQual;
		}
		#endregion

		#region Properties
		/// <summary>
		/// property to return the base identity
		/// </summary>
		public AFIdentity BaseIdentity
		{
			get { return this.baseIdentity; }
		}
		/// <summary>
		/// property to return the derived identity
		/// </summary>
		public AFIdentity Identity
		{
			get { return this.derivedIdentity; }
		}
		/// <summary>
		/// property to return the type qualifier
		/// </summary>
		public Type TypeQualifier
		{
			get { return this.typeQualifier; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Overridden ToString() method to write out the properly formatted value for the identity.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.</returns>
		public override string ToString()
		{
			string theString = null;
		
			// A derived identity that is not a named AFIdentity member comes from template
			// resolution, so it is shown as a template name chosen by the type qualifier. Any
			// other undefined value is shown as None.
			if (!Enum.IsDefined(typeof(AFIdentity), this.derivedIdentity))
			{
				if (this.baseIdentity == AFIdentity.Template)
				{
					if (this.typeQualifier == typeof(AFCase))
					{
						theString = Properties.NonTranslatable.IDENTITY_CaseTemplate;
					}
					else if (this.typeQualifier == typeof(AFEventFrame))
					{
						theString = Properties.NonTranslatable.IDENTITY_EventFrameTemplate;
					}
					else if (this.typeQualifier == typeof(AFModel))
					{
						theString = Properties.NonTranslatable.IDENTITY_ModelTemplate;
					}
					else if (this.typeQualifier == typeof(AFTransfer))
					{
						theString = Properties.NonTranslatable.IDENTITY_TransferTemplate;
					}
					else
					{
						theString = Properties.NonTranslatable.IDENTITY_UnknownTemplate;
					}

				}
				else
				{
					theString = AFIdentity.None.ToString();
				}
			}
			else
			{
				// Digital state sets are given a special label only when they are qualified by
				// PIStateSets. Other qualifiers fall through to the enum name.
				if (this.baseIdentity == AFIdentity.EnumerationSet && this.typeQualifier == typeof(PIStateSets))
				{
					theString = Properties.NonTranslatable.LABEL_DigitalStateSet;
				}
				else if (this.baseIdentity == AFIdentity.NotificationEndpoint)
				{
					theString = Properties.NonTranslatable.LABEL_NotificationEndpoint;
				}
				else
				{
					theString = this.derivedIdentity.ToString();
				}
			}

			// Remove any spaces in the names.
			StringBuilder sb = new StringBuilder(theString);
			// All spaces are removed, so every result is a single token.
			sb.Replace(Properties.NonTranslatable.TEXT_Space, "");
			return sb.ToString();
		}
		#endregion
	}
}
