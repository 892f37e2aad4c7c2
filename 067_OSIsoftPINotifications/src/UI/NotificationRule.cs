/*
 * Shows and edits one AFNotificationRule for the notification UI. Each property reads the rule,
 * and each setter writes to the rule and then raises PropertyChanged. Edits stay on the AF object
 * until WriteChangesToAF calls ApplyChanges; Delete goes further and applies the deletion at once.
 * The base class supplies the shared view models, status logic and commands. It uses the hooks
 * here for check-out state, whether the rule is new, write permission, the format context and
 * server refresh.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A notification rule on an element, as the notification UI shows and edits it (ANDatabase creates it).
    /// </summary>
    public class NotificationRule : NotificationRuleBase
    {
        /// <summary>
        /// The same object the base class holds as AFObject, kept here with its concrete type.
        /// </summary>
        private readonly AFNotificationRule _rule;
        /// <summary>
        /// Null until Template is first read on a rule that has a template, then reused.
        /// </summary>
        private NotificationRuleTemplate _template;

        public NotificationRule(IPISystemExplorerContext pseContext, IANDatabase database, AFNotificationRule rule)
            : base(pseContext, database, rule)
        {
            _rule = rule;
        }

        public AFNotificationRule AFNotificationRule => _rule;

        public override string Name
        {
            get { return _rule.Name; }
            set { _rule.Name = value; OnPropertyChanged(); }
        }

        public override string Description
        {
            get { return _rule.Description; }
            set { _rule.Description = value; OnPropertyChanged(); }
        }

        public override string TriggerCriteria
        {
            get { return _rule.Criteria; }
            set { _rule.Criteria = value; OnPropertyChanged(); }
        }

        public override AFStatus Status
        {
            get { return _rule.Status; }
            // Status is changed through SetStatus, not by assigning a property.
            set { _rule.SetStatus(value); OnPropertyChanged(); }
        }

        public override TimeSpan ResendInterval
        {
            get { return _rule.ResendInterval; }
            set { _rule.ResendInterval = value; OnPropertyChanged(); }
        }

        // A rule is created enabled or not by its template; a rule without one has no such setting.
        public override bool CreateEnabled
        {
            get { return _rule.HasTemplate && _rule.Template.CreateEnabled; }
            // For a rule without a template the value is dropped and no change is raised.
            set { if (_rule.HasTemplate) { _rule.Template.CreateEnabled = value; OnPropertyChanged(); } }
        }

        public override TimeSpan NonrepetitionInterval
        {
            get { return _rule.NonrepetitionInterval; }
            set { _rule.NonrepetitionInterval = value; OnPropertyChanged(); }
        }

        public override AFMultiTriggerEventOption MultiTriggerOption
        {
            get { return _rule.MultiTriggerEventOption; }
            set { _rule.MultiTriggerEventOption = value; OnPropertyChanged(); }
        }

        public override AFNotificationRuleSubscribers Subscriptions => _rule.Subscribers;

        public override string CategoriesString => _rule.CategoriesString;

        public override bool IsFromTemplate => _rule.HasTemplate;

        public override INotificationRule Template
        {
            get
            {
                // The template view model is made only on first read and only for a rule that has
                // a template; otherwise Template returns null.
                if (_template == null && _rule.HasTemplate)
                {
                    // It is created with isReadOnly false and no reason, so whether it can be
                    // edited depends only on the template write check.
                    _template = new NotificationRuleTemplate(PSEContext, Database, _rule.Template, false, null);
                }
                return _template;
            }
        }

        public override bool IsTemplate => false;

        /// <summary>
        /// A rule without a target gives empty strings, not null, for both its target name and
        /// path.
        /// </summary>
        public override string TargetName => _rule.HasTarget ? _rule.Target.Name : string.Empty;

        public override string TargetPath => _rule.HasTarget ? _rule.Target.GetPath() : string.Empty;

        /// <summary>
        /// False when there is no check-out information.
        /// </summary>
        public override bool IsCheckedOutToMe => _rule.CheckOutInfo != null && _rule.CheckOutInfo.IsCheckedOutToMe;

        protected override AFCheckOutInfo CheckOutInfo => _rule.CheckOutInfo;

        protected override bool IsNewObject => _rule.IsNew;

        protected override IMessageFormatContext CreateFormatContext()
        {
            // IsReadOnly is read once, when the context is made; the base class makes a new
            // context only after Reload drops the format manager.
            return new NotificationRuleFormatContext(_rule, IsReadOnly);
        }

        protected override ANValidationResult CanWrite()
        {
            return PSEContext.SecurityValidator.CanWriteNotificationRules(_rule);
        }

        protected override void DeleteAFObject()
        {
            _rule.Delete();
            // ApplyChanges right after Delete means the deletion is stored at once instead of
            // waiting for a later WriteChangesToAF.
            _rule.ApplyChanges();
        }

        public override void WriteChangesToAF()
        {
            _rule.ApplyChanges();
        }

        public override void CheckIn()
        {
            _rule.CheckIn();
        }

        protected override void Refresh()
        {
            _rule.Refresh();
        }
    }
}
