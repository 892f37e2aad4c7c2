using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;
using Newtonsoft.Json;
using OSIsoft.AF.Asset;
using OSIsoft.PINotifications.Formatting;


namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Represents a collection of files which were attached to the Notification.
    /// </summary>
    /// <remarks>
    /// You can call <see cref="ANFiles.TryReadImageType(string, out string, out string)"/> to determine if the file is an image that can be displayed
    /// within a Confluence page, as opposed to files such as spreadsheets or videos.
    /// 
    /// You can also call <see cref="ANFile.GetFileStream"/> to get the binary contents of the file. The following types of images can be displayed as files
    /// in a Confluence page: png, jpg, jpeg, gif, tif, tiff.
    /// </remarks>
    public sealed class ANFiles : IEnumerable<ANFile>, ICollection<ANFile>
    {
        /// <summary>
        /// Hidden file-name keys are built as "&lt;guid&gt;_FileName", so this delimiter and the
        /// name below must match whatever wrote the hidden values.
        /// </summary>
        private const char _PropertyDelimiter = '_';
        private const string _FileNameProperty = "FileName";

        // Legacy - a list of content IDs
        // <FileProperty> = "<ID>; <ID>; <ID>"
        /// <summary>
        /// This is a deprecated charater which is no longer used when storing the files IDs and contents in the <see cref="ANProcessedDeliveryFormat"/>.
        /// </summary>
        public const char LegacyFileContentDelimiters = ';';

        /// <summary>
        /// Filled only by the constructor; the ICollection mutators throw, so the list never
        /// changes after construction.
        /// </summary>
        private List<ANFile> _files = new List<ANFile>();

        /// <summary>
        /// Rebuilds the files from a processed format: the named property holds the legacy
        /// ';'-separated list of content IDs, and each ID has hidden entries for its name and its
        /// base64 content.
        /// </summary>
        private ANFiles(ANProcessedDeliveryFormat processedDeliveryFormat, string property)
        {
            if (processedDeliveryFormat == null)
            {
                throw new ArgumentNullException("processedDeliveryFormat");
            }
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            // An empty or missing property value yields null here, which leaves the collection
            // empty rather than failing.
            var ids = GetGuidsFromProcessedConfigurationString(processedDeliveryFormat[property]);
            if (ids != null)
            {
                foreach (Guid contentID in ids)
                {
                    // Can't assume any particular order
                    string fileName;
                    // A missing name becomes an empty string, so Name is never null for files
                    // built here.
                    if (!processedDeliveryFormat.TryGetHiddenValue(GetFileNameProperty(contentID), out fileName))
                    {
                        fileName = String.Empty;
                    }
                    byte[] rawFile = null;
                    string fileContent;
                    // When no hidden content exists, rawFile stays null and GetFileStream later
                    // returns null for that file. Content that is present but not valid base64
                    // throws FormatException out of the constructor.
                    if (processedDeliveryFormat.TryGetHiddenValue(contentID.ToString(), out fileContent))
                    {
                        rawFile = Convert.FromBase64String(fileContent);
                    }
                    _files.Add(new ANFile(contentID, fileName, rawFile));
                }
            }
        }

        #region public static methods

        /// <summary>
        /// This method is used by the PlugIn <see cref="IANContentResolver"/> to get <see cref="AFFile"/>s for Send method. <see cref="IANContentResolver.GetRawResult"/>
        /// and <see cref="ContentFile.File"/> can then be used to resolve the <see cref="AFFile"/> objects.
        /// </summary>
        /// <param name="deliveryFormat">The delivery format.</param>
        /// <param name="contentResolver">The content resolver.</param>
        /// <param name="property">Property.</param>
        /// <returns></returns>
        public static IList<AFFile> GetAFFiles(DeliveryFormat deliveryFormat, IANContentResolver contentResolver, string property)
        {
            if (deliveryFormat == null)
            {
                throw new ArgumentNullException("deliveryFormat");
            }
            if (contentResolver == null)
            {
                throw new ArgumentNullException("contentResolver");
            }
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            // GetFileContents swallows malformed data and returns an empty list, so a corrupted
            // property yields no files instead of an exception.
            IList<ContentEvaluationInfo> fileContentsEvaluationInfo = GetFileContents(deliveryFormat, property);
            IList<AFFile> files = new List<AFFile>();

            if (fileContentsEvaluationInfo != null && fileContentsEvaluationInfo.Any())
            {
                foreach (ContentEvaluationInfo fileContentInfo in fileContentsEvaluationInfo)
                {
                    // Results that are not ContentFile, or that have no File, are skipped, so the
                    // returned list can be shorter than the stored references.
                    var rawResult = contentResolver.GetRawResult(fileContentInfo) as ContentFile;

                    if (rawResult != null && rawResult.File != null)
                    {
                        var resultFile = rawResult.File;
                        if (resultFile != null)
                        {
                            files.Add(resultFile);
                        }
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// This method stores the provided file contents in a string to persist it in the property value of the DeliveryFormat to be retrieved later.
        /// </summary>
        /// <param name="deliveryFormat">The delivery format associated with the formatted notification.</param>
        /// <param name="fileContents">The list of file contents.</param>
        /// <param name="property">The property where we want to save the attachments.</param>
        public static void SaveAttachmentsToDeliveryFormat(DeliveryFormat deliveryFormat, IList<ContentEvaluationInfo> fileContents, string property)
        {
            // A null list stores an empty string, which overwrites any earlier value for the
            // property.
            string serializedFileContents = String.Empty;
            if (fileContents != null)
            {
                serializedFileContents = SerializeFilesContent(fileContents.ToList());
            }
            deliveryFormat.SetValue(property, serializedFileContents);
        }

        /// <summary>
        /// This method stores the provided images referenced in the body configuration string in a string to persist it in the property value of the DeliveryFormat to be retrieved later.
        /// </summary>
        /// <param name="deliveryFormat">The delivery format associated with the formatted notification.</param>
        /// <param name="bodyConfiguration">The body config string (i.e. the value that the html property contained).</param>
        /// <param name="property">The property where we want to save the serialized inline images.</param>
        public static void SaveInlineImagesToDeliveryFormat(DeliveryFormat deliveryFormat, string bodyConfiguration, string property)
        {
            // Only the references found in the body markup are kept; with none, the property is
            // cleared to an empty string.
            IEnumerable<ContentEvaluationInfo> evaluationInfos = ANXamlFormatProcessor.GetEmbeddedImageAttributeContents(bodyConfiguration);
            string serializedInlineImages = String.Empty;
            if (evaluationInfos != null)
            {
                serializedInlineImages = SerializeFilesContent(evaluationInfos.ToList());
            }
            deliveryFormat.SetValue(property, serializedInlineImages);
        }

        /// <summary>
        /// The method deserializes and returns the files contents, from the serialized string found in the specified property on the delivery format, to be attached/inserted in the message.
        /// This method is meant to be used with properties storing information about an attachment (i.e. "Attachments" property) or embedded/inline images (i.e. "InlineImages" property).
        /// </summary>
        /// <param name="deliveryFormat">The delivery format associated with the formatted notification.</param>
        /// <param name="property">The property where we want to retrieve the attachments/inline images from.</param>
        /// <returns>The list of files references to retrieve the different content of the attachments/inline images.</returns>
        public static IList<ContentEvaluationInfo> GetFileContents(DeliveryFormat deliveryFormat, string property)
        {
            IList<ContentEvaluationInfo> fileContentsEvaluationInfo = new List<ContentEvaluationInfo>();
            try
            {
                if (deliveryFormat != null)
                {
                    // A null delivery format gives an empty list, as does any exception thrown
                    // while reading or deserializing.
                    fileContentsEvaluationInfo = DeserializeFilesContent(deliveryFormat.GetValueOrDefault(property));
                }
            }
            catch
            {
                // In case the the data was tempered with (i.e. if we store data to the "Attachments" / "InlineImages" property manually).
                return new List<ContentEvaluationInfo>();
            }
            return fileContentsEvaluationInfo;
        }

        /// <summary>
        /// This method serializes the information necessary to retrieve the files contents.
        /// </summary>
        /// <param name="contentsEvaluationInfo">The list of file contents.</param>
        /// <returns>The serialized file contents.</returns>
        public static string SerializeFilesContent(IList<ContentEvaluationInfo> contentsEvaluationInfo)
        {
            // Any serialization failure, and a null or empty list, both give an empty string,
            // which DeserializeFilesContent reads back as an empty list.
            try
            {
                if (contentsEvaluationInfo != null && contentsEvaluationInfo.Any())
                {
                    return JsonConvert.SerializeObject(new ANFilesContentInfo(contentsEvaluationInfo));
                }
            }
            catch
            {
                // No op
            }
            return String.Empty;
        }

        /// <summary>
        /// This method deserializes the provided files contents to their original types.
        /// </summary>
        /// <param name="serializedFilesContent">The serialized files content.</param>
        /// <returns>The list of file contents.</returns>
        public static IList<ContentEvaluationInfo> DeserializeFilesContent(string serializedFilesContent)
        {
            IList<ContentEvaluationInfo> fileContents = new List<ContentEvaluationInfo>();
            if (!String.IsNullOrEmpty(serializedFilesContent))
            {
                ANFilesContentInfo deserializedFileContents = null;
                try
                {
                    // Only JsonException is caught here; invalid JSON gives an empty result.
                    deserializedFileContents = JsonConvert.DeserializeObject<ANFilesContentInfo>(serializedFilesContent);
                }
                catch (JsonException)
                {
                    // Invalid Serialized data
                    deserializedFileContents = null;
                }


                if (deserializedFileContents != null && deserializedFileContents.FilesContentInfo != null)
                {
                    foreach (ContentEvaluationInfo fileContentInfo in deserializedFileContents.FilesContentInfo)
                    {
                        if (fileContentInfo != null)
                        {
                            // Copies only Id, Name and PropertyId into fresh objects, so other
                            // deserialized fields are dropped and null entries are skipped.
                            ContentEvaluationInfo info = new ContentEvaluationInfo()
                            {
                                Id = fileContentInfo.Id,
                                Name = fileContentInfo.Name,
                                PropertyId = fileContentInfo.PropertyId
                            };
                            fileContents.Add(info);
                        }
                    }
                }
            }
            return fileContents;
        }

        /// <summary>
        /// Determine if the File can be embedded to a delivery like Confluence as en embedded image and read the file type to display it properly.
        /// </summary>
        /// <remarks>
        /// Files that are not embeddable include spreadsheets, pdfs, bmp, videos, executables, etc.
        /// </remarks>
        /// <param name="fileName">The file name.</param>
        /// <param name="fileExtension">The lower-case file extension.</param>
        /// <param name="mimeType">The Mime Type of the file.</param>
        /// <returns></returns>
        public static bool TryReadImageType(string fileName, out string fileExtension, out string mimeType)
        {
            // Takes the text after the last dot. "chart.PNG" gives idx 6, so the extension is
            // "png". "chart." gives idx equal to Length, and "chart" gives idx 0; both are
            // rejected. A null fileName throws.
            int idx = fileName.LastIndexOf('.') + 1;
            if (idx > 0 && idx < fileName.Length)
            {
                // Lower-casing makes the match case-insensitive, and the out value is always lower
                // case.
                fileExtension = fileName.Substring(idx).ToLowerInvariant();
                if (fileExtension == "png")
                {
                    mimeType = "image/png";
                }
                else if (fileExtension == "jpg" || fileExtension == "jpeg")
                {
                    mimeType = "image/jpeg";
                }
                else if (fileExtension == "gif")
                {
                    mimeType = "image/gif";
                }
                else if (fileExtension == "tif" || fileExtension == "tiff")
                {
                    mimeType = "image/tiff";
                }
                else
                {
                    // Unrecognised extensions such as "bmp" still return the extension, but with a
                    // null MIME type and false.
                    mimeType = null;
                    return false;
                }
                return true;
            }
            fileExtension = null;
            mimeType = null;
            return false;
        }

        #endregion

        #region public getter

        public static ANFiles GetFiles(ANProcessedDeliveryFormat processedDeliveryFormat, string property)
        {
            return new ANFiles(processedDeliveryFormat, property);
        }

        #endregion

        #region private static methods

        /// <summary>
        /// Returns null for null or empty input. Entries that do not parse as a Guid are dropped
        /// silently, so "a;&lt;guid&gt;" yields one ID.
        /// </summary>
        private static List<Guid> GetGuidsFromProcessedConfigurationString(string configString)
        {
            if (String.IsNullOrEmpty(configString))
            {
                return null;
            }
            // RemoveEmptyEntries makes "id1;;id2" and a trailing ';' harmless.
            string[] idStrings = configString.Split(new char[] { LegacyFileContentDelimiters }, StringSplitOptions.RemoveEmptyEntries);
            List<Guid> ids = new List<Guid>(idStrings.Length);
            foreach (string idString in idStrings)
            {
                try
                {
                    Guid contentID = new Guid(idString);
                    ids.Add(contentID);
                }
                catch { }
            }
            return ids;
        }

        private static string GetFileNameProperty(Guid contentID)
        {
            return contentID.ToString() + _PropertyDelimiter + _FileNameProperty;
        }

        #endregion

        #region IEnumerable<ANFile> Members

        /// <summary>
        /// Gets enumerator for the result files.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ANFile> GetEnumerator()
        {
            return _files.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICollection<ANFile> Members

        void ICollection<ANFile>.Add(ANFile item)
        {
            throw new NotSupportedException();
        }

        void ICollection<ANFile>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Contains is the only membership operation supported; Add, Clear and Remove all
        /// throw because the collection reports itself read-only.
        /// </summary>
        bool ICollection<ANFile>.Contains(ANFile item)
        {
            return _files.Contains(item);
        }

        void ICollection<ANFile>.CopyTo(ANFile[] array, int arrayIndex)
        {
            _files.CopyTo(array, arrayIndex);
        }

        int ICollection<ANFile>.Count
        {
            get { return _files.Count; }
        }

        bool ICollection<ANFile>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<ANFile>.Remove(ANFile item)
        {
            throw new NotSupportedException();
        }

        #endregion

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The JSON shape written by SerializeFilesContent and read by DeserializeFilesContent;
        /// renaming FilesContentInfo breaks reading data that was stored earlier.
        /// </summary>
        private class ANFilesContentInfo
        {
            public IList<ContentEvaluationInfo> FilesContentInfo;

            public ANFilesContentInfo(IList<ContentEvaluationInfo> contentsEvaluationInfo)
            {
                FilesContentInfo = contentsEvaluationInfo;
            }
        }
    }
}
