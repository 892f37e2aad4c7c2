/*
 * Packages a notification's context into a zip file for a display and builds encoded links for
 * link-type content. CreateZipPackage writes Databases, Contexts, DataSources and Groups XML
 * parts, plus an optional display file. It also writes an Application part that lists them as a
 * manifest. The XML for each part is produced by a helper into a memory stream and copied into its
 * package part. The link helpers take a link whose parameters have already been substituted, strip
 * the scheme and base address, form-encode each name=value pair and rebuild the URL on the base
 * address. GetValue calls the package path for file content and the link path for link content.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.IO.Packaging;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Notification
{
    public sealed partial class AFNotificationContent
    {
        /// <summary>
        /// Creates the context settings.
        /// </summary>
        /// <returns></returns>
        private MemoryStream CreateContextsCog(AFNotificationContentResults results)
        {
            // Every element below reads the notification's database, ID or target, so without a
            // notification there is nothing to write and null is returned.
            if (Notification == null)
                return null;

            MemoryStream ms = new MemoryStream();
            XmlWriter writer = XmlWriter.Create(ms);
            // The root element carries a version attribute and is followed by up to three Context
            // children: notification, asset (element targets only) and time range.
            writer.WriteStartElement(AFNotificationContentCOGParameter.Contexts.ToString());
            writer.WriteAttributeString(AFNotificationContentCOGParameter.Version.ToString(), "1.0");
            writer.WriteStartElement(AFNotificationContentCOGParameter.Context.ToString());
            writer.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), AFNotificationContentCOGParameter.Notification.ToString());
            writer.WriteAttributeString(AFNotificationContentCOGParameter.DbRef.ToString(), Notification.Database.UniqueID);
            writer.WriteElementString(AFNotificationContentURLParameter.NotificationID.ToString(), Notification.UniqueID);
            writer.WriteElementString(AFNotificationContentURLParameter.InstanceID.ToString(), results.NotificationInstanceID.ToString(CultureInfo.InvariantCulture));
            // Times are written as UTC in the sortable "s" pattern with a literal Z appended,
            // giving the form yyyy-MM-ddTHH:mm:ssZ.
            writer.WriteElementString(AFNotificationContentURLParameter.TriggerTime.ToString(), results.TriggerTime.UtcTime.ToString("s", CultureInfo.InvariantCulture) + "Z");
            writer.WriteElementString(AFNotificationContentURLParameter.StartTime.ToString(), results.StartTime.UtcTime.ToString("s", CultureInfo.InvariantCulture) + "Z");
            // EndTime is written only when it is set, and EscalationLevel only when it is above
            // zero, so level 0 produces no element at all.
            if (!results.EndTime.IsEmpty)
                writer.WriteElementString(AFNotificationContentURLParameter.EndTime.ToString(), results.EndTime.UtcTime.ToString("s", CultureInfo.InvariantCulture) + "Z");
            writer.WriteElementString(AFNotificationContentURLParameter.Priority.ToString(), results.Priority);
            if (results.EscalationLevel > 0)
                writer.WriteElementString(AFNotificationContentURLParameter.EscalationLevel.ToString(), results.EscalationLevel.ToString(CultureInfo.InvariantCulture));
            // The target is written through ToString here, while the asset context below writes
            // the element's Name.
            writer.WriteElementString(AFNotificationContentCOGParameter.Element.ToString(), Notification.Target.ToString());
            writer.WriteEndElement();

            // Only element targets get an asset context; any other target type produces just the
            // notification and range contexts.
            if (Notification.Target is AFElement)
            {
                writer.WriteStartElement(AFNotificationContentCOGParameter.Context.ToString());
                writer.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), AFNotificationContentCOGParameter.Asset.ToString());
                AFElement targetElement = Notification.Target as AFElement;
                writer.WriteStartElement(AFNotificationContentCOGParameter.Element.ToString());
                writer.WriteAttributeString(AFNotificationContentCOGParameter.DbRef.ToString(), Notification.Database.UniqueID); 
                writer.WriteValue(targetElement.Name);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            // The range starts at the current time when the package is built, and ends at EndTime
            // if set or at TriggerTime otherwise.
            writer.WriteStartElement(AFNotificationContentCOGParameter.Context.ToString());
            writer.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), AFNotificationContentCOGParameter.Range.ToString());
            writer.WriteElementString(AFNotificationContentURLParameter.StartTime.ToString(), AFTime.Now.UtcTime.ToString("s", CultureInfo.InvariantCulture) + "Z");
            if (!results.EndTime.IsEmpty)
                writer.WriteElementString(AFNotificationContentURLParameter.EndTime.ToString(), results.EndTime.UtcTime.ToString("s", CultureInfo.InvariantCulture) + "Z");
            else
                writer.WriteElementString(AFNotificationContentURLParameter.EndTime.ToString(), results.TriggerTime.UtcTime.ToString("s", CultureInfo.InvariantCulture) + "Z");
            writer.WriteEndElement();


            // This closes the root Contexts element; the flush pushes the writer's buffered output
            // into the stream before it is returned.
            writer.WriteEndElement();
            writer.Flush();
            return ms;
        }//create contexts

        /// <summary>
        /// Creates the database cog.
        /// </summary>
        /// <returns></returns>
        private static MemoryStream CreateDatabasesCog(AFNotification notification)
        {
            //create Databases.xml file
            MemoryStream databaseStream = new MemoryStream();
            // Writes a single Database entry of type Asset, keyed by the database's unique ID,
            // with the server and database names as child elements. Database and PISystem are read
            // without a null check, so a notification is required.
            XmlWriter w = XmlWriter.Create(databaseStream);
            w.WriteStartElement(AFNotificationContentCOGParameter.Databases.ToString());
            w.WriteAttributeString(AFNotificationContentCOGParameter.Version.ToString(), "1.0");

            w.WriteStartElement(AFNotificationContentCOGParameter.Database.ToString());
            w.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), AFNotificationContentCOGParameter.Asset.ToString());
            w.WriteAttributeString(AFNotificationContentCOGParameter.Id.ToString(), notification.Database.UniqueID);
            w.WriteElementString(AFNotificationContentCOGParameter.AFServer.ToString(), notification.PISystem.Name);
            w.WriteElementString(AFNotificationContentCOGParameter.db.ToString(), notification.Database.Name);
            w.WriteEndElement();

            w.WriteEndElement();
            w.Flush();
            return databaseStream;
        }

        /// <summary>
        /// Creates the group and data source cog.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns></returns>
        private static MemoryStream[] CreateGroupsAndDataSourcesCog(AFNotification notification)
        {
            // Slot 0 holds the DataSources XML and slot 1 the Groups XML, and CreateZipPackage
            // relies on this order.
            MemoryStream[] retValue = new MemoryStream[2];
            //the groups and datasources are coupled together - I am going to do them at the same time and jsut seperate the streams.
            MemoryStream mstreamDataSource = new MemoryStream();
            XmlWriter writerDataSource = XmlWriter.Create(mstreamDataSource);
            retValue[0] = mstreamDataSource;

            writerDataSource.WriteStartElement(AFNotificationContentCOGParameter.DataSources.ToString());
            writerDataSource.WriteAttributeString(AFNotificationContentCOGParameter.Version.ToString(), "1.0");

            MemoryStream mstreamGroups = new MemoryStream();
            XmlWriter writerGroups = XmlWriter.Create(mstreamGroups);
            retValue[1] = mstreamGroups;
            writerGroups.WriteStartElement(AFNotificationContentCOGParameter.Groups.ToString());
            writerGroups.WriteAttributeString(AFNotificationContentCOGParameter.Version.ToString(), "1.0");

            // Without an analysis, both streams hold only their empty root elements. With one, the
            // rule's inputs and outputs each become a separate group.
            if (notification.Analysis != null)
            {
                FillAttributeNodes(notification.Analysis.AnalysisRule.GetInputs(), writerDataSource, writerGroups);
                FillAttributeNodes(notification.Analysis.AnalysisRule.GetOutputs(), writerDataSource, writerGroups);
            }

            writerDataSource.WriteEndElement();
            writerDataSource.Flush();
            writerGroups.WriteEndElement();
            writerGroups.Flush();
            return retValue;
        }

        /// <summary>
        /// Fills the attribute nodes.
        /// </summary>
        /// <param name="attributeList">The attribute list.</param>
        /// <param name="dataSourcesWriter">The data sources writer.</param>
        /// <param name="groupsWriter">The groups writer.</param>
        private static void FillAttributeNodes(AFAttributeList attributeList, XmlWriter dataSourcesWriter, XmlWriter groupsWriter)
        {
            //just take the entire attribute list the PlayBack.acs file will determine the tag and the time description to use
            groupsWriter.WriteStartElement(AFNotificationContentCOGParameter.Group.ToString());
            // Each call opens one group with a fresh random ID, so the same notification yields
            // different group IDs every time the package is built.
            groupsWriter.WriteAttributeString(AFNotificationContentCOGParameter.Id.ToString(), Guid.NewGuid().ToString());
            // Every attribute is written twice: once as a full DataSource entry with its database
            // reference, and once as an ID-only reference inside the current group. This ties the
            // two parts together by the attribute's unique ID.
            foreach (AFAttribute ds in attributeList)
            {
                dataSourcesWriter.WriteStartElement(AFNotificationContentCOGParameter.DataSource.ToString());
                dataSourcesWriter.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), AFNotificationContentCOGParameter.Asset.ToString());
                dataSourcesWriter.WriteAttributeString(AFNotificationContentCOGParameter.Id.ToString(), ds.UniqueID);
                dataSourcesWriter.WriteStartElement(AFNotificationContentCOGParameter.Attribute.ToString());
                dataSourcesWriter.WriteAttributeString(AFNotificationContentCOGParameter.DbRef.ToString(), ds.Database.UniqueID);
                dataSourcesWriter.WriteEndElement();
                dataSourcesWriter.WriteEndElement();

                groupsWriter.WriteStartElement(AFNotificationContentCOGParameter.DataSource.ToString());
                groupsWriter.WriteAttributeString(AFNotificationContentCOGParameter.Id.ToString(), ds.UniqueID);
                groupsWriter.WriteEndElement();
            }

            // An empty attribute list still yields an empty group element.
            groupsWriter.WriteEndElement();
        }

        /// <summary>
        /// Creates the zip package.
        /// </summary>
        /// <param name="fileStream">The file stream.</param>
        /// <returns></returns>
        private string CreateZipPackage(AFNotificationContentResults results, MemoryStream fileStream, string fileName)
        {

            // The package is built in a new temp file whose path is returned, and GetValue reads
            // its bytes back into a memory stream.
            string temporaryZipFilename = Path.GetTempFileName();

            // FileMode.Create overwrites the empty file that GetTempFileName has just created.
            using (Package zipPackage = Package.Open(temporaryZipFilename, FileMode.Create))
            {
                using (MemoryStream mstreamManifest = new MemoryStream())
                {
                    using (XmlWriter WrManifest = XmlWriter.Create(mstreamManifest))
                    {
                        // The manifest is written alongside the parts. Each part added gets a
                        // matching entry under Manifest/Files, and the manifest itself becomes the
                        // last part, Application.xml, once all its elements are closed.
                        WrManifest.WriteStartElement(AFNotificationContentCOGParameter.Application.ToString());
                        WrManifest.WriteAttributeString(AFNotificationContentCOGParameter.Version.ToString(), "1.0");

                        string fileNameExt;
                        Uri partUriDocument;
                        PackagePart packagePartDocument;

                        //create Manifest.xml
                        WrManifest.WriteStartElement(AFNotificationContentCOGParameter.Manifest.ToString());
                        WrManifest.WriteStartElement(AFNotificationContentCOGParameter.Files.ToString());

                        //create Databases.xml
                        fileNameExt = AFNotificationContentCOGParameter.Databases.ToString() + ".xml";
                        // CreatePartUri turns the relative name into the absolute part form, for
                        // example Databases.xml into /Databases.xml.
                        partUriDocument = PackUriHelper.CreatePartUri(new Uri(fileNameExt, UriKind.Relative));
                        packagePartDocument = zipPackage.CreatePart(partUriDocument, "application/octet-stream", CompressionOption.Fast);
                        using (MemoryStream mstream = CreateDatabasesCog(results.Notification))
                        {
                            // MemoryStream.WriteTo copies the whole buffer regardless of the
                            // stream's position, so the streams filled by the XML writers need no
                            // rewind before copying.
                            mstream.WriteTo(packagePartDocument.GetStream());
                        }
                        WrManifest.WriteStartElement(AFNotificationContentCOGParameter.Databases.ToString());
                        WrManifest.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), "xml");
                        WrManifest.WriteValue(AFNotificationContentCOGParameter.Databases.ToString() + ".xml");
                        WrManifest.WriteEndElement();

                        //create Contexts.xml
                        fileNameExt = AFNotificationContentCOGParameter.Contexts.ToString() + ".xml";
                        partUriDocument = PackUriHelper.CreatePartUri(new Uri(fileNameExt, UriKind.Relative));
                        packagePartDocument = zipPackage.CreatePart(partUriDocument, "application/octet-stream", CompressionOption.Fast);
                        // This stream is null for template-owned content, and nothing is then
                        // written to the part.
                        MemoryStream mstreamContexts = CreateContextsCog(results);
                        if (mstreamContexts != null)
                            mstreamContexts.WriteTo(packagePartDocument.GetStream());

                        // The manifest lists Contexts.xml even when that part was left empty.
                        WrManifest.WriteStartElement(AFNotificationContentCOGParameter.Contexts.ToString());
                        WrManifest.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), "xml");
                        WrManifest.WriteValue(AFNotificationContentCOGParameter.Contexts.ToString() + ".xml");
                        WrManifest.WriteEndElement();

                        //create DataSOurces.xml and groups.xml
                        //Create both the Datasource.xml and the groups.xml at the same time - will write out to different memeory streams
                        MemoryStream[] datasourcesAndGroups = CreateGroupsAndDataSourcesCog(results.Notification);

                        //create Datasources.xml
                        fileNameExt = AFNotificationContentCOGParameter.DataSources.ToString() + ".xml";
                        partUriDocument = PackUriHelper.CreatePartUri(new Uri(fileNameExt, UriKind.Relative));
                        packagePartDocument = zipPackage.CreatePart(partUriDocument, "application/octet-stream", CompressionOption.Fast);
                        // Index 0 is the DataSources stream from CreateGroupsAndDataSourcesCog.
                        datasourcesAndGroups[0].WriteTo(packagePartDocument.GetStream());

                        WrManifest.WriteStartElement(AFNotificationContentCOGParameter.DataSources.ToString());
                        WrManifest.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), "xml");
                        WrManifest.WriteValue(AFNotificationContentCOGParameter.DataSources.ToString() + ".xml");
                        WrManifest.WriteEndElement();

                        //create Groups.xml
                        fileNameExt = AFNotificationContentCOGParameter.Groups.ToString() + ".xml";
                        partUriDocument = PackUriHelper.CreatePartUri(new Uri(fileNameExt, UriKind.Relative));
                        packagePartDocument = zipPackage.CreatePart(partUriDocument, "application/octet-stream", CompressionOption.Fast);
                        // Index 1 is the Groups stream.
                        datasourcesAndGroups[1].WriteTo(packagePartDocument.GetStream());

                        WrManifest.WriteStartElement(AFNotificationContentCOGParameter.Groups.ToString());
                        WrManifest.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), "xml");
                        WrManifest.WriteValue(AFNotificationContentCOGParameter.Groups.ToString() + ".xml");
                        WrManifest.WriteEndElement();

                        //create Display/PlayFile.pdi
                        if (fileStream != null)
                        {
                            // The caller's file name becomes the part name, and GetValue passes
                            // the attribute name. It must therefore be usable as a relative part
                            // URI, or CreatePartUri rejects it.
                            fileNameExt = fileName;
                            partUriDocument = PackUriHelper.CreatePartUri(new Uri(fileNameExt, UriKind.Relative));
                            packagePartDocument = zipPackage.CreatePart(partUriDocument, "application/octet-stream", CompressionOption.Fast);
                            fileStream.WriteTo(packagePartDocument.GetStream());

                            // A display entry of type pdi is added only when a file stream was
                            // supplied, matching the optional part above.
                            WrManifest.WriteStartElement(AFNotificationContentCOGParameter.Display.ToString());
                            WrManifest.WriteAttributeString(AFNotificationContentCOGParameter.Type.ToString(), "pdi");
                            WrManifest.WriteValue(fileName); //Name of AFAttribute
                            WrManifest.WriteEndElement();
                        }

                        //finish creating Manifest.xml
                        WrManifest.WriteEndElement(); //end files

                        WrManifest.WriteEndElement(); //End Manifest
                        WrManifest.WriteEndElement(); //End Application
                        // The manifest writer must be flushed before copying, or its buffered
                        // output would be missing from Application.xml.
                        WrManifest.Flush();

                        fileNameExt = AFNotificationContentCOGParameter.Application.ToString() + ".xml";
                        partUriDocument = PackUriHelper.CreatePartUri(new Uri(fileNameExt, UriKind.Relative));
                        packagePartDocument = zipPackage.CreatePart(partUriDocument, "application/octet-stream", CompressionOption.Fast);
                        mstreamManifest.WriteTo(packagePartDocument.GetStream());

                        // Flush and Close commit all parts to the temp file before its path is
                        // returned; the enclosing using then disposes the already closed package.
                        zipPackage.Flush();
                        zipPackage.Close();
                    }
                }
            }
            return temporaryZipFilename;
        }

        #region Encode Link Related Methods

        /// <summary>
        /// Removes the title from inputed link and replaces the spaces with '+'
        /// </summary>
        /// <param name="unencodedLink"></param>
        /// <param name="baseAddress"></param>
        /// <returns></returns>
        private static string EncodeLink(string unencodedLink, string baseAddress)
        {
            //remove title and replace spaces with '+' - this logic mirrors the URLEncoder.cpp code just in case
            unencodedLink = unencodedLink.Replace(baseAddress, ""); //rmeove base address otherwise the ? will be encoded.
            unencodedLink = unencodedLink.Replace(http, "");
            unencodedLink = unencodedLink.Replace(https, "");

            //Remove the ? if it is not specified as part of the base link.
            if (!baseAddress.Contains("?"))
                unencodedLink = unencodedLink.Replace("?", "");

            //Remove and leading '&' strings
            if (unencodedLink.StartsWith("&", StringComparison.OrdinalIgnoreCase))
                unencodedLink = unencodedLink = unencodedLink.Remove(0, 1);


            StringBuilder returnString = new StringBuilder();
            char delimiter = '&';
            if (!string.IsNullOrEmpty(unencodedLink))
            {
                // Each pair is split on '=' and only the first two pieces are used, so any text
                // after a second '=' in a value is dropped.
                string[] tokenPair = unencodedLink.Split(delimiter);

                foreach (string token in tokenPair)
                {
                    string[] tokens = token.Split('=');
                    string tokenLeft = UrlEncode(tokens[0]);
                    string tokenRight = UrlEncode(tokens[1]);
                    returnString.Append("&" + tokenLeft + "=" + tokenRight);
                }

                //If there is no '?' in the base address, replace the first '&' with a '?'
                if (!baseAddress.Contains("?"))
                    returnString.Replace("&", "?", 0, 1);

            }


            if (!baseAddress.StartsWith(http, StringComparison.OrdinalIgnoreCase) && !baseAddress.StartsWith(https, StringComparison.OrdinalIgnoreCase))
            {
                returnString.Insert(0, http + baseAddress);
            }
            else
                returnString.Insert(0, baseAddress);



            return returnString.ToString();
        }

        private static string UrlEncode(string str)
        {
            if (str == null)
                return null;
            // The encoder emits only ASCII bytes, so decoding them as ASCII reproduces the encoded
            // text exactly.
            return System.Text.Encoding.ASCII.GetString(UrlEncodeToBytes(str));
        }

        private static byte[] UrlEncodeToBytes(string str)
        {
            if (str == null)
                return null;
            // Text is encoded as UTF-8 first, so a non-ASCII character becomes several escapes.
            // For example, é is the bytes C3 A9 and becomes %c3%a9.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
            return UrlEncodeBytesToBytesInternal(bytes, 0, bytes.Length, false);
        }

        private static byte[] UrlEncodeBytesToBytesInternal(byte[] bytes, int offset, int count, bool alwaysCreateReturnValue)
        {
            // A first pass counts spaces and unsafe bytes to size the output, and a second pass
            // writes it.
            int spaceCount = 0;
            int unsafeCount = 0;
            for (int i = 0; i < count; i++)
            {
                char ch = (char)bytes[offset + i];
                if (ch == ' ')
                {
                    spaceCount++;
                }
                else if (!IsUrlSafeChar(ch))
                {
                    unsafeCount++;
                }
            }
            // With nothing to encode, the input array itself is returned unless the caller asks
            // for a fresh copy; UrlEncodeToBytes passes false.
            if (!alwaysCreateReturnValue && (spaceCount == 0) && (unsafeCount == 0))
            {
                return bytes;
            }
            // A space stays one byte as '+', and each unsafe byte grows to three, '%' plus two hex
            // digits. So "a b&" of 4 bytes needs 4 + 1*2 = 6 bytes and becomes "a+b%26".
            byte[] buffer = new byte[count + (unsafeCount * 2)];
            int position = 0;
            for (int j = 0; j < count; j++)
            {
                byte current = bytes[offset + j];
                char ch2 = (char)current;

                //REPLACE SPACE WITH '+'
                if (IsUrlSafeChar(ch2))
                {
                    buffer[position++] = current;
                }
                else if (ch2 == ' ')
                {
                    buffer[position++] = (byte)43;
                }
                else
                {
                    //%hex
                    buffer[position++] = (byte)37;
                    // The high nibble is written before the low nibble, so byte 0x2F becomes '%',
                    // '2', 'f'.
                    buffer[position++] = (byte)UrlIntToHex((current >> 4) & 15);
                    buffer[position++] = (byte)UrlIntToHex(current & 15);
                }
            }
            return buffer;
        }

        private static bool IsUrlSafeChar(char ch)
        {
            // Letters, digits and the eight punctuation characters below pass through unchanged.
            // Everything else is escaped, including '~' and any byte above 127.
            if (((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z')) || ((ch >= '0') && (ch <= '9')))
            {
                return true;
            }
            switch (ch)
            {
                case '\'':
                case '(':
                case ')':
                case '*':
                case '-':
                case '.':
                case '!':
                case '_':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps 0–15 to a hex digit using lowercase letters, so 9 gives '9' and 12 gives 'c'. The
        /// only caller masks with 15, so n stays in that range.
        /// </summary>
        private static char UrlIntToHex(int n)
        {
            if (n <= 9)
                return (char)(n + 48);
            else
                return (char)((n - 10) + 97);
        }
        #endregion Encode Logic

        #region Import

        /// <summary>
        /// These column names are shared by export, import and the error messages of the
        /// ContentType and DisplayName setters.
        /// </summary>
        private const string XML_CONTENTTYPE_COL = "ContentType";
        private const string XML_DISPLAYNAME_COL = "DisplayName";

        #endregion Import
    }
}
