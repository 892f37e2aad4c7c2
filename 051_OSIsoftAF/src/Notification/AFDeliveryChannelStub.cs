using System;
using System.Diagnostics;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Asset;
using System.Runtime.CompilerServices;

namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Notification base class for all delivery channel stubs. Used when a plugin is not available on the machine executing notifications.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("AFDeliveryChannelStub {GetMyName()}: '{ToString()}'")]
	sealed class AFDeliveryChannelStub : AFDeliveryChannel
	{
		#region Construction

		/// <summary>
        /// Initializes a new instance of the <see cref="AFDeliveryChannelStub"/> class.
        /// </summary>
        /// <param name="name">The Name of the delivery channel stub</param>
        /// <param name="description">The Description of the delivery channel stub.</param>
        public AFDeliveryChannelStub(String name, String description)
            : base(name, description)
		{
			// Kept here because the base Description comes from the plug-in, and a stub has none.
			_description = description;

            // Creating a stub is logged as an error because it means the plug-in is unavailable.
            if (AFETWTrace.IsErrorEnabled)
	            AFETWTrace.WriteError(OSIsoft.AF.Properties.NonTranslatable.ETW_CreatingDeliveryChannelStub_Description, name, description);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AFDeliveryChannelStub"/> class.
		/// </summary>
		/// <param name="name">The Name of the delivery channel stub.</param>
		/// <param name="ex">Exception used to create the stub</param>
        public AFDeliveryChannelStub(String name, Exception ex)
            : base(name, ex.Message)
		{
			_description = ex.Message;
			// Kept so that Send throws the original load failure again.
			_ex = ex;

			if (AFETWTrace.IsErrorEnabled)
				AFETWTrace.WriteError(ex, false, OSIsoft.AF.Properties.NonTranslatable.ETW_CreatingDeliveryChannelStub, name);
		}
		#endregion

        #region overrides

		/// <summary>
		/// Gets or sets the config string.
		/// </summary>
		/// <value>The config string.</value>
		public override String ConfigString
		{
			[DebuggerStepThrough]
			get { return _configString; }
			set 
			{ 
				// Stores the value and then tries to save. During load the initializing flag makes
				// the save do nothing.
				_configString = value;
                // Save the configstring if its changed
                SaveConfigChanges();
			}
		}

		/// <summary>
		/// Gets the object description.
		/// </summary>
		/// <value>The object description.</value>
		public override String Description
		{
			[DebuggerStepThrough]
			get { return _description; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance can be acknowledged.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance can be acknowledged; otherwise, <c>false</c>.
		/// </value>
		public override Boolean CanBeAcknowledged
		{
			get { return false; }
		}

		/// <summary>
		/// Sends the specified notification.
		/// </summary>
		/// <param name="results">notification results</param>
		public override void Send(AFNotificationContentResults results)
		{
            // Sends always fail. The stored load exception is thrown again when there is one.
            // Otherwise an InvalidOperationException is thrown carrying the description.
            if (_ex != null)
                throw _ex;
            throw new InvalidOperationException(this.Description);
		}

		#endregion

		private String _configString;
		private String _description;
		private Exception _ex;
	}
}
