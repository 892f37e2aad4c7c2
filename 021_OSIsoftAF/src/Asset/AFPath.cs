/*
 * Checks the syntax of AF object paths and lists the relative paths by which one attribute or
 * attribute template can reach others. IsValidPathSyntax first tries the SDK's
 * AFPathToken.ParsePath. After that call hits a runtime loading failure, it switches for good to a
 * scanner that walks the string segment by segment, using the prefix constants and
 * ValidObjectName. The path-listing methods share one order: siblings by plain name, then children
 * under .|, then ancestors as .., ..|.. and so on, then every other attribute of the owning
 * element or template as |Name. Template listings also reach into base templates. Each optional
 * delegate filters which entries are added but never stops descent into children.
 */
namespace OSIsoft.AF.Asset
{
    using System;
    using System.Collections.Generic;

    internal static class AFPath
    {
        /// <summary>
        /// Characters that make a segment invalid as a plain name. Brackets and double quotes are
        /// listed, so a Collection[Name] segment fails the first test in ValidObjectName and is
        /// then checked by its collection branch.
        /// </summary>
        private static readonly char[] ksInvalidChars = { '*', '?', ';', '{', '}', '[', ']', '|', '\\', '\'', '`', '\"' };
        /// <summary>
        /// Separators that end one name segment in GetObjectString.
        /// </summary>
        private static readonly char[] ksDelimiters = { '\\', '|' };

        /// <summary>
        /// Gets a value indicating whether the SDK parser is usable, i.e. no MissingMethodException or TypeLoadException was hit.
        /// </summary>
        /// <value>
        /// <c>true</c> if can use SDK as parser; otherwise, <c>false</c>.
        /// </value>
        public static bool CanUseSDKAsParser { get; private set; } = true;

        /// <summary>
        /// Filter for path listings. A null delegate accepts every attribute, and a rejected
        /// attribute is left out while its children are still visited.
        /// </summary>
        public delegate bool ValidAttributeDelegate(AFAttribute attribute);

        public delegate bool ValidAttributeTemplateDelegate(AFAttributeTemplate attribute);

        /// <summary>
        /// Returns true when path is well formed relative to relativeFrom. The SDK parser decides
        /// while it is usable. Otherwise, each pass of the loop below moves i past one recognised
        /// prefix or name segment and returns false at the first segment that fails.
        /// </summary>
        public static bool IsValidPathSyntax(string path, AFObject relativeFrom)
        {
            if (AFPath.CanUseSDKAsParser)
            {
                try
                {
                    return AFPath.ParsePathUnsafe(path, relativeFrom);
                }
                // sometimes the ParsePath fails and throws a MissingMethodException
                // sometimes the ParsePath fails and throws a TypeLoadException
                catch (MissingMethodException)
                {
                    // Only exceptions that escape ParsePathUnsafe's own catch-all reach here, such
                    // as those raised when the runtime binds that method. CanUseSDKAsParser is
                    // only ever set false here, so this call and every later one use the scanner
                    // below.
                    CanUseSDKAsParser = false;
                }
                catch (TypeLoadException)
                {
                    CanUseSDKAsParser = false;
                }
            }

            int i = 0;
            while (i < path.Length)
            {
                char ch = path[i];
                switch (ch)
                {
                    // The order of tests matters. The two-dot form is a prefix of both ..\ and
                    // ..|, so it is tried last; otherwise ..\Pump would match it and then fail its
                    // end-of-string rule. The .\ and .| starts count only at index 0, and a '.'
                    // that matches none of these forms makes the path invalid.
                    case '.':
                        // relative format
                        if (i == 0 && string.Compare(path, i, ksRelativeStart, 0, ksRelativeStart.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            i += ksRelativeStart.Length;
                        }
                        else if (i == 0 && string.Compare(path, i, ksAttributeRelativeStart, 0, ksAttributeRelativeStart.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            i += ksAttributeRelativeStart.Length;
                        }
                        // parent format
                        else if (string.Compare(path, i, ksParentDelimiter, 0, ksParentDelimiter.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            i += ksParentDelimiter.Length;
                        }
                        // parent attribute format
                        else if (string.Compare(path, i, ksParentAttributeDelimiter, 0, ksParentAttributeDelimiter.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            i += ksParentAttributeDelimiter.Length;
                        }
                        // final parent format; must be at the end of the string
                        else if (string.Compare(path, i, ksFinalParentDelimiter, 0, ksFinalParentDelimiter.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // A bare .. must end the path. For example, ..x passes every earlier
                            // test without matching, then matches here with i at 2 of 3 and
                            // returns false.
                            i += ksFinalParentDelimiter.Length;
                            if (i != path.Length)
                                return false;
                        }
                        else
                            return false;
                        break;

                    // The double backslash is tested before the single one because the single
                    // backslash is its prefix. Both forms count only at index 0 and then read the
                    // system or database name as one segment, which may not use the
                    // Collection[Name] form. A backslash anywhere else is a separator and is
                    // skipped.
                    case '\\':
                        // absolute system; System at the front ('\\'System\DatabaseName)
                        if (i == 0 && string.Compare(path, i, ksAbsoluteSystemStart, 0, ksAbsoluteSystemStart.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            i += ksAbsoluteSystemStart.Length;
                            // For \\Srv\Db, i becomes 2 and GetObjectString returns Srv, stopping
                            // at the next backslash. i then points at that backslash, the next
                            // pass skips it, and Db is read as a plain segment.
                            var name = AFPath.GetObjectString(path, i);
                            i += name.Length;
                            if (!AFPath.ValidObjectName(name, false))
                                return false;
                        }
                        // absolute database; Database at the front ('\'DatabaseName)
                        else if (i == 0 && string.Compare(path, i, ksAbsoluteDatabaseStart, 0, ksAbsoluteDatabaseStart.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            i += ksAbsoluteDatabaseStart.Length;
                            var name = AFPath.GetObjectString(path, i);
                            i += name.Length;
                            if (!AFPath.ValidObjectName(name, false))
                                return false;
                        }
                        else
                            i++;
                        break;

                    // A leading | starts an attribute path relative to an element. Any later | is
                    // a separator and is skipped one character at a time.
                    case '|':
                        // element relative attribute format
                        if (i == 0 && string.Compare(path, i, ksElementRelativeStart, 0, ksElementRelativeStart.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            i += ksElementRelativeStart.Length;
                        }
                        else
                            i++;
                        break;

                    default:
                        // Any other character starts a name segment that runs to the next \ or |,
                        // or to the end, and may use the Collection[Name] form. For ..\Pump|Flow,
                        // the parent prefix moves i to 3, Pump is read up to the |, the | is
                        // skipped and Flow runs to the end, so the result is true.
                        var objectName = AFPath.GetObjectString(path, i);
                        i += objectName.Length;
                        if (!AFPath.ValidObjectName(objectName, true))
                            return false;
                        break;
                }
            }

            // An empty path never enters the loop and so passes the scanner.
            return true;
        }

        /// <summary>
        /// Asks the SDK to parse path as an attribute path relative to relativeFrom. Any exception
        /// thrown inside the call is reported as invalid syntax rather than propagated.
        /// </summary>
        private static bool ParsePathUnsafe(string path, AFObject relativeFrom)
        {
            try
            {
                OSIsoft.AF.AFPathToken.ParsePath(path, relativeFrom, false, OSIsoft.AF.AFIdentity.Attribute);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Lists the paths from theAttribute to related attributes in the shared order: siblings,
        /// children, ancestors, then the rest of its element. An attribute with neither parent nor
        /// element gets a one-item collection holding only itself, so the sibling pass adds nothing
        /// and the final pass is skipped.
        /// </summary>
        public static string[] GetAttributePaths(AFAttribute theAttribute, ValidAttributeDelegate validAttribute = null)
        {
            List<string> paths = new List<string>();
            AFNamedCollection<AFAttribute> attributes;
            if (theAttribute.Parent != null)
                attributes = theAttribute.Parent.Attributes;
            else if (theAttribute.Element != null)
                attributes = theAttribute.Element.Attributes;
            else
            {
                attributes = new AFNamedCollectionList<AFAttribute>(OSIsoft.AF.AFIdentity.Attribute);
                attributes.Add(theAttribute);
            }

            // Sort the attributes in the correct order
            attributes.Sort();

            // Cycle through the siblings first
            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttribute attribute = attributes[i];
                // The attribute itself is skipped, and each accepted sibling appears as a bare
                // name such as Flow.
                if (attribute != theAttribute)
                {
                    if (validAttribute == null || validAttribute(attribute))
                        paths.Add(attribute.Name);
                }
            }

            // Cycle through the children
            string path = ".";
            // Child paths start from a single dot, so a child Temp becomes .|Temp and its own
            // child Max becomes .|Temp|Max.
            attributes = theAttribute.Attributes;
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AddChildAttributePaths(attributes[i], paths, path, validAttribute);
            }

            // Cycle through the ancestors
            string localPath = ksFinalParentDelimiter;
            // The first ancestor is written as .., the next as ..|.., then ..|..|.., with one |..
            // added per step up through Parent. The string grows even when the filter rejects an
            // ancestor, so deeper entries keep their true depth.
            AFAttribute parent = theAttribute.Parent;
            while (parent != null)
            {
                if (validAttribute == null || validAttribute(parent))
                    paths.Add(localPath);
                localPath += "|..";
                parent = parent.Parent;
            }

            // Cycle through the rest
            if (theAttribute.Element != null)
                AddOtherAttributes(theAttribute, paths, theAttribute.Element.Attributes, String.Empty, validAttribute);

            return paths.ToArray();
        }

        /// <summary>
        /// Lists every attribute of the event frame's primary referenced element, at any depth,
        /// under the prefix .\Elements[.]; a Temp attribute becomes .\Elements[.]|Temp. A null
        /// event frame, or one without a primary element, yields an empty array.
        /// </summary>
        public static string[] GetEventFramePrimaryElementAttributes(AF.EventFrame.AFEventFrame eventFrame, ValidAttributeDelegate validAttribute = null)
        {
            List<string> paths = new List<string>();

            if (eventFrame != null && eventFrame.PrimaryReferencedElement != null)
            {
                AddAllAttributes(paths, eventFrame.PrimaryReferencedElement.Attributes, ".\\Elements[.]", validAttribute);
            }

            return paths.ToArray();
        }

        /// <summary>
        /// Lists every attribute of the parent of an element or event frame under ..\, so a parent
        /// attribute Flow becomes ..\|Flow. An element without a parent falls into the event-frame
        /// branch, where the cast yields null, so the result is empty; any other base element also
        /// gives an empty array.
        /// </summary>
        public static string[] GetPrimaryParentAttributes(AFBaseElement baseElement, ValidAttributeDelegate validAttribute = null)
        {
            List<string> paths = new List<string>();

            var element = baseElement as AFElement;
            if (element != null && element.Parent != null)
            {
                AddAllAttributes(paths, element.Parent.Attributes, ksParentDelimiter, validAttribute);
            }
            else
            {
                var eventFrame = baseElement as AF.EventFrame.AFEventFrame;
                if (eventFrame != null && eventFrame.Parent != null)
                {
                    AddAllAttributes(paths, eventFrame.Parent.Attributes, ksParentDelimiter, validAttribute);
                }
            }

            return paths.ToArray();
        }

        /// <summary>
        /// Template counterpart of GetAttributePaths. Siblings, children, ancestors and the rest of
        /// the element template come out in the same forms, and attribute templates inherited from
        /// base templates are appended last.
        /// </summary>
        public static string[] GetAttributePaths(AFAttributeTemplate theAttribute, ValidAttributeTemplateDelegate validAttribute = null)
        {
            List<string> paths = new List<string>();
            AFNamedCollection<AFAttributeTemplate> attributes;
            if (theAttribute.Parent != null)
                attributes = theAttribute.Parent.AttributeTemplates;
            else if (theAttribute.ElementTemplate != null)
                attributes = theAttribute.ElementTemplate.AttributeTemplates;
            else
            {
                // A template with neither parent nor element template gets a one-item collection
                // of itself, so no siblings are listed and both element-template passes are
                // skipped.
                attributes = new AFNamedCollectionList<AFAttributeTemplate>(OSIsoft.AF.AFIdentity.AttributeTemplate);
                attributes.Add(theAttribute);
            }

            // Sort the attributes in the correct order
            attributes.Sort();

            // Cycle through the siblings first
            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttributeTemplate attribute = attributes[i];
                if (attribute != theAttribute)
                {
                    if (validAttribute == null || validAttribute(attribute))
                        paths.Add(attribute.Name);
                }
            }

            // Cycle through the children
            string path = ".";
            attributes = theAttribute.AttributeTemplates;
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AddChildAttributeTemplatePaths(attributes[i], paths, path, validAttribute);
            }

            // Cycle through the ancestors
            string localPath = ksFinalParentDelimiter;
            AFAttributeTemplate parent = theAttribute.Parent;
            while (parent != null)
            {
                if (validAttribute == null || validAttribute(parent))
                    paths.Add(localPath);
                localPath += "|..";
                parent = parent.Parent;
            }

            // Cycle through the rest
            if (theAttribute.ElementTemplate != null)
                AddOtherAttributeTemplates(theAttribute, paths, theAttribute.ElementTemplate.AttributeTemplates, String.Empty, validAttribute);

            // Cycle through the base template
            if (theAttribute.ElementTemplate != null && theAttribute.ElementTemplate.BaseTemplate != null)
                AddBaseAttributeTemplates(theAttribute, paths, theAttribute.ElementTemplate.BaseTemplate, validAttribute);

            return paths.ToArray();
        }

        /// <summary>
        /// Adds path|Name for one attribute, then the same for each descendant, depth first in
        /// sorted order, using this attribute's full path as the next prefix.
        /// </summary>
        private static void AddChildAttributePaths(AFAttribute attribute, List<string> paths, string path, ValidAttributeDelegate validAttribute)
        {
            string pathName = path + ksAttributeDelimiter + attribute.Name;
            if (validAttribute == null || validAttribute(attribute))
                paths.Add(pathName);
            AFAttributes attributes = attribute.Attributes;
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AddChildAttributePaths(attributes[i], paths, pathName, validAttribute);
            }
        }

        /// <summary>
        /// Same depth-first walk as AddChildAttributePaths, over attribute templates.
        /// </summary>
        private static void AddChildAttributeTemplatePaths(AFAttributeTemplate attribute, List<string> paths, string path, ValidAttributeTemplateDelegate validAttribute)
        {
            string pathName = path + ksAttributeDelimiter + attribute.Name;
            if (validAttribute == null || validAttribute(attribute))
                paths.Add(pathName);
            AFAttributeTemplates attributes = attribute.AttributeTemplates;
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AddChildAttributeTemplatePaths(attributes[i], paths, pathName, validAttribute);
            }
        }

        /// <summary>
        /// Walks the element's attribute tree from the top, building |Name paths. It adds every
        /// attribute except theAttribute and those sharing its Parent, which the sibling pass
        /// already listed. The recursion sits inside the identity test, so theAttribute's whole
        /// subtree is skipped; its children were listed as .| paths. For theAttribute A|B,
        /// top-level C gives |C, and A gives |A because its Parent differs from B's.
        /// </summary>
        private static void AddOtherAttributes(AFAttribute theAttribute, List<string> paths, AFAttributes attributes, string path, ValidAttributeDelegate validAttribute)
        {
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttribute attribute = attributes[i];
                if (attribute != theAttribute)
                {
                    string pathName = path + ksAttributeDelimiter + attribute.Name;
                    if (attribute.Parent != theAttribute.Parent)
                    {
                        if (validAttribute == null || validAttribute(attribute))
                            paths.Add(pathName);
                    }
                    AddOtherAttributes(theAttribute, paths, attribute.Attributes, pathName, validAttribute);
                }
            }
        }

        /// <summary>
        /// Adds path|Name for every attribute at every depth, with no exclusions. Each level's
        /// prefix is its parent's full path.
        /// </summary>
        private static void AddAllAttributes(List<string> paths, AFAttributes attributes, string path, ValidAttributeDelegate validAttribute)
        {
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttribute attribute = attributes[i];
                string pathName = path + ksAttributeDelimiter + attribute.Name;
                if (validAttribute == null || validAttribute(attribute))
                    paths.Add(pathName);
                AddAllAttributes(paths, attribute.Attributes, pathName, validAttribute);
            }
        }

        /// <summary>
        /// Template counterpart of AddOtherAttributes with the same exclusions.
        /// AddBaseAttributeTemplates also calls it to walk the children of inherited templates.
        /// </summary>
        private static void AddOtherAttributeTemplates(AFAttributeTemplate theAttribute, List<string> paths, AFAttributeTemplates attributes, string path, ValidAttributeTemplateDelegate validAttribute)
        {
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttributeTemplate attribute = attributes[i];
                if (attribute != theAttribute)
                {
                    string pathName = path + ksAttributeDelimiter + attribute.Name;
                    if (attribute.Parent != theAttribute.Parent)
                    {
                        if (validAttribute == null || validAttribute(attribute))
                            paths.Add(pathName);
                    }
                    AddOtherAttributeTemplates(theAttribute, paths, attribute.AttributeTemplates, pathName, validAttribute);
                }
            }
        }

        /// <summary>
        /// Adds the attribute templates inherited from baseTemplate, then, recursively, those from
        /// each further base. An inherited template is skipped when a template between
        /// theAttribute's own element template and baseTemplate already defines one with the same
        /// name. With T derived from B derived from C, entries of B are checked against T only, and
        /// entries of C against T and then B.
        /// </summary>
        private static void AddBaseAttributeTemplates(AFAttributeTemplate theAttribute, List<string> paths, AFElementTemplate baseTemplate, ValidAttributeTemplateDelegate validAttribute)
        {
            AFAttributeTemplates attributes = baseTemplate.AttributeTemplates;
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttributeTemplate attribute = attributes[i];
                bool overridden = false;
                AFElementTemplate elementTemplate = theAttribute.ElementTemplate;
                while (!overridden && elementTemplate != null && elementTemplate != baseTemplate)
                {
                    if (elementTemplate.AttributeTemplates.Contains(attribute.Name))
                    {
                        overridden = true;
                    }
                    elementTemplate = elementTemplate.BaseTemplate;
                }
                if (!overridden)
                {
                    string pathName;
                    // A top-level theAttribute sees inherited templates as bare names, like its
                    // siblings. A nested one reaches them with a leading |.
                    if (theAttribute.Parent == null)
                        pathName = attribute.Name;
                    else
                        pathName = ksAttributeDelimiter + attribute.Name;
                    if (validAttribute == null || validAttribute(attribute))
                        paths.Add(pathName);
                    // Children of an inherited template are added as further | paths, subject to
                    // the exclusions in AddOtherAttributeTemplates.
                    AddOtherAttributeTemplates(theAttribute, paths, attribute.AttributeTemplates, pathName, validAttribute);
                }
            }
            if (baseTemplate.BaseTemplate != null)
                AddBaseAttributeTemplates(theAttribute, paths, baseTemplate.BaseTemplate, validAttribute);
        }

        /// <summary>
        /// Returns the segment from iIndex up to, but not including, the next \ or |, or to the end
        /// of path when neither follows. A negative index gives an empty string. For ..\Pump|Flow
        /// at index 3, the result is Pump.
        /// </summary>
        private static string GetObjectString(string path, int iIndex)
        {
            if (iIndex < 0)
                return string.Empty;

            int iNameEnd = path.IndexOfAny(ksDelimiters, iIndex);

            if (iNameEnd > 0)
                return path.Substring(iIndex, iNameEnd - iIndex);

            return path.Substring(iIndex);
        }

        /// <summary>
        /// A name is valid when it holds none of ksInvalidChars. When collection names are allowed,
        /// a failing name gets a second chance in the form Collection[Name]. It must end in ], have
        /// its [ after the first character, hold a valid plain name between the brackets, and begin
        /// with a known collection name. For Elements["Pump 1"], the bracket text loses its quotes,
        /// Pump 1 is valid and Elements is listed, so the name passes.
        /// </summary>
        private static bool ValidObjectName(string name, bool allowCollectionNames)
        {
            bool valid = name.IndexOfAny(ksInvalidChars) < 0;

            if (allowCollectionNames && !valid)
            {
                if (name[name.Length - 1] == ']')
                {
                    // check collection and element name (...Element[ElementName])
                    int iStartCollection = name.IndexOf('[');
                    if (iStartCollection > 0)
                    {
                        string elementName = name.Substring(iStartCollection + 1, name.Length - (iStartCollection + 2));
                        // Quotes are stripped only when something lies between them, so
                        // Elements[""] keeps its quotes and fails the inner check. The inner name
                        // is checked without collection syntax, so nested brackets are rejected.
                        if (elementName.Length > 2 && elementName[0] == '\"' && elementName[elementName.Length - 1] == '\"')
                        {
                            elementName = elementName.Substring(1, elementName.Length - 2);
                        }

                        if (ValidObjectName(elementName, false))
                            valid = IsValidCollectionName(name.Substring(0, iStartCollection));
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Checks against a case-insensitive set built on the first call, so attributes[x] is
        /// accepted as well as Attributes[x].
        /// </summary>
        private static bool IsValidCollectionName(string collectionName)
        {
            if (_collectionNames == null)
            {
                _collectionNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    "Elements",
                    "Attributes",
                    "AttributeTemplates",
                    "EventFrames",
                    "Models",
                    "Notifications",
                    "Analyses",
                    "Transfers",
                    "Cases"
                };
            }

            return _collectionNames.Contains(collectionName);
        }

        private const char kcStartCollection = '[';
        private const char kcEndCollection = ']';
        private const char kcDelimiter = '\\';                    // Should be '/' according to spec, but keep it '\' for compatibility
        private const char kcAttributeDelimiter = '|';
        private const char kcRelativeDelimiter = '.';
        private const string ksAbsoluteDatabaseStart = "\\";                // \Database\Element
        private const string ksAbsoluteSystemStart = "\\\\";                // \\System\Database\Element
        private const string ksElementRelativeStart = "|";                  // |AttributeName from Element
        private const string ksRelativeStart = ".\\";                       // .\Element2 from Element1
        private const string ksAttributeRelativeStart = ".|";               // .|AttributeName from Element1
        private const string ksAttributeDelimiter = "|";
        private const string ksParentDelimiter = "..\\";
        private const string ksFinalParentDelimiter = "..";
        private const string ksParentAttributeDelimiter = "..|";

        /// <summary>
        /// Created on first use by IsValidCollectionName and reused by later calls.
        /// </summary>
        private static HashSet<string> _collectionNames = null;
    }
}
