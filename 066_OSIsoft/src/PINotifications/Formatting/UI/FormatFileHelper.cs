/*
 * Lets a user attach a local file to a notification rule or rule template as a hidden, file-typed
 * attribute. GetFileContent drives the whole flow. It opens a file dialog filtered by the PI
 * System's allowed extensions and repeats a size check until the file fits. It then asks for a
 * name through NameAttributeViewModel, creates the attribute through an IAttributeContext and
 * uploads the file through IServerFile. Dialogs, file sizes and the attribute context come from
 * services that the full constructor lets callers replace. The result is a ContentData describing
 * the new attribute, or null on cancel or failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting.Content.Metadata;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class FormatFileHelper
    {
        #region Element Content
        /// <summary>
        /// Creates file attributes directly on the rule's target element. ExistingNames is a
        /// snapshot of that element's attribute names, taken when the context is built.
        /// </summary>
        private class ElementContext : IAttributeContext
        {
            private AFElement _element;
            public ElementContext(AFElement element)
            {
                _element = element;
                ExistingNames = _element.Attributes.Cast<IAFAttribute>().Select(a => a.Name).ToList();
            }

            public IEnumerable<string> ExistingNames { get; private set; }

            public bool IsTemplate
            {
                get { return false; }
            }

            public IServerFile CreateFile(string name, string description)
            {
                // The attribute is made hidden and typed as AFFile. A new AFFile bound to it is
                // stored as its value before the wrapper is returned for upload.
                var attribute = _element.Attributes.Add(name);
                attribute.Description = description;
                attribute.Type = typeof(AFFile);
                attribute.IsHidden = true;

                var file = new AFFile(attribute);
                attribute.SetValue(file, null);
                return new AFFileWrapper(file);
            }
        }
        #endregion

        #region Element Template Content
        /// <summary>
        /// Works like ElementContext but on the element template's attribute templates. It reports
        /// IsTemplate, so the name dialog shows template wording and validates names as attribute
        /// templates.
        /// </summary>
        private class ElementTemplateContext : IAttributeContext
        {
            private AFElementTemplate _elementTemplate;
            public ElementTemplateContext(AFElementTemplate elementTemplate)
            {
                _elementTemplate = elementTemplate;
                ExistingNames = _elementTemplate.AttributeTemplates.Cast<IAFAttribute>().Select(a => a.Name).ToList();
            }

            public IEnumerable<string> ExistingNames { get; private set; }

            public bool IsTemplate
            {
                get { return true; }
            }

            public IServerFile CreateFile(string name, string description)
            {
                var attribute = _elementTemplate.AttributeTemplates.Add(name);
                attribute.Description = description;
                attribute.Type = typeof(AFFile);
                attribute.IsHidden = true;

                var file = new AFFile(attribute);
                attribute.SetValue(file, null);
                return new AFFileWrapper(file);
            }
        }
        #endregion

        /// <summary>
        /// Characters replaced with '-' when the chosen file name is turned into a suggested
        /// attribute name.
        /// </summary>
        private static readonly char[] _BlockedAttributeNameChars = new [] { '*', '?', ';', '{', '}', '[', ']', '|', '\\', '`', '\'', '"' };

        private IMessageFormatContext _context;
        private IDialogService _dialogService;
        private IFileSystem _fileSytem;
        private Func<IAttributeContext> _attributeContextFactory; 

        public FormatFileHelper(IMessageFormatContext context)
            : this(context,new WpfDialogService(), new FileSystem(),null)
        { }

        public FormatFileHelper(IMessageFormatContext context, IDialogService dialogService, IFileSystem fileSystem, Func<IAttributeContext> attributeContextFactory)
        {
            _context = context;
            _dialogService = dialogService;
            _fileSytem = fileSystem;
            // With no factory supplied, the context is chosen from the rule or template in the
            // format context at the moment GetFileContent calls it.
            _attributeContextFactory = attributeContextFactory ?? GetAttributeContext;

            // A missing PISystem or extension list yields an empty list. A missing PISystem also
            // leaves MaxFileSizeMegabytes null, which GetFileContent treats as no size limit.
            AllowedExtensions = _context.PISystem?.FileAllowedExtensions?.ToList() ?? new List<string>();
            MaxFileSizeMegabytes = _context.PISystem?.FileMaxLength;
        }
        public IList<string> AllowedExtensions { get; set; }
        public int? MaxFileSizeMegabytes { get; set; }

        /// <summary>
        /// A rule yields its target element and a template yields its target element template.
        /// Anything else throws InvalidOperationException, which GetFileContent shows as an error
        /// before returning null.
        /// </summary>
        public IAttributeContext GetAttributeContext()
        {
            if(_context.NotificationRuleOrTemplate is AFNotificationRule)
            {
                return new ElementContext(((AFNotificationRule)_context.NotificationRuleOrTemplate).Target);
            }
            else if (_context.NotificationRuleOrTemplate is AFNotificationRuleTemplate)
            {
                return new ElementTemplateContext(((AFNotificationRuleTemplate)_context.NotificationRuleOrTemplate).Target);
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public ContentData GetFileContent()
        {
            ContentData content;
            try
            {
                // For extensions "pdf" and "txt" this gives "*.pdf" and "*.txt". They are shown as
                // "<N_AllowedFiles> (*.pdf, *.txt)", with the filter part "*.pdf;*.txt".
                var formattedFilter = AllowedExtensions.Select(n => "*." + n).ToList();
                var allowedFileDescription = string.Format("{0} ({1})", Resources.N_AllowedFiles, string.Join(", ", formattedFilter));
                var filter = string.Join(";", formattedFilter);

                var dialog = new OpenFileDialog
                {
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Filter = string.Format("{0}|{1}", allowedFileDescription, filter)
                };
                bool? dialogResult;
                long sizeInBytes;
                long? maxFileSizeBytes;
                // Repeats until the chosen file is strictly smaller than the limit. Cancelling the
                // open-file dialog on any pass ends the whole operation with null.
                do
                {
                    dialogResult = _dialogService.ShowDialog(dialog);
                    if (dialogResult != true) { return null; }
                    
                    sizeInBytes = _fileSytem.GetFileSize(dialog.FileName);
                    // Lifted nullable arithmetic: a limit of 10 becomes 10 * 1024 * 1024 =
                    // 10,485,760 bytes, computed as long. A null limit stays null and falls back
                    // to long.MaxValue.
                    maxFileSizeBytes = MaxFileSizeMegabytes * (long)1024 * (long)1024 ?? long.MaxValue;
                    // The comparison is strict, so with a 10 MB limit a file of exactly 10,485,760
                    // bytes is rejected, and the message shows the megabyte value.
                    if (!(sizeInBytes < maxFileSizeBytes))
                    {
                        var errorMessage = string.Format(Resources.P_FileSizeLimit, MaxFileSizeMegabytes);
                        _dialogService.ShowErrorMessage(errorMessage);
                    }
                } while (!(sizeInBytes < maxFileSizeBytes));

                var filePath = dialog.FileName;
                var fileName = System.IO.Path.GetFileName(filePath);
                var sanitizedName = new StringBuilder(fileName);
                // Each blocked character becomes '-', so "a*b?.txt" is suggested as "a-b-.txt";
                // the user can still edit it in the name dialog.
                foreach (var c in _BlockedAttributeNameChars)
                {
                    sanitizedName.Replace(c, '-');
                }
                var attributeName = sanitizedName.ToString();

                // The context is built only after a file is chosen. Its ExistingNames reflects the
                // attributes present at that point and feeds the duplicate-name check in the
                // dialog.
                var context = _attributeContextFactory();
                var model = new NameAttributeViewModel
                {
                    AttributeName = attributeName,
                    FilePath = dialog.FileName,
                    ExistingNames = new ObservableCollection<string>(context.ExistingNames),
                    IsTemplateContext = context.IsTemplate
                };

                var nameDialog = new Window
                {
                    Title = model.Title,
                    Content = new NameAttributeControl(),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    DataContext = model,
                    ResizeMode = ResizeMode.NoResize
                };
                // The view model's commands set DialogResult and close the window, and that value
                // becomes the result of ShowDialog below.
                model.CreateRequested += (a, b) =>
                {
                    nameDialog.DialogResult = true;
                    nameDialog.Close();
                };
                model.CancelRequested += (a, b) =>
                {
                    nameDialog.DialogResult = false;
                    nameDialog.Close();
                };
                dialogResult = _dialogService.ShowDialog(nameDialog);
                if (dialogResult != true) { return null; }

                var finalName = model.AttributeName;
                // The attribute is created first and the file is then uploaded into it. A failure
                // in either step is caught below.
                context.CreateFile(finalName, model.Description).Upload(filePath);
                // Name is the attribute name the content refers to. DisplayName keeps the original
                // file name, before any blocked characters were replaced.
                content = new ContentData
                {
                    Id = WellKnownContentTypes.TargetElementAttribute.Id,
                    Property = 3009,
                    Name = finalName,
                    DisplayName = fileName
                };
            }
            catch (Exception ex)
            {
                // Any exception during selection, naming, creation or upload is shown to the user.
                // The result becomes null, the same value returned on cancel.
                _dialogService.ShowErrorMessage(string.Format(Resources.E_FileAddError, ex.Message));
                content = null;
            }
            return content;
        }
    }
}
