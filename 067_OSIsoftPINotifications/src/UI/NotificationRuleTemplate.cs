/*
 * Shows and edits one AFNotificationRuleTemplate through the same members a rule uses, so the same
 * panes can display either. Properties write through to the template and raise PropertyChanged.
 * Status is derived from CreateEnabled, because a template has no run state of its own. A template
 * built with isReadOnly set is locked by the base class whatever the permissions, and it reports
 * the reason it was given. Edits are stored by WriteChangesToAF, while Delete applies the deletion
 * at once.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A notification rule template on an element template, as the notification UI shows and edits it (ANDatabase
    /// creates it; a rule made from it shows it as its Template). A template of a base element template is shown
    /// read-only with the reason given.
    /// </summary>
    public class NotificationRuleTemplate : NotificationRuleBase
    {
        private readonly AFNotificationRuleTemplate _template;
        private readonly string _readOnlyReason;

        public NotificationRuleTemplate(IPISystemExplorerContext pseContext, IANDatabase database, AFNotificationRuleTemplate template, bool isReadOnly, string readOnlyReason)
            : base(pseContext, database, template)
        {
            _template = template;
            // Setting this makes the base class report IsReadOnly true and CanDelete false.
            IsTargetingBaseElementTemplate = isReadOnly;
            _readOnlyReason = readOnlyReason;
        }

        public AFNotificationRuleTemplate AFNotificationRuleTemplate => _template;

        public override string ReadOnlyReason
        {
            // The given reason is used only for a locked template with a non-null reason;
            // otherwise the reason comes from the template write-permission check.
            get { return IsTargetingBaseElementTemplate && _readOnlyReason != null ? _readOnlyReason : base.ReadOnlyReason; }
        }

        public override string Name
        {
            get { return _template.Name; }
            set { _template.Name = value; OnPropertyChanged(); }
        }

        public override string Description
        {
            get { return _template.Description; }
            set { _template.Description = value; OnPropertyChanged(); }
        }

        public override string TriggerCriteria
        {
            get { return _template.Criteria; }
            set { _template.Criteria = value; OnPropertyChanged(); }
        }

        // A template has no status of its own: it is whether the rules made from it start enabled.
        public override AFStatus Status
        {
            get { return _template.CreateEnabled ? AFStatus.Enabled : AFStatus.Disabled; }
            // This setter raises a change for CreateEnabled only; SetStatusAndWrite in the base
            // class raises Status and the effective status itself.
            set { CreateEnabled = value == AFStatus.Enabled; }
        }

        public override TimeSpan ResendInterval
        {
            get { return _template.ResendInterval; }
            set { _template.ResendInterval = value; OnPropertyChanged(); }
        }

        public override bool CreateEnabled
        {
            get { return _template.CreateEnabled; }
            set { _template.CreateEnabled = value; OnPropertyChanged(); }
        }

        public override TimeSpan NonrepetitionInterval
        {
            get { return _template.NonrepetitionInterval; }
            set { _template.NonrepetitionInterval = value; OnPropertyChanged(); }
        }

        public override AFMultiTriggerEventOption MultiTriggerOption
        {
            get { return _template.MultiTriggerEventOption; }
            set { _template.MultiTriggerEventOption = value; OnPropertyChanged(); }
        }

        public override AFNotificationRuleSubscribers Subscriptions => _template.Subscribers;

        public override string CategoriesString => _template.CategoriesString;

        /// <summary>
        /// A template is never made from another template, so Template is null and IsFromTemplate
        /// is false.
        /// </summary>
        public override bool IsFromTemplate => false;

        public override INotificationRule Template => null;

        public override bool IsTemplate => true;

        /// <summary>
        /// A template without a target gives empty strings for its target name and path.
        /// </summary>
        public override string TargetName => _template.HasTarget ? _template.Target.Name : string.Empty;

        public override string TargetPath => _template.HasTarget ? _template.Target.GetPath() : string.Empty;

        /// <summary>
        /// False when the template has no check-out information.
        /// </summary>
        public override bool IsCheckedOutToMe => _template.CheckOutInfo != null && _template.CheckOutInfo.IsCheckedOutToMe;

        protected override AFCheckOutInfo CheckOutInfo => _template.CheckOutInfo;

        protected override bool IsNewObject => _template.IsNew;

        protected override IMessageFormatContext CreateFormatContext()
        {
            // IsReadOnly includes the base element template lock, so the format context of a
            // locked template is read-only too.
            return new NotificationRuleFormatContext(_template, IsReadOnly);
        }

        protected override ANValidationResult CanWrite()
        {
            // Templates have a write-permission check of their own, separate from the one for
            // rules.
            return PSEContext.SecurityValidator.CanWriteNotificationRuleTemplates(_template);
        }

        protected override void DeleteAFObject()
        {
            _template.Delete();
            // ApplyChanges right after Delete stores the deletion at once.
            _template.ApplyChanges();
        }

        public override void WriteChangesToAF()
        {
            _template.ApplyChanges();
        }

        public override void CheckIn()
        {
            _template.CheckIn();
        }

        protected override void Refresh()
        {
            _template.Refresh();
        }
    }
}
