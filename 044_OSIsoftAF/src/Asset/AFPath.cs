using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Path helpers shared by the element and template code paths: a syntax check for attribute
    /// path expressions, and builders that list the relative paths an attribute or attribute
    /// template could reach from where it sits.
    /// </summary>
    internal static class AFPath
    {
        public delegate bool ValidAttributeDelegate(AFAttribute attribute);

        public delegate bool ValidAttributeTemplateDelegate(AFAttributeTemplate attribute);
        
        /// <summary>
        /// Starts true and flips to false once the SDK parser is found missing; after that every
        /// call goes straight to the hand-written scanner below for the life of the process.
        /// </summary>
        public static bool CanUseSDKAsParser { get; private set; } = true; 

        /// <summary>
        /// Determines whether the passed string is a valid path. For the method to succeed, the path must be a strict (meaning that it must start with \\ if absolute) and 
        /// the fully qualified path including .. and .
        /// </summary>
        /// <param name="path">The path to check validity for</param>
        /// <param name="relativeFrom">The AF Object to make this path relative to, if any</param>
        /// <returns>true on success or false on failure</returns>
        public static bool IsValidPathSyntax(string path, AFObject relativeFrom)
        {
            // The SDK parser is tried first so both checks agree where it exists; the manual scan
            // only runs when the SDK lacks it.
            if (CanUseSDKAsParser)
            {
                // A parse failure never reaches these handlers because ParsePathUnsafe turns it
                // into false; only a missing method or type lands here, and the call falls through
                // to the manual scan.
                try
                {
                    return ParsePathUnsafe(path, relativeFrom);
                }
                catch (MissingMethodException)
                {
                    CanUseSDKAsParser = false;
                }
                catch (TypeLoadException)
                {
                    CanUseSDKAsParser = false;
                }
            }

            // Scan the path one token at a time; each branch must move iIndex forward or the loop
            // never ends.
            int iIndex = 0;
            while (iIndex < path.Length)
            {
                // Leading forms (".\", ".|", "\\", "\", "|") count only at index 0; the same
                // characters later in the path are read as plain delimiters or parent steps.
                switch( path[iIndex] )
                {
                    // relative start.
                    case kcRelativeDelimiter:
                        // database relative ".\"
                        if((iIndex == 0) && (String.Compare(path, iIndex, ksRelativeStart, 0, ksRelativeStart.Length, StringComparison.OrdinalIgnoreCase) == 0))
                        {
                            // ".\" at the start: database-relative. Example: ".\Pump|Flow" skips
                            // the first two characters and goes on at "Pump".
                            iIndex += ksRelativeStart.Length;
                        }
                        // attribute Relative start ".|"
                        else if(iIndex == 0 && String.Compare(path, iIndex, ksAttributeRelativeStart, 0, ksAttributeRelativeStart.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            iIndex += ksAttributeRelativeStart.Length;
                        }
                        // "..\" ?
                        else if(String.Compare(path, iIndex, ksParentDelimiter, 0, ksParentDelimiter.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            iIndex += ksParentDelimiter.Length;
                        }
                        // "..|" ?
                        else if(String.Compare(path, iIndex, ksParentAttributeDelimiter, 0, ksParentAttributeDelimiter.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            iIndex += ksParentAttributeDelimiter.Length;
                        }
                        // final "..", marks the transition from a parent walking style to an ancestor search style
                        else if (String.Compare(path, iIndex, ksFinalParentDelimiter, 0, ksFinalParentDelimiter.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            iIndex += ksFinalParentDelimiter.Length;
                            // this should be the end
                            if (iIndex != path.Length)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // A single "." that starts none of the known forms is rejected; a name
                            // that begins with "." can never pass.
                            return false;
                        }
                        break;

                    case kcDelimiter:
                        // absolute system start
                        if ((iIndex == 0) && (String.Compare(path, iIndex, ksAbsoluteSystemStart, 0, ksAbsoluteSystemStart.Length, StringComparison.OrdinalIgnoreCase) == 0))
                        {
                            iIndex += ksAbsoluteSystemStart.Length;

                            // Verify system.
                            string strSystem = GetObjectString(path, iIndex);
                            iIndex += strSystem.Length;

                            if (!ValidObjectName(strSystem, false))
                            {
                                return false;
                            }
                        }
                        // absolute database start
                        else if ((iIndex == 0) && (String.Compare(path, iIndex, ksAbsoluteDatabaseStart, 0, ksAbsoluteDatabaseStart.Length, StringComparison.OrdinalIgnoreCase) == 0))
                        {
                            iIndex += ksAbsoluteDatabaseStart.Length;

                            // Verify Database name or Database Server Combo name
                            string strDatabase = GetObjectString(path, iIndex);
                            iIndex += strDatabase.Length;

                            if (!ValidObjectName(strDatabase, false))
                            {
                                return false;
                            }
                        }
                        // just a delimiter
                        else
                        {
                            // A "\" after the start only separates names; an empty segment such as
                            // "A\\B" is not rejected.
                            iIndex += 1;
                        }
                        break;

                    case kcAttributeDelimiter:
                        // element relative Start
                        if ((iIndex == 0) && (String.Compare(path, iIndex, ksElementRelativeStart, 0, ksElementRelativeStart.Length, StringComparison.OrdinalIgnoreCase) == 0))
                        {
                            iIndex += ksElementRelativeStart.Length;
                        }
                        else
                        {
                            iIndex += 1;
                        }
                        break;

                    default:
                        // Get full path component
                        string strName = GetObjectString(path, iIndex);
                        iIndex += strName.Length;

                        if (!ValidObjectName(strName, true))
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false for any exception ParsePath throws. Missing-method and type-load errors
        /// surface when this method is compiled, before its try block runs, so the caller can still
        /// catch them.
        /// </summary>
        private static bool ParsePathUnsafe(string path, AFObject relativeFrom)
        {
            try
            {
                // The parsed token is thrown away; only whether parsing throws matters.
                AFPathToken.ParsePath(path, relativeFrom, false, AFIdentity.Attribute);
                return true;
            }
            catch
            {
                return false;
            }
        }

        // start of a collection operator [
        private const char kcStartCollection = '[';

        // the terminator for a collection operator
        private const char kcEndCollection = ']';

        // separator for object names \
        private const char kcDelimiter = '\\';

        // separator for an attribute name | 
        private const char kcAttributeDelimiter = '|';

        // character that indicates relativity .
        private const char kcRelativeDelimiter = '.';

        // static array of all the invalid characters for a name
        static private readonly char[] ksInvalidChars = { '*', '?', ';', '{', '}', '[', ']', '|', '\\', '\'', '`', '"' };

        // static array of all the delimiters for a field
        static private readonly char[] ksDelimiters = { kcDelimiter, kcAttributeDelimiter };

        // string indicating Absolute database
        private const string ksAbsoluteDatabaseStart = @"\";

        // string indicating Absolute
        private const string ksAbsoluteSystemStart = @"\\";

        // string indicating Element relative attribute
        private const string ksElementRelativeStart = "|";

        // string indicating relative
        private const string ksRelativeStart = @".\";

        // string indicating attribute relative path
        private const string ksAttributeRelativeStart = @".|";

        // string indicationg attribute delimiter
        private const string ksAttributeDelimiter = "|";

        // string indicating walk up to ancestors and across | 
        private const string ksParentDelimiter = @"..\"; // optional characters

        // string indicating walk up to ancestors and up an attribute chain | 
        private const string ksParentAttributeDelimiter = @"..|"; // optional characters

        // string indicating the final walk from leaf as a node to ancestor search |, since this indicates when a
        // AFPathSearch should be used, it is currently required in all AF initiated attribute path generation
        private const string ksFinalParentDelimiter = "..";

        /// <summary>
        /// Gets a full path from the top of the element hierarchy down to a given attribute.
        /// </summary>
        /// <param name="theAttribute">The attribute to build a path from.</param>
        /// <param name="validAttribute">The attribute validation delegate.</param>
        /// <returns>The paths found.</returns>
        public static string[] GetAttributePaths(AFAttribute theAttribute, ValidAttributeDelegate validAttribute)
        {
            List<string> attributePaths = new List<string>();

            AFNamedCollection<AFAttribute> attributes;
            
            // there is a parent element, walk through sibling attributes
            if (theAttribute.Parent != null)
            {
                attributes = theAttribute.Parent.Attributes;
            }
            // there is no parent element, there may be an owner element (not root)
            else if (theAttribute.Element != null)
            {
                attributes = theAttribute.Element.Attributes;
            }
            // this must be a root level attribute, skip sibling checks
            else
            {
                // The temporary one-item list exists so that the sort and loop below run unchanged
                // when there are no siblings.
                attributes = new AFNamedCollectionList<AFAttribute>(AFIdentity.Attribute);
                attributes.Add(theAttribute);
            }

            // sort the attributes
            attributes.Sort();

            // walk attribute siblings at the top
            for (int i = 0; i < attributes.Count; ++i)
            {
                AFAttribute attribute = attributes[i];

                // move to next attribute
                if (attribute == theAttribute)
                {
                    continue;
                }

                // can we add this attribute to the search paths
                if ((validAttribute == null) || (validAttribute(attribute)))
                {
                    attributePaths.Add(attribute.Name);
                }
            }

            // first set of descendants are delimited with relative dot
            string descendantDelimiter = ".";

            // walk through children
            attributes = theAttribute.Attributes;

            // sort the attributes
            attributes.Sort();

            // add their paths
            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttribute childAttribute = attributes[i];

                AddChildAttributePaths(childAttribute, attributePaths, descendantDelimiter, validAttribute);
            }

            // The start of the ancestor, this is where the ".." indicates 
            string ancestorDelimiter = ksFinalParentDelimiter;

            // walk the ancestors
            AFAttribute attributeAncestor = theAttribute.Parent;
            while (attributeAncestor != null)
            {
                // is the parent a valid attribute
                if ((validAttribute == null) || (validAttribute(attributeAncestor)))
                {
                    // An ancestor the delegate rejects adds no path, but the delimiter still
                    // grows, so the depth of higher ancestors stays right.
                    attributePaths.Add(ancestorDelimiter);
                }

                // traverse deeper into the hierarchy
                ancestorDelimiter = ancestorDelimiter + @"|..";

                // move up a level
                attributeAncestor = attributeAncestor.Parent;
            }

            // there is an owner element
            if (theAttribute.Element != null)
            {
                // Walks the whole attribute tree of the owning element from an empty prefix; the
                // callee leaves out the starting attribute and its direct siblings, which were
                // added above.
                AddOtherAttributes(theAttribute, attributePaths, theAttribute.Element.Attributes, string.Empty, validAttribute);
            }
            return attributePaths.ToArray();
        }

        /// <summary>
        /// Gets a set of partial paths that are relative to the primary referenced element of an event frame.
        /// </summary>
        /// <param name="eventFrame">The event frame to build paths from.</param>
        /// <param name="validAttribute">The attribute validation delegate.</param>
        /// <returns>The paths found.</returns>
        public static string[] GetEventFramePrimaryElementAttributes(EventFrame.AFEventFrame eventFrame, ValidAttributeDelegate validAttribute)
        {
            List<string> attributePaths = new List<string>();

            if (eventFrame != null && eventFrame.PrimaryReferencedElement != null)
            {
                // AddAllAttributes excludes nothing, so every attribute and sub-attribute of the
                // referenced element is listed.
                AddAllAttributes(attributePaths, eventFrame.PrimaryReferencedElement.Attributes, @".\Elements[.]", validAttribute);
            }
            return attributePaths.ToArray();
        }

        /// <summary>
        /// Gets a set of partial paths that are relative to primary parent element for element (or up the chain for parent event frames).
        /// </summary>
        /// <param name="baseElement">The element or event frame to build paths from.</param>
        /// <param name="validAttribute">The attribute validation delegate.</param>
        /// <returns>The paths found.</returns>
        public static string[] GetPrimaryParentAttributes(AFBaseElement baseElement, ValidAttributeDelegate validAttribute)
        {
            List<string> attributePaths = new List<string>();

            var element = baseElement as AFElement;
            if (element != null && element.Parent != null)
            {
                AddAllAttributes(attributePaths, element.Parent.Attributes, AFPath.ksParentDelimiter, validAttribute);
            }
            else
            {
                var eventFrame = baseElement as EventFrame.AFEventFrame;
                if (eventFrame != null && eventFrame.Parent != null)
                {
                    AddAllAttributes(attributePaths, eventFrame.Parent.Attributes, AFPath.ksParentDelimiter, validAttribute);
                }
            }

            return attributePaths.ToArray();
        }

        /// <summary>
        /// Gets a full path from the top of a template element hierarchy down to a given attribute template.
        /// </summary>
        /// <param name="theAttribute">The attribute to build a path from.</param>
        /// <param name="validAttribute">The attribute validation delegate.</param>
        /// <returns>The paths found.</returns>
        public static string[] GetAttributePaths(AFAttributeTemplate theAttribute, ValidAttributeTemplateDelegate validAttribute)
        {
            List<string> attributePaths = new List<string>();

            AFNamedCollection<AFAttributeTemplate> attributeTemplates;
            // there is a parent attribute template, walk through sibling attributes
            if (theAttribute.Parent != null)
            {
                attributeTemplates = theAttribute.Parent.AttributeTemplates;
            }
            // there is no parent attribute template, there may be an owner element
            else if (theAttribute.ElementTemplate != null)
            {
                attributeTemplates = theAttribute.ElementTemplate.AttributeTemplates;
            }
            // this must be a root level attribute template, skip sibling checks
            else
            {
                attributeTemplates = new AFNamedCollectionList<AFAttributeTemplate>(AFIdentity.AttributeTemplate);
                attributeTemplates.Add(theAttribute);
            }

            // sort the attribute templates
            attributeTemplates.Sort();

            // walk attribute siblings at the top
            for (int i = 0; i < attributeTemplates.Count; ++i)
            {
                AFAttributeTemplate attribute = attributeTemplates[i];

                // move to next attribute template
                if (attribute == theAttribute)
                {
                    continue;
                }

                // can we add this attribute to the paths
                if (validAttribute == null || validAttribute(attribute))
                {
                    attributePaths.Add(attribute.Name);
                }
            }

            // first set of descendants are delimited with relative .
            string descendantDelimiter = ".";

            // walk through children
            attributeTemplates = theAttribute.AttributeTemplates;

            // sort the attribute templates
            attributeTemplates.Sort();

            // move through the attributes
            for (int i = 0; i < attributeTemplates.Count; i++)
            {
                AFAttributeTemplate childAttribute = attributeTemplates[i];

                AddChildAttributeTemplatePaths(childAttribute, attributePaths, descendantDelimiter, validAttribute);
            }

            // The start of the ancestor, this is where the ".." indicates 
            string ancestorDelimiter = ksFinalParentDelimiter;

            // walk the ancestors
            AFAttributeTemplate attributeAncestor = theAttribute.Parent;
            while (attributeAncestor != null)
            {
                // is the parent a valid attribute
                if (validAttribute == null || validAttribute(attributeAncestor))
                {
                    attributePaths.Add(ancestorDelimiter);
                }

                // traverse deeper into the hierarchy
                ancestorDelimiter = ancestorDelimiter + @"|..";

                // move up a level
                attributeAncestor = attributeAncestor.Parent;
            }

            // if we have a template element -- it should always have one
            if (theAttribute.ElementTemplate != null)
            {
                // add any stray data ref attribute templates in the element, the AddOtherAttributes will skip any that
                // have parents, most specifically skipping ones that are in the same parent group chain, as we have
                // already found those attributes
                AddOtherAttributeTemplates(theAttribute, attributePaths, theAttribute.ElementTemplate.AttributeTemplates, string.Empty, validAttribute);
            }

            // we are looking at a base element AND we are not on the root level attribute, only process attributes
            // that are not overriden between base and the current element. What is left is the attribute template that 
            // are in the base hierarchy that are not under the current hierarchy.
            if (theAttribute.ElementTemplate != null && theAttribute.ElementTemplate.BaseTemplate != null)
            {
                AddBaseAttributeTemplates(theAttribute, attributePaths, theAttribute.ElementTemplate.BaseTemplate, validAttribute);
            }

            return attributePaths.ToArray();
        }

        /////////////////////////////
        // AddChildAttributePaths
        /////////////////////////////
        /// <summary>
        /// Helper function to recurse the descedant hierarchy.
        /// </summary>
        /// <param name="attribute">Attribute to potentially add.</param>
        /// <param name="paths">Collection of paths that are being built.</param>
        /// <param name="path">Path to potentially add.</param>
        /// <param name="validAttribute">The attribute validation delegate.</param>
        private static void AddChildAttributePaths(AFAttribute attribute, List<string> paths, string path, ValidAttributeDelegate validAttribute)
        {
            // build a path specific to this child
            string newPath = path + ksAttributeDelimiter + attribute.Name;

            // is the child attributes a valid generic attribute
            if ((validAttribute == null) || (validAttribute(attribute)))
            {
                paths.Add(newPath);
            }

            // get the child attributes
            AFAttributes attributes = attribute.Attributes;

            // sort the attributes
            attributes.Sort();

            // recurse lower
            for (int i = 0; i < attributes.Count; ++i)
            {
                AFAttribute childAttribute = attributes[i];

                AddChildAttributePaths(childAttribute, paths, newPath, validAttribute);
            }
        }

        /////////////////////////////
        // AddChildAttributeTemplatePaths
        /////////////////////////////
        /// <summary>
        /// Helper function to recurse the descedant hierarchy.
        /// </summary>
        /// <param name="attribute">Attribute to potentially add.</param>
        /// <param name="paths">Collection of paths that are being built.</param>
        /// <param name="path">Path to potentially add.</param>
        /// <param name="validAttribute">The attribute validation delegate.</param>
        private static void AddChildAttributeTemplatePaths(AFAttributeTemplate attribute, List<string> paths, string path, ValidAttributeTemplateDelegate validAttribute)
        {
            // build a path specific to this child template
            string newPath = path + ksAttributeDelimiter + attribute.Name;

            // is the template attribute a valid template attribute 
            if ((validAttribute == null) || (validAttribute(attribute)))
            {
                paths.Add(newPath);
            }

            // get the child template attributes
            AFAttributeTemplates attributes = attribute.AttributeTemplates;

            // sort the attributes
            attributes.Sort();

            // recurse lower
            for (int i = 0; i < attributes.Count; ++i)
            {
                AFAttributeTemplate childAttribute = attributes[i];

                AddChildAttributeTemplatePaths(childAttribute, paths, newPath, validAttribute);
            }
        }

        /////////////////////////////
        // AddOtherAttributes
        /////////////////////////////
        /// <summary>
        /// Handles other stray attributes.
        /// </summary>
        /// <param name="theAttribute">The instigator attribute that started the path retrieval.</param>
        /// <param name="paths">Collection of paths that are being built.</param>
        /// <param name="attributes">Collection of incoming, stray, attributes.</param>
        /// <param name="path">Path to grow.</param>
        /// <param name="validAttribute">The attribute validation delegate.</param>
        private static void AddOtherAttributes(AFAttribute theAttribute, List<string> paths, AFAttributes attributes, string path, ValidAttributeDelegate validAttribute)
        {
            // sort the attributes
            attributes.Sort();

            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttribute childAttribute = attributes[i];

                // skip the current attribute
                if (childAttribute == theAttribute)
                {
                    continue;
                }

                // update the current generic path
                string newPath = path + ksAttributeDelimiter + childAttribute.Name;

                // When both parents are null (element-level siblings) this is false, so top-level
                // names are not added twice.
                if (childAttribute.Parent != theAttribute.Parent)
                {
                    // if the incoming attribute is valid then add it
                    if (validAttribute == null || validAttribute(childAttribute))
                    {
                        paths.Add(newPath);
                    }
                }

                // Add any stray child attributes
                AddOtherAttributes(theAttribute, paths, childAttribute.Attributes, newPath, validAttribute);
            }
        }

        /// <summary>
        /// Recursively add all attributes
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="attributes"></param>
        /// <param name="path"></param>
        /// <param name="validAttribute"></param>
        private static void AddAllAttributes(List<string> paths, AFAttributes attributes, string path, ValidAttributeDelegate validAttribute)
        {
            attributes.Sort();
            for (int i = 0; i < attributes.Count; i++)
            {
                AFAttribute childAttribute = attributes[i];
                string newPath = path + ksAttributeDelimiter + childAttribute.Name;

                if (validAttribute == null || validAttribute(childAttribute))
                {
                    paths.Add(newPath);
                }

                // Add any stray child attributes
                AddAllAttributes(paths, childAttribute.Attributes, newPath, validAttribute);
            }
        }

        /////////////////////////////
        // AddOtherAttributeTemplates
        /////////////////////////////
        /// <summary>
        /// Handles other stray attribute templates.
        /// </summary>
        /// <param name="theAttribute">The instigator attribute template that started the path retrieval.</param>
        /// <param name="paths">Collection of paths that are being built.</param>
        /// <param name="templateAttributes">Collection of incoming, stray, templates attributes.</param>
        /// <param name="path">Path to grow.</param>
        /// <param name="validAttribute">The attribute validation delegate.</param>
        private static void AddOtherAttributeTemplates(AFAttributeTemplate theAttribute, List<string> paths, AFAttributeTemplates templateAttributes, string path, ValidAttributeTemplateDelegate validAttribute)
        {
            // sort the attribute templates
            templateAttributes.Sort();

            for (int i = 0; i < templateAttributes.Count; i++)
            {
                AFAttributeTemplate childAttribute = templateAttributes[i];

                // skip the current attribute
                if (childAttribute == theAttribute)
                {
                    continue;
                }

                // update the current generic path
                string newPath = path + ksAttributeDelimiter + childAttribute.Name;

                // if the parents are different, this is a 'stray'
                if (childAttribute.Parent != theAttribute.Parent)
                {
                    // if the incoming attribute template is valid then add it
                    if (validAttribute == null || validAttribute(childAttribute))
                    {
                        paths.Add(newPath);
                    }
                }

                // Add any stray child attribute templates
                AddOtherAttributeTemplates(theAttribute, paths, childAttribute.AttributeTemplates, newPath, validAttribute);
            }
        }

        /////////////////////////////
        // AddBaseAttributeTemplates
        /////////////////////////////
        /// <summary>
        /// Handles base attribute templates that are not overriden in the current hierarchy
        /// </summary>
        /// <param name="theAttribute">The instigator attribute template that started the path retrieval.</param>
        /// <param name="paths">Collection of paths that are being built.</param>
        /// <param name="baseTemplate">Base element template in the current element templates chain of bases.</param>
        /// <param name="validAttribute">The attribute validation.</param>
        private static void AddBaseAttributeTemplates(AFAttributeTemplate theAttribute, List<string> paths, AFElementTemplate baseTemplate, ValidAttributeTemplateDelegate validAttribute)
        {
            // get the element attribute templates
            AFAttributeTemplates baseAttributeTemplates = baseTemplate.AttributeTemplates;

            // sort the attribute templates
            baseAttributeTemplates.Sort();

            for (int i = 0; i < baseAttributeTemplates.Count; ++i)
            {
                AFAttributeTemplate baseAttributeTemplate = baseAttributeTemplates[i];

                // skip any attribute templates that have been overriden lower in the hierarchy
                bool found = false;
                AFElementTemplate elementTemplate = theAttribute.ElementTemplate;
                // Stops at baseTemplate itself so the base is never compared against its own
                // attribute templates.
                while (!found && elementTemplate != null && elementTemplate != baseTemplate)
                {                      
                    if (elementTemplate.AttributeTemplates.Contains(baseAttributeTemplate.Name))
                    {
                        // found a match, this is an overriden attribute template
                        found = true;
                    }

                    // move the attribute template up a base level
                    elementTemplate = elementTemplate.BaseTemplate;
                }
                    
                // this one was not overriden anywhere before this point
                if (!found)
                {
                    // update the current generic path
                    string path;

                    // A root-level attribute template gets a bare name like its siblings; a nested
                    // one gets a leading "|" (e.g. "|Flow"), which makes it resolve from the
                    // element.
                    if (theAttribute.Parent == null)
                    {
                        path = baseAttributeTemplate.Name;
                    }
                    else
                    {
                        path = ksAttributeDelimiter + baseAttributeTemplate.Name;
                    }

                    if (validAttribute == null || validAttribute(baseAttributeTemplate))
                    {
                        paths.Add(path);
                    }

                    // Add any base child attribute templates that are not overriden lower in the hierarchy
                    AddOtherAttributeTemplates(theAttribute, paths, baseAttributeTemplate.AttributeTemplates, path, validAttribute);
                }
            }

            // if we have a base
            if (baseTemplate.BaseTemplate != null)
            {
                // recurse up the chain
                AddBaseAttributeTemplates(theAttribute, paths, baseTemplate.BaseTemplate, validAttribute);
            }
        }

        #region Private Static Methods

        /////////////////////////////
        // GetObjectString
        /////////////////////////////		
        /// <summary> 
        /// Obtains an AF string from a char array.
        /// </summary>
        /// <param name="path">Char array string to search.</param>
        /// <param name="iIndex">Start position of string.</param>
        /// <returns>String with trimmed off characters.</returns>
        private static string GetObjectString(string path, int iIndex)
        {
            // correct for anomalous values
            if (iIndex < 0)
            {
                return string.Empty;
            }

            // search for delimiter
            int iEnd = path.IndexOfAny(ksDelimiters, iIndex);

            // grab up to delimiter
            if (iEnd > 0)
            {
                return path.Substring(iIndex, iEnd - iIndex);
            }

            // grab remaining characters
            return path.Substring(iIndex);
        }

        /////////////////////////////
        // ValidObjectName
        /////////////////////////////		
        /// <summary>
        /// Validates a string to verify contents against invalid characters.
        /// </summary>
        /// <param name="name">Target string to validate.</param>
        /// <param name="allowCollectionNames">Allow enumeration strings.</param>
        /// <returns>TRUE if string is valid, FALSE if not.</returns>		
        private static bool ValidObjectName(string name, bool allowCollectionNames)
        {
            // find index of invalid char
            bool bValid = name.IndexOfAny(ksInvalidChars) < 0;

            // check for \\name
            if (bValid || !allowCollectionNames || name[name.Length - 1] != kcEndCollection)
            {
                return bValid;
            }

            // find beginning bracket
            int iIndex = name.IndexOf(kcStartCollection);

            // index is greater than 0 since there must be some sort of object name
            if (iIndex > 0)
            {
                // cut out the section between the []'s
                string nestedName = name.Substring(iIndex + 1, name.Length - (iIndex + 2));

                // This object may be encapsulated in quotes.  Validate if so
                int iLastIndex = nestedName.Length - 1;
                // Quotes are removed only when at least three characters remain, so a lone '"' or
                // an empty '""' keeps its quotes and fails on the '"' character.
                if (iLastIndex > 1 && nestedName[0] == '"' && nestedName[iLastIndex] == '"')
                {
                    nestedName = nestedName.Substring(1, iLastIndex - 1);
                }

                if (ValidObjectName(nestedName, false))
                {
                    // cut out the name before [
                    string collectionName = name.Substring(0, iIndex);
                        
                    // If this is a valid name, return True                               
                    bValid = IsValidCollectionName(collectionName);
                }
            }

            return bValid;
        }

        /// <summary>
        /// The collection name match ignores case, so "elements[X]" passes.
        /// </summary>
        static private bool IsValidCollectionName(string collectionName)
        {
            // The set is built on first use. A race may build it twice, but both copies hold the
            // same names.
            if (_collectionNames == null)
            {
                _collectionNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    "Elements", "Attributes", "AttributeTemplates", "EventFrames", "Models", "Notifications", "Analyses", "Transfers", "Cases"
                }; 
            }

            return _collectionNames.Contains(collectionName);
        }

        static private HashSet<string> _collectionNames = null;

        #endregion
    }
}
