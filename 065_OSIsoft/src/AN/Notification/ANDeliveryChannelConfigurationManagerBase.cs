using System;
using OSIsoft.AF;

namespace OSIsoft.AN.Notification
{
	/// <summary>
	/// Class used to retrieve metadata about the Delivery Channels and contains a couple of hooks for custom
	/// Delivery Channel Configuration UI.  To create a custom UI, you will need to do the following:
	/// <para />
	/// 1) Create a class that derives from this one and provide it with the definition of your editor type.
	/// 2) Add a public static property called 'ConfigurationManagerType' to the plug-in that returns the type of your class.
	/// </summary>
	public abstract class ANDeliveryChannelConfigurationManagerBase : IANDeliveryChannelConfigurationManager
	{
		#region Public Properties

		/// <summary>
		/// Id of the delivery channel.
		/// </summary>
		public Guid DeliveryChannelID
		{
			get { return _plugIn.ID; }
		}

		/// <summary>
		/// Name of the delivery channel.
		/// </summary>
		public string Name
		{
			get { return _plugIn.Name; }
		}

		/// <summary>
		/// Instance of the PI system that is reported to be the parent of this delivery channel.
		/// </summary>
		public PISystem PISystem
		{
			get { return _plugIn.PISystem; }
		}

		#endregion

		#region IANDeliveryChannelConfigurationManager Implementation

		AFPlugIn IANDeliveryChannelConfigurationManager.PlugIn
		{
			get { return _plugIn; }
			set
			{
				_plugIn = value;

				if (_plugIn == null)
				{
					// The field is assigned before the null check, so a failed set still leaves
					// the field null.
					throw new ArgumentNullException("PlugIn cannot be null");
				}

				// Must run after the field is set because the delegate lookup reads the plug-in
				// type.
				UpdateIsGlobalConfiguredDelegate();

				PlugInSet();
			}
		}

		Guid IANDeliveryChannelConfigurationManager.DeliveryChannelID
		{
			get { return _plugIn.ID; }
		}

		string IANDeliveryChannelConfigurationManager.Name
		{
			get { return _plugIn.Name; }
		}

		bool IANDeliveryChannelConfigurationManager.IsGloballyConfigured
		{
			get
			{
				if (_isGloballyConfiguredFunction != null)
				{
					try
					{
						// Exceptions from the plug-in's method are swallowed and the result falls
						// back to true.
						return _isGloballyConfiguredFunction(_plugIn.PISystem);
					}
					catch
					{
						// Ignore any errors that result from my custom configuration piggy backing
					}
				}
				
				// Plug-ins that declare no IsGloballyConfigured method count as configured.
				return true;	// Default to globally configured
			}
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Instance of the underlying plug-in.
		/// </summary>
		internal AFPlugIn PlugIn
		{
			get { return _plugIn; }
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Called by the base class when the plug-in is internally set.
		/// </summary>
		protected virtual void PlugInSet() 
		{
		}

		#endregion

		#region Private Methods

		private void UpdateIsGlobalConfiguredDelegate()
		{
			// Get the instance of the "IsGloballyConfigured" method on the plug-in Type instance
			var method = _plugIn.GetPlugInType().GetMethod(
				_isGloballyConfiguredPropertyName, new Type[] { typeof(PISystem) });

			// Create the reflection delegate
			if (method != null)
			{
				try
				{
					var deleg = Delegate.CreateDelegate(
						typeof(Func<PISystem, bool>), method);
					_isGloballyConfiguredFunction = (Func<PISystem, bool>)deleg;
				}
				catch (Exception)
				{
					// Ignore any exceptions from creating the delegate
				}
			}
		}

		#endregion

		#region Private Fields

		private AFPlugIn _plugIn;
		private Func<PISystem, bool> _isGloballyConfiguredFunction;

		// Hook for scriptable plug-ins to implement a method called 'IsGloballyConfigured'.  This
		// is private since we don't expect anyone to implement this method and we want to gradually
		// bake it in over time.
		private const string _isGloballyConfiguredPropertyName = "IsGloballyConfigured";

		#endregion
	}
}
