/*
 * Lets a user pick a local file and checks it against the PI system's size limit; the open
 * dialog's filter lists only the allowed extensions. The file is then stored as a hidden,
 * file-typed attribute, either on the notification rule's target element or on the rule template's
 * element template. GetFileContent drives the sequence. It shows an open-file dialog, repeated
 * until the size fits or the user cancels. A naming dialog follows, prefilled with a sanitized
 * file name. It then creates the attribute through an IAttributeContext, uploads the file and
 * returns a ContentData pointing at the new attribute. Dialogs, file sizes and the attribute
 * context come through injected interfaces. Any exception is shown as an error and yields null.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AN.Notification;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

using UOM = OSIsoft.AF.UnitsOfMeasure.UOM;
using SizeToContent = System.Windows.SizeToContent;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class FormatFileHelper
    {
        /// <summary>
        /// Each of these characters is replaced by '-'. For example, "a;b[1].txt" becomes
        /// "a-b-1-.txt".
        /// </summary>
        private static readonly char[] _BlockedAttributeNameChars = new[] { '*', '?', ';', '{', '}', '[', ']', '|', '\\', '`', '\'', '"' };

        private IMessageFormatContext _context;
        private IDialogService _dialogService;
        private IFileSystem _fileSytem;
        private Func<IAttributeContext> _attributeContextFactory;

        public FormatFileHelper(IMessageFormatContext context) : this(context, new WpfDialogService(), new FileSystem(), null)
        { }

        public FormatFileHelper(IMessageFormatContext context, IDialogService dialogService, IFileSystem fileSystem, 
            Func<IAttributeContext> attributeContextFactory)
        {
            _context = context;
            _dialogService = dialogService;
            _fileSytem = fileSystem;
            // A null factory falls back to GetAttributeContext, which chooses the context from the
            // rule or template each time it is called.
            _attributeContextFactory = attributeContextFactory ?? GetAttributeContext;

            // A missing PISystem or extension list becomes an empty list rather than null, so
            // building the filter needs no null check.
            AllowedExtensions = _context.PISystem?.FileAllowedExtensions?.ToList() ?? new List<string>();
            // Null when there is no PISystem. In that case no size limit applies.
            MaxFileSizeMegabytes = _context.PISystem?.FileMaxLength;
        }

        public IList<string> AllowedExtensions { get; set; }


        /// <summary>
        /// Megabytes; GetFileContent multiplies this by 1024 * 1024 before comparing with the file
        /// size in bytes.
        /// </summary>
        public int? MaxFileSizeMegabytes { get; set; }

        /// <summary>
        /// A rule maps to its target cast as AFElement, which is null if the target is not an
        /// element. A template maps to its target element template. Any other object throws, and
        /// GetFileContent catches and reports that.
        /// </summary>
        public IAttributeContext GetAttributeContext()
        {
            if (_context.NotificationRuleOrTemplate is AFNotificationRule)
                return new ElementContext((_context.NotificationRuleOrTemplate as AFNotificationRule).Target as AFElement);
            else if (_context.NotificationRuleOrTemplate is AFNotificationRuleTemplate)
                return new ElementTemplateContext((_context.NotificationRuleOrTemplate as AFNotificationRuleTemplate).Target);
            else
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Prompts the user with a browse file dialog and then uploads the file as an attribute on the target(or target template)
        /// </summary>
        /// <returns>ContentData refrencing the newly created attribute on the target/template</returns>
        public ContentData GetFileContent()
        {
            try
            {
                // Example: extensions "pdf" and "png" give the patterns "*.pdf" and "*.png". The
                // label reads "(*.pdf, *.png)" after the resource text, and the pattern is
                // "*.pdf;*.png". The two are joined by '|' into the label|pattern form that
                // OpenFileDialog expects.
                var filters = AllowedExtensions.Select(n => "*." + n).ToList();
                var extensionText = FormattingResources.N_AllowedFiles + " (" + string.Join(", ", filters) + ")";
                var filter = string.Join(";", filters);

                var dlg = new Microsoft.Win32.OpenFileDialog()
                {
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Filter = extensionText + "|" + filter
                };

                bool? result;

                // Repeats until the chosen file is small enough. Cancelling returns null before
                // any attribute exists.
                do
                {
                    result = _dialogService.ShowDialog(dlg);
                    if (result != true)
                        return null;


                    // A null limit makes the product null, and ?? substitutes long.MaxValue so any
                    // size passes. Example: a limit of 5 requires fewer than 5,242,880 bytes, and
                    // a file of exactly that size is rejected.
                    if (_fileSytem.GetFileSize(dlg.FileName) < (MaxFileSizeMegabytes * 1024 * 1024 ?? long.MaxValue))
                        break;

                    var message = string.Format(FormattingResources.P_FileSizeLimit, MaxFileSizeMegabytes);
                    _dialogService.ShowErrorMessage(message);

                } while (true);

                var filePath = dlg.FileName;
                var fileName = System.IO.Path.GetFileName(filePath);

                // Only the file name, not its directory, seeds the attribute name.
                var attributeName = new StringBuilder(fileName);

                foreach (var c in _BlockedAttributeNameChars)
                    attributeName.Replace(c, '-');


                var nameAttributeName = attributeName.ToString();

                // The same context supplies the existing names for the naming dialog and later
                // creates the attribute.
                var attributeContext = _attributeContextFactory();

                var viewModel = new NameAttributeViewModel()
                {
                    AttributeName = nameAttributeName,
                    FilePath = filePath,
                    ExistingNames = new ObservableCollection<string>(attributeContext.ExistingNames),
                    IsTemplateContext = attributeContext.IsTemplate
                };

                var window = new Window()
                {
                    Title = viewModel.Title,
                    Content = new NameAttributeControl(),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    DataContext = viewModel,
                    ResizeMode = ResizeMode.NoResize
                };

                // These handlers turn the view model's create and cancel requests into the
                // window's DialogResult, which is what ShowDialog returns.
                viewModel.CreateRequested += (o, e) =>
                {
                    window.DialogResult = true;
                    window.Close();
                };

                viewModel.CancelRequested += (o, e) =>
                {
                    window.DialogResult = false;
                    window.Close();
                };

                result = _dialogService.ShowDialog(window);
                if (result != true)
                    return null;

                // The user may have edited the name. The attribute uses the edited name, while
                // DisplayName keeps the original file name.
                var finalAttributeName = viewModel.AttributeName;

                var serverFile = attributeContext.CreateFile(finalAttributeName, viewModel.Description);
                serverFile.Upload(filePath);

                var contentData = new OSIsoft.AN.UI.WPF.ContentData()
                {
                    Id = WellKnownContentTypes.TargetElementAttribute.Id,
                    Property = 3009,
                    Name = finalAttributeName,
                    DisplayName = fileName
                };

                return contentData;
            }
            catch (Exception ex)
            {
                // Every failure ends here, including an unsupported rule type and an upload error.
                // The caller gets null, the same result as a cancel.
                _dialogService.ShowErrorMessage(string.Format(FormattingResources.E_FileAddError, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Targets a concrete element. Its existing attribute names are captured once, when the
        /// context is constructed.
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


            public bool IsTemplate => false;


            /// <summary>
            /// Adds a hidden attribute of type AFFile and sets its value to a new AFFile bound to
            /// it. The wrapper returned then uploads the local file into that value.
            /// </summary>
            public IServerFile CreateFile(string name, string description)
            {
                var attribute = _element.Attributes.Add(name);
                attribute.Description = description;
                attribute.Type = typeof(AFFile);
                attribute.IsHidden = true;

                AFFile file = new AFFile(attribute);

                attribute.SetValue(file, null);

                return new AFFileWrapper(file);
            }
        }

        /// <summary>
        /// Mirrors ElementContext but works on the element template's attribute templates,
        /// reporting IsTemplate as true.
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


            public bool IsTemplate => true;


            public IServerFile CreateFile(string name, string description)
            {
                var attribute = _elementTemplate.AttributeTemplates.Add(name);
                attribute.Description = description;
                attribute.Type = typeof(AFFile);
                attribute.IsHidden = true;

                AFFile file = new AFFile(attribute);

                attribute.SetValue(file, null);

                return new AFFileWrapper(file);
            }
        }
    }
}
