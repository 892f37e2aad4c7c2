/*
 * Builds the editors for inline content in email notifications. CreateInlineView returns a hidden
 * content view and writes each options change back into the content's AdditionalData. The link
 * overload of Show loads a LinkFormatEditorViewModel from the content's DataContext according to
 * the link type, puts it in edit mode and opens its dialog. Show for standard content does
 * nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN;
using OSIsoft.AN.Notification;
using OSIsoft.AN.UI;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    class EmailInlineViewManager : IInlineViewManager
    {
        public Control CreateInlineView(ANInlineContent inlineContent)
        {
            ANInlineContentView view = new ANInlineContentView()
            {
                Visibility = Visibility.Collapsed
            };

            // On every options change, the current options replace AdditionalData as a Base64 JSON
            // string, so the content holds the latest choice.
            view.OptionsChanged += (o, e) =>
            {
                InlineContentOptions options = view.GetOptions();
                
                inlineContent.AdditionalData = Base64JsonStringSerializer.Serialize(options);
            };

            return view;
        }

        public void Show(ANLinkInlineContent linkContent)
        {
            // The cast throws InvalidCastException if DataContext holds any other type.
            LinkFormatEditorViewModel viewModel = (LinkFormatEditorViewModel)linkContent.DataContext;
            if (linkContent.LinkType == "File")
            {       
                viewModel.IsFileLinkChecked = true;                
                viewModel.FilePathText = linkContent.FilePath;
                // File links clear the image settings and skip parameters and options.
                viewModel.SelectedImageFormat = null;
                viewModel.SelectedViewPortSize = null;
                viewModel.GenerateImage = false;
            }
            else
            {
                if (linkContent.LinkType == "Web")
                {
                    viewModel.IsBasicLinkChecked = true;

                    try
                    {
                        // UriBuilder accepts an address without a scheme and supplies http.
                        UriBuilder uriBuilder = new UriBuilder(linkContent.LinkAddress);
                        viewModel.ParseWebUri(uriBuilder.Uri, false);
                    }
                    catch (System.Exception)
                    {
                        // An address that cannot be parsed ends Show here, before the text is set
                        // or the dialog is created.
                        return;
                    }
                    
                }
                else // CoreSight
                {
                    // Any link type other than "File" or "Web" is handled as CoreSight.
                    viewModel.IsCoresightLinkChecked = true;

                    viewModel.ParseCoresightUri(linkContent.LinkAddress, false);
                }

                // With a null list, the view model's parameters are left as they are.
                if (linkContent.ParametersList != null)
                {
                    viewModel.SetParameters(linkContent.ParametersList.Parameters);
                }

                InlineContentOptions options = linkContent.GetOptions();
                viewModel.SetOptions(options);
            }

            viewModel.DisplayText = linkContent.LinkText;
            viewModel.PreviewText = string.Empty;
            viewModel.IsEditMode = true;
            viewModel.InlineContent = linkContent;

            viewModel.CreateDialog();
        }

        /// <summary>
        /// Standard content gets no editor; the call returns at once.
        /// </summary>
        public void Show(ANInlineContent standardContent)
        {
        }

        private class RawContentEditorViewModel
        {
            public Guid Id
            {
                get;set;
            }

            public string Name
            {
                get;
                set;
            }

            public int Property
            {
                get;
                set;
            }

        }
    }
}
