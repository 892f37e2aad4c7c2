/*
 * Stores lists of file content references as JSON in a named delivery format property and later
 * turns them back into resolved ContentFile objects. The save methods serialize
 * ContentEvaluationInfo lists into the property: attachments are passed in directly, and inline
 * images are first extracted from a body configuration. GetFileContents and
 * DeserializeFilesContent read a list back, keeping only Id, Name and PropertyId of each entry.
 * The Get*Files methods then hand each entry to an IContentResolver and keep only the results that
 * are ContentFile instances, tracing the rest. Serialization and parsing failures fall back to an
 * empty string or an empty list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Internal.Extensions;

namespace OSIsoft.AN.Notification
{
    internal static class FileContentHelper
    {
        public const char LegacyFileContentDelimiters = ';';

        /// <summary>
        /// Throws ArgumentNullException for any null argument. A property that holds no valid JSON
        /// yields an empty list.
        /// </summary>
        public static IList<ContentFile> GetAFFiles(IDeliveryFormat deliveryFormat, IContentResolver contentResolver, string property)
        {
            if (deliveryFormat == null)
                throw new ArgumentNullException(nameof(deliveryFormat));

            if (contentResolver == null)
                throw new ArgumentNullException(nameof(contentResolver));

            if (property == null)
                throw new ArgumentNullException(nameof(property));

            var filesContent = GetFileContents(deliveryFormat, property);
            var files = new List<ContentFile>();
            if (filesContent != null && filesContent.Count > 0)
            {
                foreach (var file in filesContent)
                {
                    var rawResult = contentResolver.GetRawResult(file);
                    var fileResult = contentResolver.GetRawResult(file) as ContentFile;
                    if (fileResult != null)
                    {
                        files.Add(fileResult);
                    }
                    else
                    {
                        // Logs the entry and the runtime type name of the result, or "<null>", so
                        // unexpected resolver output can be diagnosed.
                        _Logger.Trace("Content {0} was not a ContentFile object:{1}", file, rawResult?.GetType().Name ?? "<null>");
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// Works from an already serialized string. A null, empty or malformed string gives an
        /// empty list without calling the resolver.
        /// </summary>
        public static IList<ContentFile> GetFiles(string serializeFilesContent, IContentResolver contentResolver)
        {
            var filesContent = DeserializeFilesContent(serializeFilesContent);

            var files = new List<ContentFile>();
            foreach (var file in filesContent)
            {
                var rawResult = contentResolver.GetRawResult(file);
                var fileResult = contentResolver.GetRawResult(file) as ContentFile;
                if (fileResult != null)
                {
                    files.Add(fileResult);
                }
                else
                {
                    _Logger.Trace("Content {0} was not a ContentFile object:{1}", file, rawResult?.GetType().Name ?? "<null>");
                }
            }
            return files;
        }

        /// <summary>
        /// A null or empty list is written as an empty string, which clears any earlier attachments
        /// in the property.
        /// </summary>
        public static void SaveAttachmentsToDeliveryFormat(IDeliveryFormat deliveryFormat, IList<ContentEvaluationInfo> fileContents, string property)
        {
            var serializedFilesContent = string.Empty;
            if (fileContents != null)
                serializedFilesContent = SerializeFilesContent(fileContents.ToList());

            deliveryFormat.SetValue(property, serializedFilesContent);
        }

        /// <summary>
        /// The images are taken from the body configuration, so this must run after that
        /// configuration is final.
        /// </summary>
        public static void SaveInlineImagesToDeliveryFormat(IDeliveryFormat deliveryFormat, string bodyConfiguration, string property)
        {
            var inlineImageContentsEvaluationInfo = ANXamlFormatProcessor.GetEmbeddedImageAttributeContents(bodyConfiguration);
            var serializedFilesContent = string.Empty;
            if (inlineImageContentsEvaluationInfo != null)
                serializedFilesContent = SerializeFilesContent(inlineImageContentsEvaluationInfo.ToList());

            deliveryFormat.SetValue(property, serializedFilesContent);
        }

        /// <summary>
        /// A null delivery format, or any exception while reading or parsing, gives an empty list.
        /// </summary>
        public static IList<ContentEvaluationInfo> GetFileContents(IDeliveryFormat deliveryFormat, string property)
        {
            IList<ContentEvaluationInfo> files = new List<ContentEvaluationInfo>();
            try
            {
                if (deliveryFormat != null)
                {
                    files = DeserializeFilesContent(deliveryFormat.GetValueOrDefault(property));
                }
            }
            catch
            {
                return new List<ContentEvaluationInfo>();
            }
            return files;
        }

        /// <summary>
        /// The output is a JSON object whose FilesContentInfo member holds the array. Null or empty
        /// input, or a serialization failure, returns an empty string.
        /// </summary>
        public static string SerializeFilesContent(IList<ContentEvaluationInfo> contentsEvaluationInfo)
        {
            try
            {
                if (contentsEvaluationInfo != null && contentsEvaluationInfo.Any())
                {
                    return JsonConvert.SerializeObject(new FileContentInfo(contentsEvaluationInfo));
                }
            }
            catch
            {
                // Return empty string if we are unable to serialize or if contents are not available.
            }
            return string.Empty;
        }

        /// <summary>
        /// Only JsonException is caught here; malformed JSON gives an empty list. Null entries are
        /// skipped, and any fields other than Id, Name and PropertyId are dropped.
        /// </summary>
        public static IList<ContentEvaluationInfo> DeserializeFilesContent(string serializedFilesContent)
        {
            var list = new List<ContentEvaluationInfo>();

            if (!string.IsNullOrEmpty(serializedFilesContent))
            {
                FileContentInfo deserializedContents = null;

                try
                {
                    deserializedContents = JsonConvert.DeserializeObject<FileContentInfo>(serializedFilesContent);
                }
                catch (JsonException)
                {
                    deserializedContents = null;
                }

                if (deserializedContents?.FilesContentInfo != null)
                {
                    foreach (var content in deserializedContents.FilesContentInfo)
                    {
                        if (content != null)
                        {
                            var contentEvaluationInfo = new ContentEvaluationInfo()
                            {
                                Id = content.Id,
                                Name = content.Name,
                                PropertyId = content.PropertyId
                            };
                            list.Add(contentEvaluationInfo);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Wrapper that gives the JSON its FilesContentInfo root member and is used for both
        /// writing and reading.
        /// </summary>
        private class FileContentInfo
        {
            public FileContentInfo(IList<ContentEvaluationInfo> contentsEvaluationInfo)
            {
                this.FilesContentInfo = contentsEvaluationInfo;
            }

            public IList<ContentEvaluationInfo> FilesContentInfo { get; set; }
        }

        private static readonly NLog.Logger _Logger =
            NLog.LogManager.GetCurrentClassLogger();
    }
}
