/*
 * A base UserControl that keeps a status string and a dirty flag and raises an event when either
 * changes, delays refresh work while hidden, holds back painting between BeginUpdate and
 * EndUpdate, maps help topics to help pages and checks write rights on contacts and templates.
 * UpdateSoon and OnVisibleChanged share _needsUpdate: a hidden control records the request, and
 * UpdateNow runs once it becomes visible. The _inUpdate flag gates OnPaint, and EndUpdate
 * invalidates so the held-back paint happens once. Dirty changes are ignored while IsInitializing
 * is true.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using NLog;
using NLog.Config;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	public class ANUserControl : UserControl
	{
		/// <summary>
		/// One logger shared by all instances; it is used only when ShowHelp fails.
		/// </summary>
		private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

		private const string S_PINOT_HELPFILEURL = @"PINotifications.chm";
		private const string S_PIAF_HELPFILEURL = @"AF.chm";
		private const string CONTACT_PLUGIN_CONTEXT_URL = @"GUID-3C698A4F-7E17-420C-A01E-7D88EAE73BA0.html";

		private string _status = null;
		private bool _isInitializing = false;
		private bool _needsUpdate = false;
		private bool _isDirty = false;
		private bool _inUpdate = false;

		public event EventHandler StatusChanged;

		public string Status
		{
			get { return _status; }
			set
			{
				if (_status != value)
				{
					_status = value;
					OnStatusChanged();
				}
			}
		}

		public bool NeedsUpdate
		{
			get { return _needsUpdate; }	
			set { _needsUpdate = value; }
		}

		public event EventHandler IsDirtyChanged;

		public virtual bool IsDirty
		{
			get
			{
				return _isDirty;
			}
			set
			{
				// Changes made while initializing are dropped, not queued, so a control loaded
				// with IsInitializing set stays clean and raises no IsDirtyChanged.
				if (!_isInitializing && value != _isDirty)
				{
					_isDirty = value;
					OnIsDirtyChanged();
				}
			}
		}

		public virtual bool IsInitializing
		{
			get
			{
				return _isInitializing;
			}
			set
			{
				if (value != _isInitializing)
				{
					_isInitializing = value;
				}
			}
		}

		/// <summary>
		/// Unlisted topics fall back to the introduction page. Any failure to open help is logged
		/// at Debug and shown in an error dialog instead of being rethrown.
		/// </summary>
		public void ShowHelp(HelpTopic topic)
		{
			try
			{
				string helpLink, helpFile;
				switch (topic)
				{
					case HelpTopic.AddSubscribers:
						helpLink = @"SubscribeContactstoaNotificationRule.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.BuildaNotification:
						helpLink = @"BuildandStartNotificationRules.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.BuildMultipleNotificationsUsingaTemplate:
						helpLink = @"CreateNotificationRulesUsingElementTemplates.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.ConfigureConditions:
						helpLink = @"ConfigureNotificationRuleTriggers.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.ConfigureContent:
						helpLink = @"ConfigureContent.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.ConfigureMessage:
						helpLink = @"ConfigureMessage.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.IntroductiontoMyPI:
						helpLink = @"ViewMyNotificationswithMyPI.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.IntroductiontoPINotifications:
						helpLink = @"WhatisPINotifications.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.NotificationsBrowser:
						helpLink = @"OpenNotificationsView.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.NotificationsView:
						helpLink = @"BuildandStartNotificationRules.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.ViewtheHistoryofaNotification:
						helpLink = @"ViewActiveNotificationInstances.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					case HelpTopic.IntroToDesktopAlert:
						helpLink = @"UsePINotificationsDesktopAlert.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
					// All contact-related topics open the same context page in the AF help file,
					// not the notifications help file.
					case HelpTopic.ConfigureaGroup:
					case HelpTopic.ContactsView:
					case HelpTopic.ContactsPalette:
					case HelpTopic.ConfigureaDeliveryEndpoint:
					case HelpTopic.ContactsBrowser:
					case HelpTopic.ConfigureanEscalationContact:
					case HelpTopic.ConfigureaWebServiceDeliveryEndpoint:
						helpLink = CONTACT_PLUGIN_CONTEXT_URL;
						helpFile = S_PIAF_HELPFILEURL;
						break;
					default:
						helpLink = @"WhatisPINotifications.htm";
						helpFile = S_PINOT_HELPFILEURL;
						break;
				}
				AFHelp.ShowHelpTopic(helpFile, helpLink);
			}
			catch (Exception ex)
			{
				_Logger.ExceptionWithMethod(LogLevel.Debug, ex);
				ANDrawingHelper.DisplayErrorMessage(null, null, null, ex);
			}
		}

		/// <summary>
		/// When the control is visible it refreshes at once; otherwise the request waits until
		/// OnVisibleChanged sees the control shown.
		/// </summary>
		public void UpdateSoon()
		{
			if (Visible)
				UpdateNow();
			else
				_needsUpdate = true;
		}

		/// <summary>
		/// The base version only clears the pending flag, and derived controls put their refresh
		/// work here.
		/// </summary>
		public virtual void UpdateNow()
		{
			_needsUpdate = false;
		}

		/// <summary>
		/// The flag is a bool, so calls do not nest: one EndUpdate ends any number of BeginUpdate
		/// calls.
		/// </summary>
		public void BeginUpdate()
		{
			if (!_inUpdate)
			{
				_inUpdate = true;
			}
		}

		public void EndUpdate()
		{
			if (_inUpdate)
			{
				_inUpdate = false;
				// Requests a repaint to make up for Paint events skipped while updating.
				Invalidate();
			}
		}

		/// <summary>
		/// A template with no checkout info counts as writable; one checked out to another user
		/// does not.
		/// </summary>
		public bool CanWrite(AFNotificationContactTemplate contactTemplate)
		{
			if (contactTemplate == null)
			{
				return false;
			}
			if (!contactTemplate.Security.CanWrite)
			{
				return false;
			}
			if (contactTemplate.CheckOutInfo != null && !contactTemplate.CheckOutInfo.IsCheckedOutToMe)
			{
				return false;
			}
			return true;
		}

		protected virtual void OnStatusChanged()
		{
			if (StatusChanged != null)
				StatusChanged(this, EventArgs.Empty);
		}

		protected virtual void LoadResourceStrings()
		{

		}

		/// <summary>
		/// Determines whether this user control can make modifications.
		/// </summary>
		/// <param name="contact">The contact to test.</param>
		/// <returns>
		/// true if this instance can write the specified contact; otherwise, false.
		/// </returns>
		protected bool CanWrite(AFContact contact)
		{
			// Applies the same rules as the template overload: null, no write right, or checked
			// out to someone else gives false.
			if (contact == null)
			{
				return false;
			}
			if (!contact.Security.CanWrite)
			{
				return false;
			}
			if (contact.CheckOutInfo != null && !contact.CheckOutInfo.IsCheckedOutToMe)
			{
				return false;
			}
			return true;
		}

		#region Overridden methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!DesignMode)
			{
				LoadResourceStrings();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// While updating, Paint is not raised, so handlers draw nothing until EndUpdate.
			if (!_inUpdate)
				base.OnPaint(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			try
			{
				// Exceptions from UpdateNow are swallowed so that base.OnVisibleChanged still runs
				// and raises VisibleChanged.
				if (Visible && _needsUpdate)
				{
					UpdateNow();
					_needsUpdate = false;
				}
			}
			catch (Exception)
			{
			}
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Private, unlike OnStatusChanged, so derived controls can only subscribe to this event
		/// and cannot override how it is raised.
		/// </summary>
		private void OnIsDirtyChanged()
		{
			if (IsDirtyChanged != null)
				IsDirtyChanged(this, EventArgs.Empty);
		}
		#endregion
	}
}
