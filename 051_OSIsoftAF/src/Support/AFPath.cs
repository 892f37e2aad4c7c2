/*
 * Turns AF path strings into an ordered list of typed tokens, then resolves those tokens against
 * the object hierarchy one at a time. Parse drives the nested AFParsePathInfo cursor, which holds
 * the character index, the previous token's identity and the identity expected for the next name.
 * ParsePathStart handles the leading "\\", "\" or ".\"/"..\" forms, and a loop then splits the
 * rest on '\' and '|', with ParsePathPart filling each token. FindObject takes tokens from the
 * front and settles, in order, a PI server or PI point, a PI system, a UOM or AF database and an
 * optional bulk-load chunk, then walks FindSubObject, which replaces RelativeFrom with each object
 * it finds. FindObjectsByPaths repeats this for many strings, batching dynamic PI point paths and
 * deferred bulk-load paths and collecting results and errors keyed by each input string. Resolving
 * removes tokens and overwrites RelativeFrom, so an AFPath is used up by one find, and CopyPath
 * gives a separate copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Represents a single AF Path and relative object.
    /// </summary>
    internal class AFPath
    {
        #region Internal Classes

        /// <summary>
        /// Parse information.
        /// </summary>
        private class AFParsePathInfo
        {
            #region Public Methods

            /// <summary>
            /// Builds the parse cursor at index 0 and works out the identity expected for the first
            /// name. With no relativeFrom it falls back to the default PI system's default
            /// database, then to that PI system, and only when there is no default PI system to the
            /// default PI server. If all of these are null, PrevIdentity stays Systems and Identity
            /// keeps its default value.
            /// </summary>
            public AFParsePathInfo(string path, AFObject relativeFrom, AFIdentity preferredIdentity)
            {
                if (relativeFrom == null)
                {
                    PISystem defaultPISystem = PISystemsManager.DefaultPISystem;
                    if (defaultPISystem != null)
                    {
                        // Reading DefaultDatabase can throw; the error is only traced, and the PI
                        // system itself is used as the starting object instead.
                        try
                        {
                            relativeFrom = defaultPISystem.DefaultDatabase;
                        }
                        catch (Exception ex)
                        {
                            if (AFETWTrace.IsErrorEnabled)
                                AFETWTrace.WriteError(ex);
                        }

                        if (relativeFrom == null)
                            relativeFrom = defaultPISystem;
                    }
                    else
                        relativeFrom = PISystemsManager.DefaultPIServer;
                }

                Path = path;
                RelativeFrom = relativeFrom;
                PreferredIdentity = preferredIdentity;
                PrevIdentity = AFIdentity.Systems;

                // The switch below overrides the computed child identity when the start object is
                // element-like or a template. For example, relative from an element with the
                // default Attribute preference, the first bare name becomes an Attributes token
                // with AttributeIsPreferred set. With preference Element the Elements default
                // computed above is kept.
                if (relativeFrom != null)
                {
                    PrevIdentity = relativeFrom.Identity;
                    // Uses the static table; for example a database start object with preference
                    // Attribute falls to the Database default branch and expects Elements.
                    Identity = AFPath.NextDefaultChildIdentity(relativeFrom, preferredIdentity);
                    switch(PrevIdentity)
                    {
                        case AFIdentity.Case:
                        case AFIdentity.Element:
                        case AFIdentity.Model:
                        case AFIdentity.Notification:
                        case AFIdentity.Transfer:
                        case AFIdentity.EventFrame:
                            // Element, base element and event frame preferences keep the
                            // child-element default; any other preference reads the first name as
                            // an attribute.
                            if (preferredIdentity == AFIdentity.BaseElement || 
                                preferredIdentity == AFIdentity.Element || 
                                preferredIdentity == AFIdentity.EventFrame)
                            {
                                // Default
                            }
                            else
                            {
                                AttributeIsPreferred = true;
                                Identity = AFIdentity.Attributes;
                            }
                            break;
                        // From an attribute every bare first name is a child attribute, whatever
                        // the preference.
                        case AFIdentity.Attribute:
                            AttributeIsPreferred = true;
                            Identity = AFIdentity.Attributes;
                            break;
                        case AFIdentity.ElementTemplate:
                        case AFIdentity.NotificationTemplate:
                            // Templates mirror the element case but expect attribute templates
                            // rather than attributes.
                            if (preferredIdentity == AFIdentity.BaseElement ||
                                preferredIdentity == AFIdentity.Element ||
                                preferredIdentity == AFIdentity.EventFrame)
                            {
                                // Default
                            }
                            else
                            {
                                AttributeIsPreferred = true;
                                Identity = AFIdentity.AttributeTemplates;
                            }
                            break;
                        case AFIdentity.AttributeTemplate:
                            AttributeIsPreferred = true;
                            Identity = AFIdentity.AttributeTemplates;
                            break;
                    }
                }
            }

            /// <summary>
            /// Check to see if the next token has been defined to be an attribute from the prior token.
            /// </summary>
            /// <returns>True when next token has been updated to be a child of the prior token.</returns>
            public bool SetNextIsNotAttribute()
            {
                // Called by Parse after a '\' separator. After an attribute-level token it
                // consumes the literal word DataReference (any case) when present and returns
                // true, so the caller emits a nameless DataReference token. Otherwise it moves
                // both identities to BaseElements (or ElementTemplates on the template side) so
                // the following name is parsed at element level, and returns false so the caller
                // parses that name itself. Any other previous identity leaves the state untouched.
                switch (PrevIdentity)
                {
                    case AFIdentity.AttributeTemplate:
                    case AFIdentity.AttributeTemplates:
                        // IsNext with checkOnly false advances past the matched word, so a true
                        // result means the cursor already sits after "DataReference".
                        if (IsNext(AFIdentity.DataReference.ToString(), false))
                        {
                            Identity = AFIdentity.DataReference;
                            return true;
                        }
                        Identity = AFIdentity.ElementTemplates;
                        PrevIdentity = AFIdentity.ElementTemplates;
                        break;
                    case AFIdentity.Attribute:
                    case AFIdentity.Attributes:
                        if (IsNext(AFIdentity.DataReference.ToString(), false))
                        {
                            Identity = AFIdentity.DataReference;
                            return true;
                        }
                        Identity = AFIdentity.BaseElements;
                        PrevIdentity = AFIdentity.BaseElements;
                        break;
                }

                // A false result can still have changed PrevIdentity and Identity above; NewPart
                // relies on that when it handles ".\".
                return false;
            }

            /// <summary>
            /// Set next token to be for attributes following the prior token.
            /// </summary>
            public void SetNextIsAttribute()
            {
                // Called by Parse after a '|' separator. Template-side contexts expect
                // AttributeTemplates, every other context Attributes; both PrevIdentity and
                // Identity are set directly, so the static child table is not consulted for this
                // step.
                switch (PrevIdentity)
                {
                    case AFIdentity.AttributeTemplate:
                    case AFIdentity.AttributeTemplates:
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.ElementTemplates:
                    case AFIdentity.NotificationTemplate:
                        Identity = AFIdentity.AttributeTemplates;
                        PrevIdentity = AFIdentity.AttributeTemplates;
                        break;
                    default:
                        Identity = AFIdentity.Attributes;
                        PrevIdentity = AFIdentity.Attributes;
                        break;
                }
            }
            #endregion

            #region Public Properties

            /// <summary>
            /// The path being parsed.
            /// </summary>
            public string Path { get; private set; }

            /// <summary>
            /// AF object the Path is releative from.
            /// </summary>
            public AFObject RelativeFrom { get; private set; }

            /// <summary>
            /// AF Identity to use when parsing ambiguous names.
            /// </summary>
            public AFIdentity PreferredIdentity { get; private set; }

            /// <summary>
            /// Character index of current parse position.
            /// </summary>
            public int Index { get; private set; }

            /// <summary>
            /// Identity of the previous token.
            /// </summary>
            public AFIdentity PrevIdentity { get; private set; }

            /// <summary>
            /// Current token Identity.
            /// </summary>
            public AFIdentity Identity { get; set; }

            /// <summary>
            /// Current token Name.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Current token ID.
            /// </summary>
            public Guid ID { get; set; }

            /// <summary>
            /// Current token PointID.
            /// </summary>
            public int PointID { get; private set; }

            /// <summary>
            /// Flag to indicate if the token has a PointID value.
            /// </summary>
            public bool HasPointID { get; private set; }

            /// <summary>
            /// Flag to indicate if the Name is the preferred identifier.
            /// </summary>
            public bool NameIsPreferred { get; set; }

            /// <summary>
            /// Flag to indicate if the token is for an attribute.
            /// </summary>
            public bool AttributeIsPreferred { get; set; }

            /// <summary>
            /// Flag to indicate if this is the first token.
            /// </summary>
            public bool IsFirstToken { get; set; } = true;
            #endregion

            #region Public Methods

            /// <summary>
            /// Set the PointID.
            /// </summary>
            /// <param name="pointID">The PI point identifier.</param>
            public void SetPointID(int pointID)
            {
                // HasPointID exists so a point ID of 0 can be told apart from no point ID; it is
                // not cleared by NewPart.
                PointID = pointID;
                HasPointID = true;
            }

            /// <summary>
            /// Check if parsing at the end of the Path.
            /// </summary>
            /// <returns>True if parsing as reached the end of the string.</returns>
            public bool IsEOF()
            {
                // End of input; Index never goes past Path.Length through IsNext or Next, but Push
                // can move it back.
                return Index >= Path.Length;
            }

            /// <summary>
            /// Check to see if the current character matches.
            /// </summary>
            /// <param name="c">The character to check for.</param>
            /// <returns>True if there was a match.</returns>
            public bool IsNext(char c)
            {
                // Consumes the character only on a match, so callers use this both as a test and
                // as an advance.
                if ((Index < Path.Length) && (Path[Index] == c))
                {
                    Index++;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Check to see if the current and next character match.
            /// </summary>
            /// <param name="c1">First character to check for.</param>
            /// <param name="c2">Second character to check for.</param>
            /// <returns>True if there was a match.</returns>
            public bool IsNext(char c1, char c2)
            {
                // Both characters must lie before the end. For example, "\\srv" at index 0 matches
                // '\\','\\' and moves Index to 2, while a lone trailing '\' does not match.
                if (((Index + 1) < Path.Length) && (Path[Index] == c1) && (Path[Index + 1] == c2))
                {
                    Index += 2;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Check to see if the next set of characters match.
            /// </summary>
            /// <param name="value">The characters to match against.</param>
            /// <param name="checkOnly">Check just to see if characters match the string.</param>
            /// <returns>True if there was a match.</returns>
            public bool IsNext(string value, bool checkOnly = false)
            {
                // A match means the value starts exactly at Index, compared ordinal and
                // case-insensitive. For example, with Path "pi point.x" at index 0, IndexOf("PI
                // Point") returns 0, so it matches and Index moves to 8.
                int offset = Index;
                bool result = Path.IndexOf(value, offset, StringComparison.OrdinalIgnoreCase) == offset;
                // With checkOnly true the cursor stays put, so the call is a pure look-ahead.
                if (result && !checkOnly)
                    Index += value.Length;

                return result;
            }

            /// <summary>
            /// Rewind the parsing of the path to the preceding position.
            /// </summary>
            /// <param name="numChars">Number of characters to rewind.</param>
            public void Push(int numChars = 1)
            {
                // No bounds check; callers only rewind over characters they have just consumed,
                // such as an end character or the '\' of a matched ".\".
                Index -= numChars;
            }

            /// <summary>
            /// Return the next character and move the parsing position.
            /// </summary>
            /// <returns>The next character, or '\0' if past the end of the string.</returns>
            public char Next()
            {
                // Returns '\0' (char.MinValue) at the end; the parsing loops in this class stop on
                // that value.
                if (Index < Path.Length)
                    return Path[Index++];
                return char.MinValue;
            }

            /// <summary>
            /// Return the next character without moving the parsing position.
            /// </summary>
            /// <param name="offset">Offset from current parsing position to the next character.</param>
            /// <returns>The next character.</returns>
            public char Peek(int offset = 0)
            {
                // A look-ahead past the end returns '\0' instead of throwing.
                int offsetIndex = Index + offset;
                if (offsetIndex < Path.Length)
                    return Path[offsetIndex];
                return char.MinValue;
            }

            /// <summary>
            /// Return the remaining string from the parsing position to the end of the path.
            /// </summary>
            /// <returns>The remaining string from the parse position to the end of the path.</returns>
            public string GetToEnd()
            {
                // Used for the PI point configuration text after ';'; everything to the end of the
                // path is taken verbatim.
                return Path.Substring(Index);
            }

            /// <summary>
            /// Create a new token and move the current position to the next expected by based upon the token repletnish the create path part.
            /// </summary>
            /// <param name="selfIsDefault">True to create a .\ self token that is the default.</param>
            /// <returns>The newly created token.</returns>
            public AFPathToken NewPart(bool selfIsDefault = false)
            {
                // Emits a token from the current name, ID and flags, after adjusting Identity for
                // special names. It then resets the per-token state and sets Identity to the
                // default child of the identity just emitted. A token with neither name nor ID
                // skips all the adjustments and keeps the current Identity, which is how
                // filter-only and DataReference tokens are produced.
                if (!string.IsNullOrEmpty(Name))
                {
                    // A system-level name that ends the path and is parsed relative to a PI server
                    // or PI point is treated as a PI server name. For example, "\\Srv" relative
                    // from a PI point yields a PIServers token instead of a Systems token.
                    if ((Identity == AFIdentity.Systems || Identity == AFIdentity.System) &&
                        (IsEOF() && RelativeFrom != null))
                    {
                        switch (RelativeFrom.Identity)
                        {
                            case AFIdentity.PIServer:
                                Identity = AFIdentity.PIServers;
                                break;
                            case AFIdentity.PIPoint:
                                Identity = AFIdentity.PIServers;
                                break;
                        }
                    }

                    // A '.' name means the current object. At system, database or PI server level
                    // it becomes the "[.]" general self reference that FindSingleSubObject
                    // resolves specially; elsewhere the token takes PrevIdentity, so it names the
                    // previous token's object.
                    if (string.Equals(Name, ".", StringComparison.OrdinalIgnoreCase))
                    {
                        if (Identity == AFIdentity.Systems || Identity == AFIdentity.System ||
                            Identity == AFIdentity.Databases || Identity == AFIdentity.Database ||
                            Identity == AFIdentity.PIServers || Identity == AFIdentity.PIServer)
                            selfIsDefault = true;

                        // When '\' follows the '.', SetNextIsNotAttribute decides what comes next.
                        // If it switched to DataReference, that becomes the previous identity.
                        // Otherwise the backslash is given back for Parse's main loop, but
                        // PrevIdentity may already have become BaseElements or ElementTemplates,
                        // and that value is what the else branch below assigns.
                        if (IsNext('\\'))
                        {
                            if (SetNextIsNotAttribute())
                                PrevIdentity = Identity;
                            else
                                Push();
                        }

                        if (selfIsDefault)
                            Name = "[.]";
                        else
                            Identity = PrevIdentity;
                    }
                    else switch(PreferredIdentity)
                    {
                        case AFIdentity.NotificationRule:
                        case AFIdentity.NotificationRules:
                            if (Identity == AFIdentity.Element || Identity == AFIdentity.Elements)
                            {
                                if (IsEOF())
                                    Identity = AFIdentity.NotificationRule;
                            }
                            break;
                        case AFIdentity.AnalysisRule:
                        case AFIdentity.AnalysisRules:
                        case AFIdentity.Analysis:
                        case AFIdentity.Analyses:
                            if (Identity == AFIdentity.Element || Identity == AFIdentity.Elements)
                            {
                                if (IsEOF())
                                    Identity = AFIdentity.Analysis;
                            }
                            break;
                    }

                    // Turns reserved words into their identities based on the previous token,
                    // compared case-insensitively with the enum names: UOMDatabase under a system,
                    // DataReference under attributes, AnalysisRule or TimeRule under analyses, and
                    // DeliveryChannel under contacts and subscribers.
                    switch(PrevIdentity)
                    {
                        case AFIdentity.System:
                        case AFIdentity.Systems:
                            if (string.Equals(Name, AFIdentity.UOMDatabase.ToString(), StringComparison.OrdinalIgnoreCase))
                                Identity = AFIdentity.UOMDatabase;
                            break;
                        case AFIdentity.Attribute:
                        case AFIdentity.Attributes:
                        case AFIdentity.AttributeTemplate:
                        case AFIdentity.AttributeTemplates:
                            if (string.Equals(Name, AFIdentity.DataReference.ToString(), StringComparison.OrdinalIgnoreCase))
                                Identity = AFIdentity.DataReference;
                            break;
                        case AFIdentity.Analysis:
                        case AFIdentity.Analyses:
                        case AFIdentity.AnalysisTemplate:
                        case AFIdentity.AnalysisTemplates:
                            if (string.Equals(Name, AFIdentity.AnalysisRule.ToString(), StringComparison.OrdinalIgnoreCase))
                                Identity = AFIdentity.AnalysisRule;
                            else if (string.Equals(Name, AFIdentity.TimeRule.ToString(), StringComparison.OrdinalIgnoreCase))
                                Identity = AFIdentity.TimeRule;
                            break;
                        case AFIdentity.NotificationContact:
                        case AFIdentity.NotificationContacts:
                        case AFIdentity.NotificationContactTemplate:
                        case AFIdentity.NotificationContactTemplates:
                        case AFIdentity.NotificationRuleSubscriber:
                        case AFIdentity.NotificationRuleSubscribers:
                            if (string.Equals(Name, AFIdentity.DeliveryChannel.ToString(), StringComparison.OrdinalIgnoreCase))
                                Identity = AFIdentity.DeliveryChannel;
                            break;
                        // '..' inside analysis rules moves up to the analysis only when the start
                        // object is a root analysis rule, that is, one whose Parent is null.
                        case AFIdentity.AnalysisRule:
                        case AFIdentity.AnalysisRules:
                            // Allow '..' only when in base root collection of analysis rules.
                            if (string.Equals(Name, "..", StringComparison.OrdinalIgnoreCase) &&
                                (RelativeFrom is OSIsoft.AF.Analysis.AFAnalysisRule rule && rule.Parent == null))
                                Identity = AFIdentity.Analysis;
                            break;
                        // Time rules allow the same '..' step to the analysis without any parent
                        // check.
                        case AFIdentity.TimeRule:
                        case AFIdentity.TimeRules:
                            // Allow '..' only when in base root collection of time rules.
                            if (string.Equals(Name, "..", StringComparison.OrdinalIgnoreCase))
                                Identity = AFIdentity.Analysis;
                            break;
                    }
                }
                else if (ID != Guid.Empty)
                {
                    if ((Identity == AFIdentity.Systems || Identity == AFIdentity.System) &&
                        (IsEOF() && RelativeFrom != null))
                    {
                        switch (RelativeFrom.Identity)
                        {
                            case AFIdentity.PIServer:
                            case AFIdentity.PIPoint:
                                Identity = AFIdentity.PIServers;
                                break;
                        }
                    }

                    switch (PreferredIdentity)
                    {
                        case AFIdentity.Analysis:
                        case AFIdentity.Analyses:
                            if (Identity == AFIdentity.Element || Identity == AFIdentity.Elements)
                            {
                                if (IsEOF())
                                    Identity = AFIdentity.Analysis;
                            }
                            break;
                        case AFIdentity.NotificationRule:
                        case AFIdentity.NotificationRules:
                            if (Identity == AFIdentity.Element || Identity == AFIdentity.Elements)
                            {
                                if (IsEOF())
                                    Identity = AFIdentity.NotificationRule;
                            }
                            break;
                        default:
                            if (IsFirstToken && IsEOF())
                                Identity = PreferredIdentity;
                            break;
                    }
                }

                // Only Name, ID, NameIsPreferred and IsFirstToken are reset below;
                // AttributeIsPreferred and the point ID carry over until something changes them.
                AFPathToken token = new AFPathToken(Identity, Name, ID, NameIsPreferred, AttributeIsPreferred, HasPointID, PointID);
                PrevIdentity = Identity;
                // Prepares the identity for the next segment; for example, after an Elements token
                // the next name again defaults to Elements, so "A\B\C" is a chain of elements.
                Identity = AFPath.NextDefaultChildIdentity(Identity, RelativeFrom, PreferredIdentity);
                Name = null;
                ID = Guid.Empty;
                NameIsPreferred = false;
                IsFirstToken = false;
                return token;
            }

            /// <summary>
            /// Create a new '.' token, and move to the next expected position token.
            /// </summary>
            /// <param name="identity">The identity to create.</param>
            /// <returns>The new token.</returns>
            /// <exception cref="System.ArgumentException">Thrown if RelativeFrom is null.</exception>
            public AFPathToken NewSelfPart(AFIdentity identity)
            {
                // Emits a synthetic "." token with the given identity, used to anchor a path on an
                // object. A start object is required because the token can only be resolved
                // against one; Name and ID are not touched.
                if (RelativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, Path), "path");

                AFPathToken token = new AFPathToken(identity, ".", default(Guid?), nameIsPreferred: true);
                PrevIdentity = identity;
                Identity = AFPath.NextDefaultChildIdentity(identity, RelativeFrom, PreferredIdentity);
                return token;
            }

            /// <summary>
            /// Create a new '..' token, and move to the next expected position token.
            /// </summary>
            /// <param name="identity">The identity to create.</param>
            /// <returns>A new token.</returns>
            /// <exception cref="System.ArgumentException">Thrown if RelativeFrom is null.</exception>
            public AFPathToken NewParentPart(AFIdentity identity)
            {
                // Emits a synthetic ".." token; FindSingleSubObject resolves it to the caller's
                // parent or the parent of the current object.
                if (RelativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, Path), "path");

                AFPathToken token = new AFPathToken(identity, "..", default(Guid?), nameIsPreferred: true);
                PrevIdentity = identity;
                Identity = AFPath.NextDefaultChildIdentity(identity, RelativeFrom, PreferredIdentity);
                return token;
            }

            /// <summary>
            /// Create a new token that is expected to be a base attribute.
            /// </summary>
            /// <returns>A new token.</returns>
            /// <exception cref="System.ArgumentException">Thrown if RelativeFrom is null or not an element or element template.</exception>
            public AFPathToken NewBaseAttributePart()
            {
                // Used when a segment begins with '|', meaning attributes of the current element
                // or template. It emits a self token at BaseElements level when the start object
                // has a base element with a PI system, otherwise at ElementTemplates level, and
                // throws when neither exists. The '|' is not consumed here; Parse's main loop
                // reads it next and switches to attributes.
                if (RelativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, Path), "path");

                // Cleared because this self token names the element or template, not an attribute.
                AttributeIsPreferred = false;
                AFBaseElement element = RelativeFrom.MyBaseElement;
                if ((element != null) && (element.PISystem != null))
                    return NewSelfPart(AFIdentity.BaseElements);

                AFElementTemplate template = RelativeFrom.MyElementTemplate;
                if ((template != null) && (template.PISystem != null))
                    return NewSelfPart(AFIdentity.ElementTemplates);

                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, Path), "path");
            }

            /// <summary>
            /// Attempt to move to the next child tokens expected identity.
            /// </summary>
            /// <param name="identity">The next identity.</param>
            public void NextDefaultChildIdentity(AFIdentity identity)
            {
                // Treats the given identity as an already consumed token without emitting one, for
                // example after the "\\" prefix or when the start object is the database itself.
                PrevIdentity = identity;
                Identity = AFPath.NextDefaultChildIdentity(identity, RelativeFrom, PreferredIdentity);
                Name = null;
                ID = Guid.Empty;
                NameIsPreferred = false;
            }

            /// <summary>
            /// Adjust to remain relative when the starting token start the path is an absolute reference using the back slash.
            /// </summary>
            /// <param name="path">The destination path.</param>
            /// <returns>True if the start path segment was adjusted to be relative instead of absolute.</returns>
            public bool AdjustForStartPathName(AFPath path)
            {
                // Rewrites a leading ".\" or "..\" into explicit self or parent tokens and returns
                // true when it did. Parse has already ensured RelativeFrom is not null. After a
                // match, Push hands the backslash back so the main loop reads it as a separator.
                // For example, "..\Sibling" relative from an element consumes three characters,
                // rewinds one, emits a ".." BaseElements token, and the loop then parses Sibling
                // as Elements.
                bool adjusted = false;

                AFIdentity identity;
                if (RelativeFrom.Identity == AFIdentity.Element ||
                        RelativeFrom.Identity == AFIdentity.Model ||
                        RelativeFrom.Identity == AFIdentity.EventFrame ||
                        RelativeFrom.Identity == AFIdentity.Case ||
                        RelativeFrom.Identity == AFIdentity.Notification ||
                        RelativeFrom.Identity == AFIdentity.ElementTemplate ||
                        RelativeFrom.Identity == AFIdentity.NotificationTemplate)
                {
                    // A single element or template relative path
                    if (IsNext(@"..\"))
                    {
                        // .. or ..\
                        Push();
                        // Chooses which collection the ".." token walks up through: analyses for a
                        // case, base elements for elements and models, event frames for event
                        // frames, and database level for templates and notifications.
                        switch(RelativeFrom.Identity)
                        {
                            case AFIdentity.Case:
                                identity = AFIdentity.Analyses;
                                break;
                            case AFIdentity.Element:
                            case AFIdentity.Model:
                                identity = AFIdentity.BaseElements;
                                break;
                            case AFIdentity.EventFrame:
                                identity = AFIdentity.EventFrames;
                                break;
                            case AFIdentity.ElementTemplate:
                            case AFIdentity.Notification:
                            case AFIdentity.NotificationTemplate:
                                identity = AFIdentity.Databases;
                                break;
                            default:
                                identity = AFIdentity.BaseElements;
                                break;
                        }
                        // Later bare names are preferred as elements rather than attributes, since
                        // ".." has left the attribute context.
                        PreferredIdentity = AFIdentity.BaseElement;
                        AttributeIsPreferred = false;
                        path.AddToken(NewParentPart(identity));
                        adjusted = true;
                    }
                    else if (IsNext(@".\"))
                    {
                        // . or .\
                        Push();
                        // ".\" from a notification or notification template prefers contacts for
                        // the next name; other element-like starts prefer elements.
                        if (RelativeFrom.Identity == AFIdentity.Notification || 
                            RelativeFrom.Identity == AFIdentity.NotificationTemplate)
                            PreferredIdentity = AFIdentity.NotificationContact;
                        else
                            PreferredIdentity = AFIdentity.BaseElement;
                        AttributeIsPreferred = false;
                        // The self token uses the start object's own identity, so
                        // FindSingleSubObject's "." handling returns that object.
                        path.AddToken(NewSelfPart(RelativeFrom.Identity));
                        adjusted = true;
                    }
                }
                else if (RelativeFrom.Identity == AFIdentity.Attribute ||
                    RelativeFrom.Identity == AFIdentity.AttributeTemplate)
                {
                    // A single attribute or attribute template relative path
                    if (IsNext(@"..\"))
                    {
                        // .. or ..\
                        Push();
                        // From an attribute, "..\" means the parent of the owning element. The
                        // cursor's RelativeFrom moves to that element for the rest of the parse,
                        // but the AFPath keeps the attribute, so "." resolves to the attribute's
                        // base element and ".." then climbs from there.
                        PreferredIdentity = AFIdentity.BaseElement;
                        if (RelativeFrom.Identity == AFIdentity.Attribute)
                        {
                            AFAttribute attribute = RelativeFrom as AFAttribute;
                            if (attribute != null)
                                RelativeFrom = attribute.Element;
                            path.AddToken(NewSelfPart(AFIdentity.BaseElements));
                            path.AddToken(NewParentPart(AFIdentity.BaseElements));
                        }
                        else
                        {
                            // From an attribute template, the cursor moves to the owning element
                            // template; the ".." is emitted at database level.
                            AFAttributeTemplate attribute = RelativeFrom as AFAttributeTemplate;
                            if (attribute != null)
                                RelativeFrom = attribute.ElementTemplate;
                            path.AddToken(NewSelfPart(AFIdentity.ElementTemplates));
                            path.AddToken(NewParentPart(AFIdentity.Databases));
                        }
                        adjusted = true;
                    }
                    else if (IsNext(@".\"))
                    {
                        // . or .\
                        if (IsNext(AFIdentity.DataReference.ToString()))
                        {
                            // ".\DataReference" from an attribute is consumed whole and becomes a
                            // nameless DataReference token; no backslash is rewound because none
                            // follows.
                            Identity = AFIdentity.DataReference;
                            path.AddToken(NewPart());
                        }
                        else
                        {
                            // Gives back the '\' after "." and anchors on the owning element,
                            // using that element's identity when it exists and BaseElements
                            // otherwise.
                            Push();
                            PreferredIdentity = AFIdentity.BaseElement;
                            if (RelativeFrom.Identity == AFIdentity.Attribute)
                            {
                                AFIdentity identity2 = AFIdentity.BaseElements;
                                AFAttribute attribute = RelativeFrom as AFAttribute;
                                if (attribute != null)
                                {
                                    RelativeFrom = attribute.Element;
                                    if (RelativeFrom != null)
                                        identity2 = RelativeFrom.Identity;
                                }
                                path.AddToken(NewSelfPart(identity2));
                            }
                            else
                            {
                                AFAttributeTemplate attribute = RelativeFrom as AFAttributeTemplate;
                                if (attribute != null)
                                    RelativeFrom = attribute.ElementTemplate;
                                path.AddToken(NewSelfPart(AFIdentity.ElementTemplates));
                            }
                        }
                        adjusted = true;
                    }
                }
                else if (RelativeFrom.Identity == AFIdentity.NotificationContact)
                {
                    // From a notification contact, ".\DeliveryChannel" emits a delivery channel
                    // token; any other ".\" anchors on the contact's base element, or on its
                    // element template when there is no base element.
                    if (IsNext(@".\"))
                    {
                        // . or .\
                        if (IsNext(AFIdentity.DeliveryChannel.ToString()))
                        {
                            Identity = AFIdentity.DeliveryChannel;
                            path.AddToken(NewPart());
                        }
                        else
                        {
                            Push();
                            PreferredIdentity = AFIdentity.BaseElement;
                            if (RelativeFrom.MyBaseElement != null)
                            {
                                // The cursor switches to the base element so the following names
                                // are parsed as that element's children.
                                RelativeFrom = RelativeFrom.MyBaseElement;
                                path.AddToken(NewSelfPart(RelativeFrom.Identity));
                            }
                            else
                            {
                                RelativeFrom = RelativeFrom.MyElementTemplate;
                                path.AddToken(NewSelfPart(AFIdentity.ElementTemplates));
                            }
                        }
                        adjusted = true;
                    }
                }

                // Clearing IsFirstToken stops NewPart's first-token shortcut from recasting the
                // next GUID-only token to the preferred identity.
                if (adjusted)
                    IsFirstToken = false;

                return adjusted;
            }
            #endregion
        }
        #endregion Internal Classes

        #region Private Members
        private string _path;

        /// <summary>
        /// End characters for PI names: ';' starts a name or GUID suffix, '?' a point ID, '[' an
        /// identity bracket and '\' the next segment. Inside brackets ']' replaces '\'.
        /// </summary>
        private static char[] PINameEndChars_All = { ';', '?', '[', '\\' };
        private static char[] PINameEndChars_InBrackets = { ';', '?', '[', ']' };
        /// <summary>
        /// End characters for AF names. Unlike PI names, '?' does not end them and '|' does; inside
        /// brackets only ';', '[' and ']' end a name, so a bracketed name may contain '\' or '|'.
        /// </summary>
        private static char[] NameEndChars_All = { ';', '[', '\\', '|' };
        private static char[] NameEndChars_InBrackets = { ';', '[', ']' };
        private static Dictionary<string, AFPathFilterType> _filterDict = new Dictionary<string, AFPathFilterType>(StringComparer.OrdinalIgnoreCase)
        {
            { "@Category", AFPathFilterType.Category },
            { "@Description", AFPathFilterType.Description },
            { "@Index", AFPathFilterType.Index },
            { "@Name", AFPathFilterType.Name },
            { "@ReferenceType", AFPathFilterType.ReferenceType },
            { "@Template", AFPathFilterType.Template },
            { "@Trait", AFPathFilterType.Trait },
            { "@Type", AFPathFilterType.Type },
            { "@UOM", AFPathFilterType.UOM },
        };
        #endregion

        #region Internal Methods

        /// <summary>
        /// Parse into path tokens.
        /// </summary>
        /// <param name="path">Path to parse.</param>
        /// <param name="relativeFrom"></param>
        /// <param name="allowDynamic"></param>
        /// <param name="preferredIdentity"></param>
        /// <returns></returns>
        public static IList<AFPathToken> ParseIntoTokens(
            string path,
            AFObject relativeFrom,
            bool allowDynamic,
            AFIdentity preferredIdentity)
        {
            // Returns the parsed path's own token list, with no query date and no found-item
            // tracking.
            return Parse(path, relativeFrom, null, allowDynamic, false, preferredIdentity).Tokens;
        }

        /// <summary>
        /// Attempt to parse for a dynamic PI point attribute.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool ParseDynamicPIPointAttribute(AFPath path)
        {
            // Tries the PI point forms "\\server\point" and, when the AFPath was built relative to
            // a PI server, a bare "point"; each may carry a ";config" suffix. It uses a separate
            // cursor that prefers PIPoint. A leading "PI Point" is accepted only when followed by
            // '.'; otherwise the cursor is rewound and the path is not treated as a dynamic PI
            // point.
            AFParsePathInfo parseInfo = new AFParsePathInfo(path.Path, path.RelativeFrom, AFIdentity.PIPoint);
            if (parseInfo.IsNext("PI Point", false))
            {
                // The attribute does not currently support data source names prefixed with 'PI Point\\'
                // so ignore this specific data reference PI Point when present.
                if (!parseInfo.IsNext('.'))
                {
                    parseInfo.Push("PI Point".Length);
                    return false;
                }
            }

            bool useRelativePIServer;
            // useRelativePIServer is true when no "\\" prefix was present, in which case no '\'
            // separator is expected before the point name.
            if (ParsePIServerPart(path, parseInfo, out useRelativePIServer))
            {
                if (useRelativePIServer || parseInfo.IsNext(@"\"))
                {
                    if (ParsePIPointPart(path, parseInfo))
                    {
                        // Flags the path so FindObjectsByPaths sends it to the batched PI point
                        // lookup instead of the AF walk.
                        path.IsDynamicPIPoint = true;
                        return true;
                    }
                }
            }

            // Removes the PI server token a partial match may have added, so the normal parse
            // starts from an empty list.
            path.Tokens.Clear();
            return false;
        }

        /// <summary>
        /// Parses the PI server part of a dynamic PI point path: "\\name", "\\{guid}",
        /// "\\name?{guid}", or "\\Identity[name]" with an explicit identity word. Without "\\" it
        /// succeeds only when the AFPath's own start object is a PI server; the defaults chosen by
        /// the cursor do not count here.
        /// </summary>
        private static bool ParsePIServerPart(AFPath path, AFParsePathInfo parseInfo, out bool useRelativePIServer)
        {
            // parse for '\\'
            if (parseInfo.IsNext('\\', '\\'))
            {
                // Update to ignore since the type is explicit.
                useRelativePIServer = false;
                // Records PIServers as consumed, which sets the expected child to PIPoint, then
                // forces the expected identity back to PIServers so the following name is read as
                // the server.
                parseInfo.NextDefaultChildIdentity(AFIdentity.PIServers);
                parseInfo.Identity = AFIdentity.PIServers;

                bool isIdentity;
                // Parse name/id, parse [ (resolve explicit identities) or empty as expectation for name/id
                if (!ParsePIServerNameId(parseInfo, false, out isIdentity))
                    return false;

                // With "Word[name]" the word must name the PI server level, the bracketed name is
                // parsed with bracket end characters, and a closing ']' is required.
                if (isIdentity)
                {
                    // Expected PI point to be directly under the PI point servers.
                    if (parseInfo.Identity != AFIdentity.PIServers && parseInfo.Identity != AFIdentity.PIServer)
                        return false;

                    parseInfo.AttributeIsPreferred = false;

                    // Parse name/id
                    if ((!ParsePIServerNameId(parseInfo, true, out isIdentity)) || (parseInfo.Next() != ']'))
                        return false;
                }

                // Add the PI Servers parsed part to the path.
                path.AddToken(parseInfo.NewPart());
            }
            else
            {
                // Expect to use current RelativeFrom as the PI point's PI server when a path doesn't begin with '\\'.
                useRelativePIServer = true;
                return path.RelativeFrom is PIServer;
            }

            return true;
        }

        /// <summary>
        /// Reads a PI server name and/or GUID. "{guid}" optionally followed by ";name" makes the ID
        /// preferred; a plain name is preferred and may be followed by "?{guid}", ";?{guid}" or
        /// ";{guid}". A name followed by '[' is an identity word: it is stored in Identity and the
        /// name is cleared. Returns false only when neither a name nor a GUID was found.
        /// </summary>
        private static bool ParsePIServerNameId(AFParsePathInfo parseInfo, bool inBrackets, out bool isIdentity)
        {
            isIdentity = false;

            if (parseInfo.IsNext('{'))
            {
                // If GUID is found, always treat as hard identies (never negotiable)
                parseInfo.NameIsPreferred = false;
                parseInfo.ID = ParseGuid(parseInfo); // { required
                if (parseInfo.IsNext(';'))
                    parseInfo.Name = ParseStringValue(parseInfo, (inBrackets ? PINameEndChars_InBrackets : PINameEndChars_All));
            }
            else
            {
                // Name is expected to be the preferred identity.
                parseInfo.Name = ParseStringValue(parseInfo, (inBrackets ? PINameEndChars_InBrackets : PINameEndChars_All));

                // Is Identity? Name followed by '['
                if (parseInfo.IsNext('['))
                {
                    // GetIdentity throws for words that are neither an alias nor an AFIdentity
                    // name.
                    parseInfo.Identity = GetIdentity(parseInfo.Name);
                    parseInfo.Name = null;
                    isIdentity = true;
                    return true;
                }
                else
                {
                    parseInfo.NameIsPreferred = true;

                    // Full AF formatted name. ?{guid} or ;?{guid}
                    if (parseInfo.IsNext('?') || parseInfo.IsNext(';', '?'))
                        parseInfo.ID = ParseGuid(parseInfo, (inBrackets ? ']' : '\\'), true);

                    // Escaped AF formatted name. ;{guid}
                    else if (parseInfo.IsNext(';', '{'))
                        parseInfo.ID = ParseGuid(parseInfo);
                }
            }

            // Check if no name and no ID was found.
            if (string.IsNullOrEmpty(parseInfo.Name) && parseInfo.ID == Guid.Empty)
                return false;

            return true;
        }

        /// <summary>
        /// Reads a PI point name and/or point ID. A '{' or a ";{" suffix fails because points are
        /// not addressed by GUID here. "?123" gives a point ID, optionally followed by ";name". For
        /// example, "sinusoid?12" yields Name "sinusoid", PointID 12 and a preferred name, and
        /// "Tag[" makes "Tag" an identity word.
        /// </summary>
        private static bool ParsePIPointNameId(AFParsePathInfo parseInfo, bool inBrackets, out bool isIdentity)
        {
            isIdentity = false;

            if (parseInfo.IsNext('{'))
            {
                // PI Point is always a hard identifier
                return false;
            }
            else if (parseInfo.IsNext('?')) // Alternate AF formatted name. PointID.
            {
                parseInfo.NameIsPreferred = false;
                // ParseInteger throws FormatException for empty or non-numeric text, so "?" with
                // no digits aborts the whole parse through Parse's handler.
                parseInfo.SetPointID(ParseInteger(parseInfo, (inBrackets ? PINameEndChars_InBrackets : PINameEndChars_All)));
                if (parseInfo.IsNext(';'))
                    parseInfo.Name = ParseStringValue(parseInfo, (inBrackets ? PINameEndChars_InBrackets : PINameEndChars_All));
            }
            else
            {
                // Name is expected to be the preferred identity.
                parseInfo.Name = ParseStringValue(parseInfo, (inBrackets ? PINameEndChars_InBrackets : PINameEndChars_All));

                // Is Identity? Name followed by '['
                if (parseInfo.IsNext('['))
                {
                    parseInfo.Identity = GetIdentity(parseInfo.Name);
                    parseInfo.Name = null;
                    isIdentity = true;
                    return true;
                }
                else
                {    
                    if (parseInfo.IsNext(';', '{'))
                        return false;

                    parseInfo.NameIsPreferred = true;

                    // Full AF formatted name. ?pointID, or ;?pointID
                    if (parseInfo.IsNext('?') || parseInfo.IsNext(';', '?'))
                        parseInfo.SetPointID(ParseInteger(parseInfo, (inBrackets ? PINameEndChars_InBrackets : PINameEndChars_All)));
                }
            }

            // Check if no name and no ID was found.
            if (string.IsNullOrEmpty(parseInfo.Name) && !parseInfo.HasPointID)
                return false;

            return true;
        }

        /// <summary>
        /// Parses the point name, optionally in "Identity[name]" form, then requires end of input
        /// or ';'. For example, "\\srv\a;cfg" sets ConfigString to "cfg", while "\\srv\a\b" fails
        /// because the point name stops at '\' and that character is neither ';' nor the end.
        /// </summary>
        private static bool ParsePIPointPart(AFPath path, AFParsePathInfo parseInfo)
        {
            // Parse name/id, parse [ (resolve explicit identities) or empty as expectation for name/id
            bool isIdentity;
            if (!ParsePIPointNameId(parseInfo, false, out isIdentity))
                return false;

            // The explicit identity word must resolve to PIPoint, such as "PIPoints" through
            // GetIdentity's alias list.
            if (isIdentity)
            {
                // Expected an explicit PI point identity.
                if (parseInfo.Identity != AFIdentity.PIPoint)
                    return false;

                parseInfo.AttributeIsPreferred = false;

                // Parse name/id
                if ((!ParsePIPointNameId(parseInfo, true, out isIdentity)) || (parseInfo.Next() != ']'))
                    return false;
            }

            // Parse for ';' followed by command line parameters.
            char ch = parseInfo.Next();
            // Everything after ';' is kept verbatim as the data reference configuration.
            if (ch == ';')
                path.ConfigString = parseInfo.GetToEnd();
            else if (ch != '\0')
                return false;

            // Add the PI Point parsed part to the path.
            path.AddToken(parseInfo.NewPart());

            return true;
        }

        /// <summary>
        /// Parse the starting token of the path.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parseInfo"></param>
        /// <returns>True if the path start was absolte using the leading backslashes.</returns>
        /// <exception cref="System.ArgumentException">Thrown if path is invalid.</exception>
        private static bool ParsePathStart(AFPath path, AFParsePathInfo parseInfo)
        {
            // Handles the first part of the path and returns true when the first token is already
            // emitted and the next character is a separator; false asks the caller to parse the
            // first name with ParsePathPart. "\\" starts a system or PI server path, a single "\"
            // starts a path from the top of the start object's database, and anything else is
            // relative.
            if (parseInfo.IsNext(@"\"))
            {
                // Check for '\\' found at the beginning of path.
                if (parseInfo.IsNext(@"\"))
                {
                    // After "\\", a PI-oriented preference expects a PI server name and anything
                    // else expects a PI system name.
                    AFIdentity identity;
                    switch (parseInfo.PreferredIdentity)
                    {
                        case AFIdentity.PIPoint:
                        case AFIdentity.PIServers:
                        case AFIdentity.PIServer:
                            identity = AFIdentity.PIServers;
                            break;
                        default:
                            identity = AFIdentity.Systems;
                            break;
                    }
                    parseInfo.NextDefaultChildIdentity(identity);
                    parseInfo.Identity = identity;
                    // Cleared before parsing so NewPart's first-token rule cannot recast the
                    // server or system token to the preferred identity.
                    parseInfo.IsFirstToken = false;
                    ParsePathPart(path, parseInfo);

                    // The first token must sit at system or PI server level. For example,
                    // "\\Elements[Pump]" produces an Elements token and is rejected here.
                    AFPathToken pathToken = path.GetNextToken();
                    if (pathToken.Identity != AFIdentity.Systems &&
                        pathToken.Identity != AFIdentity.System &&
                        pathToken.Identity != AFIdentity.PIServers &&
                        pathToken.Identity != AFIdentity.PIServer)
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");
                    return true;
                }
                else
                {
                    // Need a relative from object to continue.
                    bool adjusted = false;
                    // A single leading backslash needs a start object to find its database.
                    if (parseInfo.RelativeFrom == null)
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");

                    // Normal absolute path, need to adjust if objects not comming from a database.
                    AFDatabase database = parseInfo.RelativeFrom.MyDatabase;
                    // When the start object lies inside an AF database but is not the database
                    // itself, a "." Databases token makes resolution climb to that database. When
                    // it is the database, only the expected identity advances and no token is
                    // added. UOM databases are handled the same way.
                    if (database != null && database.PISystem != null)
                    {
                        // Eg: PISystem.Root.*, PISystem.Databases.*, Element.*, Attribute.*
                        if (!(parseInfo.RelativeFrom is AFDatabase))
                        {
                            adjusted = true;
                            path.AddToken(parseInfo.NewSelfPart(AFIdentity.Databases));
                        }
                        else
                            parseInfo.NextDefaultChildIdentity(AFIdentity.Database);
                    }
                    else
                    {
                        UOMDatabase uomDatabase = parseInfo.RelativeFrom.MyUOMDatabase;
                        if (uomDatabase != null && uomDatabase.PISystem != null)
                        {
                            // Eg: UOM.IdText
                            if (!(parseInfo.RelativeFrom is UOMDatabase))
                            {
                                adjusted = true;
                                path.AddToken(parseInfo.NewSelfPart(AFIdentity.UOMDatabase));
                            }
                            else
                                parseInfo.NextDefaultChildIdentity(AFIdentity.UOMDatabase);
                        }
                    }

                    if (adjusted)
                        parseInfo.IsFirstToken = false;

                    // Always need the '.' unless dynamic allowed and can check for that here.
                    return (adjusted) && (parseInfo.IsNext('.'));
                }
            }
            else
            {
                // Need a relative from object to continue.
                if (parseInfo.RelativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");

                // Adjust path for relative names '.\', '..\', '.\<attribute>
                return parseInfo.AdjustForStartPathName(path);
            }
        }

        /// <summary>
        /// Parse for the next part of the AF path.
        /// </summary>
        /// <param name="path">The current path, updated to include parsed parts.</param>
        /// <param name="parseInfo"></param>
        private static void ParsePathPart(AFPath path, AFParsePathInfo parseInfo)
        {
            // Check for subset reference.
            if (parseInfo.Peek() == '|')
                path.AddToken(parseInfo.NewBaseAttributePart());
            // Check for brace matching '[' expecting ']'
            else if (parseInfo.IsNext('['))
            {
                // "[...]" holds either a name or ID parsed with bracket end characters, or a chain
                // of "[@Type=value]" and "[n]" filters; the closing ']' is required.
                ParseNameIdOrFilters(path, parseInfo);
                if (!parseInfo.IsNext(']'))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");
            }
            else
            {
                // Expect that AF names will take preference.
                if (ParseNameId(parseInfo))
                    path.AddToken(parseInfo.NewPart());
                else
                {
                    // PI point and names will take precedence
                    parseInfo.AttributeIsPreferred = false;
                    // Reached only when ParseNameId found "Word[": the word is now the token's
                    // identity, so the bracketed content is a name or filters of that identity.
                    // For example, "Elements[Pump]" gives an Elements token named Pump.
                    // AttributeIsPreferred is cleared because the identity is explicit.
                    ParseNameIdOrFilters(path, parseInfo);
                    if (parseInfo.Next() != ']')
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");
                }
            }
        }

        private static void ParseNameIdOrFilters(AFPath path, AFParsePathInfo parseInfo)
        {
            // Filter expression
            if (parseInfo.Peek() == '@')
            {
                // A filter-only segment becomes a token with no name or ID, holding the current
                // Identity, and the filters are added to it before it is stored.
                AFPathToken part = parseInfo.NewPart();
                ParseFiltersInternal(parseInfo, ref part);
                path.AddToken(part);
            }
            else
            {
                // selfIsDefault is true inside brackets, so "[.]" keeps its general self meaning
                // at any level; for example, "Elements[.]" yields an Elements token named "[.]",
                // which resolves to an event frame's primary referenced element.
                if (ParseNameId(parseInfo, true))
                    path.AddToken(parseInfo.NewPart(true));
            }
        }

        private static void ParseFiltersInternal(AFParsePathInfo parseInfo, ref AFPathToken part)
        {
            do
            {
                ParseFilterInternal(parseInfo, ref part);
            }
            while (parseInfo.IsNext('['));
            parseInfo.Push();
        }

        private static void ParseFilterInternal(AFParsePathInfo parseInfo, ref AFPathToken part)
        {
            bool hasType = false;
            AFPathFilterType filterType = AFPathFilterType.Index;
            string value = null;

            StringBuilder sb = new StringBuilder();
            bool done = false;
            char ch;
            while (!done && (ch = parseInfo.Next()) != char.MinValue)
            {
                switch (ch)
                {
                    case '@':
                        hasType = true;
                        sb.Append(ch);
                        break;
                    case '=':
                        // An '=' without a preceding '@' is not a valid filter.
                        if (hasType == false)
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");
                        filterType = GetFilterType(sb.ToString());
                        // The value stops only at ']', so it may contain ';', '[' or '\', and it
                        // may be quoted.
                        value = ParseStringValue(parseInfo, new char[] { ']' });
                        if (!parseInfo.IsNext(']'))
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");
                        done = true;
                        break;
                    case ']':
                        value = sb.ToString();
                        done = true;
                        break;
                    default:
                        sb.Append(ch);
                        break;
                }
            }

            // Type filters pass -1 as their index.
            if (filterType != AFPathFilterType.Index)
                part.AddFilter(filterType, value, -1);
            else
            {
                // If the path ends before ']' or '=', value is still null and Convert.ToInt32
                // returns 0, which the zero check rejects; non-numeric text throws
                // FormatException.
                int index = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                if (index == 0)
                    throw new ArgumentOutOfRangeException(AFPathFilterType.Index.ToString(), index, Properties.Resources.ERR_CANNOT_BE_ZERO);
                // Converts from the 1-based index in the path to the zero-based index stored in
                // the filter.
                part.AddFilter(AFPathFilterType.Index, null, index - 1);
            }
        }

        /// <summary>
        /// Reads a name and/or GUID for an AF token. "{guid}" optionally followed by ";name" makes
        /// the ID the key; "name" optionally followed by ";{guid}" keeps the name preferred. For
        /// example, "Pump;{guid}" sets both name and ID. Returns false only for "Word[", where the
        /// word becomes the identity; throws when neither a name nor an ID results.
        /// </summary>
        private static bool ParseNameId(AFParsePathInfo parseInfo, bool inBrackets = false)
        {
            if (parseInfo.IsNext('{'))
            {
                parseInfo.NameIsPreferred = false;
                parseInfo.ID = ParseGuid(parseInfo);  // { required
                if (parseInfo.IsNext(';'))
                    ParseName(parseInfo, inBrackets);
            }
            else
            {
                parseInfo.NameIsPreferred = true;

                // The return value of ParseName is true only for the "EnumerationSets[]" special
                // case, which has already set a system state set ID.
                bool nameWasFound =  ParseName(parseInfo, inBrackets);

                // Only reachable outside brackets, since ParseName throws on '[' when inside them.
                if (parseInfo.IsNext('['))
                {
                    parseInfo.Identity = GetIdentity(parseInfo.Name);
                    parseInfo.Name = null;
                    parseInfo.NameIsPreferred = false;
                    return false;
                }

                if (parseInfo.IsNext(';', '{'))
                {
                    Guid id = ParseGuid(parseInfo);
                    // A ";{guid}" suffix is consumed in every case but only stored when the
                    // EnumerationSets[] case has not already set the ID.
                    if (!nameWasFound)
                        parseInfo.ID = id;
                }
            }

            // Check if no name and no ID was found.
            if (string.IsNullOrEmpty(parseInfo.Name) && parseInfo.ID == Guid.Empty)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");

            return true;
        }

        /// <summary>
        /// Reads an AF name up to its end character. Inside brackets a following '[' is a brace
        /// mismatch. Outside brackets "[]" is allowed only after "EnumerationSets" (any case),
        /// which turns the token into the system state set addressed by its fixed ID with no name;
        /// any other "name[]" throws.
        /// </summary>
        private static bool ParseName(AFParsePathInfo parseInfo, bool inBrackets)
        {
            bool enumSetName = false;

            parseInfo.Name = ParseStringValue(parseInfo, (inBrackets ? NameEndChars_InBrackets : NameEndChars_All));
            if (inBrackets && parseInfo.IsNext('['))
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_PATH_BRACE_MISMATCH, parseInfo.Path));

            // This check runs before ParseNameId looks for '[', so "Elements[]" throws here
            // instead of being read as an identity word.
            if (!inBrackets && parseInfo.IsNext('[', ']'))
            {
                // check for System State set special case (EnumerationSets[])
                if (!string.Equals(parseInfo.Name, AFIdentity.EnumerationSets.ToString(), StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parseInfo.Path), "path");

                enumSetName = true;
                parseInfo.Identity = AFIdentity.EnumerationSets;
                parseInfo.ID = AFEnumerationSet.SYSTEM_STATESET_ID; // use SS ID to signal sys StateSet
                parseInfo.Name = null;
                parseInfo.NameIsPreferred = false;
            }

            return enumSetName;
        }

        /// <summary>
        /// Reads a value that may be quoted with ' or ". Quoted text ignores end characters and
        /// stops after the closing quote, which is consumed. Unquoted text stops at the first end
        /// character, which is pushed back for the caller. For example, "'O''Brien'" reads as
        /// O'Brien, and "Pump|Flow" reads Pump and leaves '|'. An unterminated quote reads to the
        /// end of the path.
        /// </summary>
        private static string ParseStringValue(AFParsePathInfo parseInfo, char[] endChars = null)
        {
            bool isQuoted = false;
            bool isQuoted2 = false;
            if (parseInfo.IsNext('\''))
                isQuoted = true;
            else if (parseInfo.IsNext('"'))
                isQuoted2 = true;

            StringBuilder sb = new StringBuilder();
            while (!parseInfo.IsEOF())
            {
                char ch = parseInfo.Next();

                if (isQuoted)
                {
                    // GetQuotedEscapedChar returns '\0' to mark the closing quote.
                    ch = GetQuotedEscapedChar(parseInfo, ch, '\'');
                    if (ch == char.MinValue)
                        break;
                }
                else if (isQuoted2)
                {
                    ch = GetQuotedEscapedChar(parseInfo, ch, '"');
                    if (ch == char.MinValue)
                        break;
                }
                else
                {
                    if ((endChars != null) && (MatchAny(ch, endChars)))
                    {
                        parseInfo.Push();
                        break;
                    }
                }

                sb.Append(ch);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Get the escaped character value. (Surrounded by quotes)
        /// </summary>
        /// <param name="parseInfo"></param>
        /// <param name="c"></param>
        /// <param name="endQuoteChar"></param>
        /// <returns></returns>
        private static char GetQuotedEscapedChar(AFParsePathInfo parseInfo, char c, char endQuoteChar)
        {
            // Inside quotes, a doubled quote stands for one literal quote and a single quote ends
            // the value. A backslash before ', ", * or ? yields that character alone; any other
            // backslash is kept as is, and the character after it is read on the next pass.
            if (c == endQuoteChar)
            {
                if (parseInfo.IsNext(endQuoteChar))
                    return endQuoteChar;
                return char.MinValue;
            }
            else if (c == '\\')
            {
                if (parseInfo.IsNext('\''))
                    return '\'';
                else if (parseInfo.IsNext('"'))
                    return '\"';
                else if (parseInfo.IsNext('*'))
                    return '*';
                else if (parseInfo.IsNext('?'))
                    return '?';
            }
            return c;
        }

        /// <summary>
        /// Linear scan of the small end-character arrays.
        /// </summary>
        private static bool MatchAny(char c, char[] matchChars)
        {
            foreach (char match in matchChars)
            {
                if (c == match)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects characters up to endChar, which is consumed unless leaveEndChar asks for it to
        /// be pushed back. Without an end character it reads to the end of the path. The boolean
        /// result of GuidTryParse is ignored and its out value is returned as is.
        /// </summary>
        private static Guid ParseGuid(AFParsePathInfo parseInfo, char endChar = '}', bool leaveEndChar = false)
        {
            StringBuilder sb = new StringBuilder();

            char ch;
            while ((ch = parseInfo.Next()) != char.MinValue)
            {
                if (ch == endChar)
                {
                    if (!leaveEndChar)
                        break;
                    parseInfo.Push();
                    break;
                }
                sb.Append(ch);
            }

            Guid guid;
            AFSupport.GuidTryParse(sb.ToString(), out guid);
            return guid;
        }

        /// <summary>
        /// Reads digits up to an end character, which is left for the caller, and converts them
        /// with the invariant culture. For example, "12;x" returns 12 with the cursor on ';'. Empty
        /// or non-numeric text throws FormatException, and out-of-range text throws
        /// OverflowException.
        /// </summary>
        private static int ParseInteger(AFParsePathInfo parseInfo, char[] endChars)
        {
            StringBuilder sb = new StringBuilder();

            char ch;
            while ((ch = parseInfo.Next()) != char.MinValue)
            {
                if (MatchAny(ch, endChars))
                {
                    parseInfo.Push();
                    break;
                }
                sb.Append(ch);
            }

            return Convert.ToInt32(sb.ToString(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Without a start object there is no default child, so Unknown is returned.
        /// </summary>
        private static AFIdentity NextDefaultChildIdentity(AFObject relativeFrom, AFIdentity preferredIdentity)
        {
            if (relativeFrom == null)
                return AFIdentity.Unknown;

            return NextDefaultChildIdentity(relativeFrom.Identity, relativeFrom, preferredIdentity);
        }

        /// <summary>
        /// Central table of the identity expected for a child of a given identity; at system,
        /// database and template level the caller's preference picks among collections. For
        /// example, Database with preference EventFrame gives EventFrames, Database with preference
        /// Attribute gives Elements, and PIServer gives PIPoint. Unknown means there is no default.
        /// </summary>
        private static AFIdentity NextDefaultChildIdentity(AFIdentity identity, AFObject relativeFrom, AFIdentity preferredIdentity)
        {
            switch(identity)
            {
                case AFIdentity.System:
                case AFIdentity.Systems:
                    // System children: a preference for a system-level collection selects it, and
                    // every other preference expects databases.
                    switch(preferredIdentity)
                    {
                        // Database system utility
                        case AFIdentity.UOMDatabase:
                            return AFIdentity.UOMDatabase;
                        // Primary database tests
                        case AFIdentity.AnalysisService:
                            return AFIdentity.AnalysisService;
                        case AFIdentity.Collective:
                            return AFIdentity.Collective;
                        case AFIdentity.Contact:
                            return AFIdentity.Contact;
                        case AFIdentity.Library:
                        case AFIdentity.Libraries:
                            return AFIdentity.Libraries;
                        case AFIdentity.NotificationContactTemplate:
                        case AFIdentity.NotificationContactTemplates:
                            return AFIdentity.NotificationContactTemplates;
                        case AFIdentity.PlugInAnalysisRule:
                        case AFIdentity.PlugInsAnalysisRule:
                            return AFIdentity.PlugInsAnalysisRule;
                        case AFIdentity.PlugInTimeRule:
                        case AFIdentity.PlugInsTimeRule:
                            return AFIdentity.PlugInsTimeRule;
                        case AFIdentity.PlugInDataReference:
                        case AFIdentity.PlugInsDataReference:
                            return AFIdentity.PlugInsDataReference;
                        case AFIdentity.PlugInDeliveryChannel:
                        case AFIdentity.PlugInsDeliveryChannel:
                            return AFIdentity.PlugInsDeliveryChannel;
                        case AFIdentity.SecurityIdentity:
                        case AFIdentity.SecurityIdentities:
                            return AFIdentity.SecurityIdentities;
                        case AFIdentity.SecurityMapping:
                        case AFIdentity.SecurityMappings:
                            return AFIdentity.SecurityMappings;
                        default:
                            return AFIdentity.Databases;
                    }
                case AFIdentity.PIServer:
                case AFIdentity.PIServers:
                    return AFIdentity.PIPoint;
                case AFIdentity.Collective: return AFIdentity.CollectiveMembers;
                case AFIdentity.UOMDatabase:
                case AFIdentity.UOMClass:
                case AFIdentity.UOMClasses:
                    return AFIdentity.UOMs;
                case AFIdentity.Database:
                case AFIdentity.Databases:
                    // Database children: each preference maps to the collection that holds it, and
                    // anything unlisted expects elements.
                    switch(preferredIdentity)
                    {
                        // Hierarchy
                        case AFIdentity.Analysis:
                        case AFIdentity.Analyses:
                            return AFIdentity.Elements;

                        case AFIdentity.AnalysisTemplate:
                        case AFIdentity.AnalysisTemplates:
                            return AFIdentity.AnalysisTemplates;

                        // Analysis
                        case AFIdentity.CategoriesAnalysis:
                        case AFIdentity.CategoryAnalysis:
                            return AFIdentity.CategoriesAnalysis;

                        case AFIdentity.AnalysisService:
                            return AFIdentity.AnalysisService;

                        // Attributes
                        case AFIdentity.AttributeTemplate:
                        case AFIdentity.AttributeTemplates:
                            return AFIdentity.ElementTemplates;

                        case AFIdentity.CategoriesAttribute:
                        case AFIdentity.CategoryAttribute:
                            return AFIdentity.CategoriesAttribute;

                        // BaseElement
                        case AFIdentity.Collective:
                            return AFIdentity.Collective;

                        case AFIdentity.CategoriesElement:
                        case AFIdentity.CategoryElement:
                            return AFIdentity.CategoriesElement;

                        // EnumerationSet
                        case AFIdentity.EnumerationSet:
                        case AFIdentity.EnumerationSets:
                            return AFIdentity.EnumerationSets;

                        // EventFrame
                        case AFIdentity.EventFrame:
                        case AFIdentity.EventFrames:
                            return AFIdentity.EventFrames;
                            
                        // Notifications
                        case AFIdentity.Notification:
                        case AFIdentity.Notifications:
                            return AFIdentity.Notifications;

                        // Notification rules also hang off elements, so the singular Element
                        // identity is expected here.
                        case AFIdentity.NotificationRule:
                        case AFIdentity.NotificationRules:
                            return AFIdentity.Element;
   
                        case AFIdentity.NotificationRuleTemplate:
                        case AFIdentity.NotificationRuleTemplates:
                            return AFIdentity.ElementTemplate;

                        case AFIdentity.CategoriesNotificationRule:
                        case AFIdentity.CategoryNotificationRule:
                            return AFIdentity.CategoriesNotificationRule;
                        
                        case AFIdentity.ElementTemplate:
                        case AFIdentity.ElementTemplates:
                        case AFIdentity.NotificationTemplate:
                            return AFIdentity.ElementTemplates;

                        // PlugIn
                        case AFIdentity.PlugInAnalysisRule:
                        case AFIdentity.PlugInsAnalysisRule:
                            return AFIdentity.PlugInsAnalysisRule;

                        case AFIdentity.PlugInDataReference:
                        case AFIdentity.PlugInsDataReference:
                            return AFIdentity.PlugInsDataReference;

                        case AFIdentity.PlugInDeliveryChannel:
                        case AFIdentity.PlugInsDeliveryChannel:
                            return AFIdentity.PlugInsDeliveryChannel;

                        case AFIdentity.PlugInTimeRule:
                        case AFIdentity.PlugInsTimeRule:
                            return AFIdentity.PlugInsTimeRule;

                        // ReferenceType
                        case AFIdentity.CategoryReferenceType:
                        case AFIdentity.CategoriesReferenceType:
                            return AFIdentity.CategoriesReferenceType;
                        
                        case AFIdentity.ReferenceType:
                        case AFIdentity.ReferenceTypes:
                            return AFIdentity.ReferenceTypes;
                        
                        // Table
                        case AFIdentity.CategoryTable:
                        case AFIdentity.CategoriesTable:
                            return AFIdentity.CategoriesTable;

                        case AFIdentity.Table:
                        case AFIdentity.Tables:
                            return AFIdentity.Tables;

                        // TableConnections
                        case AFIdentity.TableConnections:
                            return AFIdentity.TableConnections;

                        // Transfer
                        case AFIdentity.Transfer:
                            return AFIdentity.Transfer;

                        default:
                            return AFIdentity.Elements;
                    }                
                case AFIdentity.Layer:
                case AFIdentity.Layers:
                    return AFIdentity.Elements;
                case AFIdentity.ElementTemplate:
                case AFIdentity.ElementTemplates:
                case AFIdentity.NotificationTemplate:
                    // Template children: analysis templates, notification rule templates, or by
                    // default notification contacts.
                    switch (preferredIdentity)
                    {
                        case AFIdentity.AnalysisTemplate:
                        case AFIdentity.AnalysisTemplates:
                            return AFIdentity.AnalysisTemplate;

                        case AFIdentity.NotificationRuleTemplate:
                        case AFIdentity.NotificationRuleTemplates:
                            return AFIdentity.NotificationRuleTemplate;

                        default:
                            return AFIdentity.NotificationContacts;
                    }
                case AFIdentity.BaseElement:
                case AFIdentity.BaseElements:
                case AFIdentity.Element:
                case AFIdentity.Elements:
                case AFIdentity.Model: 
                    return AFIdentity.Elements;
                // The child of an analysis is a case.
                case AFIdentity.Analysis:
                case AFIdentity.Analyses:
                    return AFIdentity.Case;
                case AFIdentity.AnalysisRule:
                case AFIdentity.AnalysisRules:
                    return AFIdentity.AnalysisRules;
                case AFIdentity.Case:
                    return AFIdentity.Elements;
                case AFIdentity.Attribute:
                case AFIdentity.AttributeList:
                case AFIdentity.Attributes:
                    // From an attribute with an owning base element, the expected child is
                    // computed from that element's identity, for example Elements for an element
                    // or EventFrames for an event frame; otherwise base elements are expected.
                    if (relativeFrom != null)
                    {
                        AFAttribute attribute = relativeFrom as AFAttribute;
                        if (attribute != null)
                        {
                            AFBaseElement element = attribute.MyBaseElement;
                            if (element != null)
                                return NextDefaultChildIdentity(element.Identity, relativeFrom, preferredIdentity);
                        }
                    }
                    return AFIdentity.BaseElements;
                case AFIdentity.AttributeTemplate:
                case AFIdentity.AttributeTemplates:
                    return AFIdentity.ElementTemplates;
                case AFIdentity.EnumerationSet:
                case AFIdentity.EnumerationSets:
                    return AFIdentity.EnumerationValue;
                case AFIdentity.EventFrame:
                case AFIdentity.EventFrames:
                    return AFIdentity.EventFrames;
                case AFIdentity.Notification:
                case AFIdentity.Notifications:
                case AFIdentity.NotificationContact:
                case AFIdentity.NotificationContacts:
                case AFIdentity.NotificationContent:
                case AFIdentity.NotificationContents:
                    return AFIdentity.NotificationContacts;
                case AFIdentity.NotificationRule:
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.NotificationRuleTemplates:
                case AFIdentity.NotificationRules:
                case AFIdentity.NotificationRuleSubscriber:
                case AFIdentity.NotificationRuleSubscribers:
                    return AFIdentity.NotificationRuleSubscribers;
                case AFIdentity.NotificationContactTemplate:
                case AFIdentity.NotificationContactTemplates:
                    return AFIdentity.NotificationContactTemplates;
                case AFIdentity.PlugInAnalysisRule:
                case AFIdentity.PlugInsAnalysisRule:
                    return AFIdentity.PlugInsAnalysisRule;
                case AFIdentity.PlugInDeliveryChannel:
                case AFIdentity.PlugInsDeliveryChannel:
                    return AFIdentity.PlugInsDeliveryChannel;
                case AFIdentity.PlugInDataReference:
                case AFIdentity.PlugInsDataReference:
                    return AFIdentity.PlugInsDataReference;
                case AFIdentity.PlugInTimeRule:
                case AFIdentity.PlugInsTimeRule:
                    return AFIdentity.PlugInsTimeRule;
                case AFIdentity.Result:
                case AFIdentity.Results:
                    return AFIdentity.Adjustments;
                default:
                    return AFIdentity.Unknown;
            }
        }

        /// <summary>
        /// Resolve explicit identities.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">Thrown if input is not a valid AFIdentity string.</exception>
        private static AFIdentity GetIdentity(string input)
        {
            // Maps a word written before '[' to an identity. A few plural aliases map to fixed
            // values, some singular, such as "Cases" to Case and "PIPoints" to PIPoint. Everything
            // else goes through a case-insensitive Enum.Parse, which throws ArgumentException for
            // an unknown word and also accepts numeric text as the underlying value.
            if (AFSupport.StringCompare(input, "EnumerationValues", true))
                return AFIdentity.EnumerationValue;
            if (AFSupport.StringCompare(input, "StateSets", true))
                return AFIdentity.EnumerationSets;
            if (AFSupport.StringCompare(input, "Contacts", true))
                return AFIdentity.Contact;
            if (AFSupport.StringCompare(input, "Transfers", true))
                return AFIdentity.Transfer;
            if (AFSupport.StringCompare(input, "Cases", true))
                return AFIdentity.Case;
            if (AFSupport.StringCompare(input, "PIPoints", true))
                return AFIdentity.PIPoint;

            return (AFIdentity)Enum.Parse(typeof(AFIdentity), input, true);
        }

        /// <summary>
        /// Resolve filter type.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">Thrown if input is not a valid filter type string.</exception>
        private static AFPathFilterType GetFilterType(String input)
        {
            // The key includes the '@'; a type that is not in the dictionary throws.
            AFPathFilterType filterType;
            if (_filterDict.TryGetValue(input, out filterType))
                return filterType;

            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, input));
        }
        #endregion Internal Methods

        #region Internal Properties

        /// <summary>
        /// Query date that was specified.  If not specified then the value is set to AFTime.MinValue.
        /// </summary>
        public AFTime QueryDate { get; private set; }

        /// <summary>
        /// True for dynamic PI point attribute.
        /// </summary>
        public bool IsDynamicPIPoint { get; private set; }

        /// <summary>
        /// True to allow dynamic.
        /// </summary>
        private bool AllowDynamic { get; set; }

        /// <summary>
        /// True to return found items.
        /// </summary>
        private bool ReturnFoundItems { get; set; }

        /// <summary>
        /// The data reference configuration for a pi point.
        /// </summary>
        public string ConfigString { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Find an AF object based upon a full AF path.
        /// </summary>
        /// <param name="preferredIdentity">AF Identity to use when parsing ambiguous names.</param>
        /// <param name="path">The full AF path to the destination object.</param>
        /// <param name="relativeFrom">The relative object from which the path is based.</param>
        /// <returns>The found AF object, which may be null.</returns>
        /// <exception cref="System.ArgumentException">Thrown if path is invalid.</exception>
        public static AFObject FindObject(AFIdentity preferredIdentity, string path, AFObject relativeFrom, AFTime? queryDate = null)
        {
            // Parses with the given preference, with dynamic attributes off and no found-item
            // tracking, then resolves; parse errors reach the caller.
            return FindObject(Parse(path, relativeFrom, queryDate, false, false, preferredIdentity));
        }

        public static AFKeyedResults<string, T> FindObjectsByPaths<T>(IEnumerable<string> paths, AFObject relativeFrom) where T : AFObject, IAFNamedObject
        {
            // A null relativeFrom is allowed and lets the defaults apply, while a deleted one is
            // rejected.
            if (relativeFrom != null)
                AFObject.CheckNullOrDeleted("relativeFrom", relativeFrom);

            if (paths == null)
                throw new ArgumentNullException("paths");

            // Only elements, event frames and attributes may defer to bulk load, and only
            // attributes allow dynamic PI point or dynamic attribute paths; any other T parses
            // with preference Unknown and resolves one path at a time.
            bool bulkLoadEnabled = false;
            bool allowDynamic = false;
            AFIdentity preferredIdentity = AFIdentity.Unknown;
            Type type = typeof(T);
            if (type == typeof(AFElement))
            {
                bulkLoadEnabled = true;
                preferredIdentity = AFIdentity.Element;
            }
            else if (type == typeof(AFEventFrame))
            {
                bulkLoadEnabled = true;
                preferredIdentity = AFIdentity.EventFrame;
            }
            else if (type == typeof(AFAttribute))
            {
                bulkLoadEnabled = true;                
                allowDynamic = true;
                preferredIdentity = AFIdentity.Attribute;
            }

            AFKeyedResults<string, T> results = new AFKeyedResults<string, T>();
            Dictionary<AFDatabase, List<AFPath>> bulkPaths = null;
            if (bulkLoadEnabled)
                bulkPaths = new Dictionary<AFDatabase, List<AFPath>>();

            // Filled by the first path that bulk-loads from below an element and reused unchanged
            // for the later paths in this batch.
            string parentPath = null;
            int parentPathDepth = 0;

            AFDatabase relativeDatabase = null;
            if (relativeFrom != null)
                relativeDatabase = relativeFrom.MyDatabase;
            List<AFPath> piPointPaths = null;

            foreach (string path in paths)
            {
                // Null or empty strings produce neither a result nor an error.
                AFPath afPath = null;
                try
                {
                    // Skip empty or null paths
                    if (string.IsNullOrEmpty(path))
                        continue;

                    afPath = Parse(path, relativeFrom, null, allowDynamic: allowDynamic, returnFoundItems: false, preferredIdentity: preferredIdentity);

                    // Save dynamic paths for processing at the end.
                    if (afPath.IsDynamicPIPoint)
                    {
                        if (piPointPaths == null)
                            piPointPaths = new List<AFPath>();
                        piPointPaths.Add(afPath);
                        continue;
                    }
                    
                    // A null result with BulkLoadPath set means the path was deferred; FindObject
                    // has already set its RelativeFrom to the database.
                    AFObject item = FindObject(afPath, null, bulkLoadEnabled, AFExcludedOption.UseGlobalSetting, ref parentPath, ref parentPathDepth);
                    if (bulkLoadEnabled && (item == null) && (!string.IsNullOrEmpty(afPath.BulkLoadPath)))
                    {
                        AFDatabase db = afPath.RelativeFrom as AFDatabase;

                        List<AFPath> bulkdPath;
                        // Deferred paths are grouped per database so each database gets its own
                        // bulk requests.
                        if (!bulkPaths.TryGetValue(db, out bulkdPath))
                        {
                            bulkdPath = new List<AFPath>();
                            bulkPaths.Add(db, bulkdPath);
                        }
                        bulkdPath.Add(afPath);
                    }
                    else
                    {
                        // For attributes, a found element stands for its default attribute, and a
                        // path that found nothing may still become a dynamic attribute built from
                        // the raw string; a failure there just leaves the item null.
                        if (preferredIdentity == AFIdentity.Attribute)
                        {
                            AFBaseElement baseElement = item as AFBaseElement;
                            if (baseElement != null)
                                item = baseElement.DefaultAttribute as T;
                            else if ((item == null) && allowDynamic && !string.IsNullOrEmpty(path))
                            {
                                try
                                {
                                    if (AFAttribute.LooksLikeDynamicAttribute(path))
                                        item = new AFAttribute(relativeDatabase: relativeDatabase, dynamicPath: path);
                                }
                                catch
                                {
                                    item = null;
                                }
                            }
                        }

                        // Results are keyed by the caller's string; an item of the wrong type is
                        // reported as not found.
                        T attributeObject = item as T;
                        if (attributeObject != null)
                            results.AddResult(AFObject.NonNullString(path), attributeObject);
                        else
                            afPath.AddPathNotFoundError(results, relativeFrom);
                    }

                }
                catch (Exception ex)
                {
                    AFObject from = null;
                    if (afPath != null)
                        from = afPath.RelativeFrom;

                    // Any exception becomes a per-path error; AddError also attaches PI server and
                    // PI system errors where they apply.
                    AddError(results, from, AFObject.NonNullString(path), ex);
                }
            }

            if (piPointPaths != null)
            {
                // The lookup's result and error dictionaries are keyed by AFPath.Path, which holds
                // the untrimmed caller string.
                var piPoints = PIPoint.FindParsedPIPoints(piPointPaths);
                IDictionary<string, PIPoint> piPointResults = piPoints.Results;
                IDictionary<string, Exception> piPointErrors = piPoints.Errors;
                foreach (AFPath path in piPointPaths)
                {
                    PIPoint piPoint;
                    if (piPointResults.TryGetValue(path.Path, out piPoint))
                    {
                        if (piPoint != null)
                            results.AddResult(path.Path, (new AFAttribute(relativeDatabase, piPoint, path.ConfigString)) as T);
                        else  // Should not happen
                            AddPathNotFoundError(results, relativeFrom, path.Path, null, null, "PIPoint");
                    }
                    else
                    {
                        Exception ex;
                        if (piPointErrors.TryGetValue(path.Path, out ex))
                            AddError(results, null, path.Path, ex);
                        else // Should not happen
                            AddPathNotFoundError(results, relativeFrom, path.Path, null, null, "PIPoint");
                    }
                }

                // Server-level failures are copied together with the set of paths each one
                // affected.
                if (piPoints.PIServerErrorsWithItems.Count > 0)
                {
                    foreach (var error in piPoints.PIServerErrorsWithItems)
                        results.AddPIServerError(error.Key, error.Value.Key, error.Value.Value);
                }
            }


            if (bulkPaths == null)
                return results;

            // Per database, at most one element request and one event frame request are built;
            // with an attribute preference each request also loads attributes. A deferred path
            // whose identity and preference do not match either request is reported as not found.
            foreach (var item in bulkPaths)
            {
                AFDatabase database = item.Key;

                AFBulkLoadItem elementAndAttributeItems = null;
                AFBulkLoadItem eventFrameAttributeItems = null;

                foreach (AFPath path in item.Value)
                {
                    if (((path.BulkLoadIdentity == AFIdentity.EventFrame) || (path.BulkLoadIdentity == AFIdentity.EventFrames)) &&
                        ((preferredIdentity == AFIdentity.EventFrame) || (preferredIdentity == AFIdentity.Attribute)))
                    {
                        if (eventFrameAttributeItems == null)
                            eventFrameAttributeItems = new AFBulkLoadItem(database, AFIdentity.EventFrame, (preferredIdentity == AFIdentity.Attribute));
                        eventFrameAttributeItems.Add(path);
                    }
                    else if (((path.BulkLoadIdentity == AFIdentity.Element) || (path.BulkLoadIdentity == AFIdentity.Elements)) &&
                             ((preferredIdentity == AFIdentity.Element) || (preferredIdentity == AFIdentity.Attribute)))
                    {
                        if (elementAndAttributeItems == null)
                            elementAndAttributeItems = new AFBulkLoadItem(database, AFIdentity.Element, (preferredIdentity == AFIdentity.Attribute));
                        elementAndAttributeItems.Add(path);
                    }
                    else
                        path.AddPathNotFoundError(results, relativeFrom);
                }

                // Element requests run before event frame requests for each database.
                if (elementAndAttributeItems != null)
                    elementAndAttributeItems.GetObjects(results, relativeFrom);
                if (eventFrameAttributeItems != null)
                    eventFrameAttributeItems.GetObjects(results, relativeFrom);
            }

            return results;
        }

        /// <summary>
        /// Create single path from the path string.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="relativeFrom"></param>
        /// <param name="queryDate"></param>
        /// <param name="allowDynamic"></param>
        /// <param name="returnFoundItems"></param>
        /// <param name="preferredIdentity"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">Thrown if path is invalid.</exception>
        public static AFPath Parse(
            string path,
            AFObject relativeFrom = null,
            AFTime? queryDate = null,
            bool allowDynamic = false,
            bool returnFoundItems = false,
            AFIdentity preferredIdentity = AFIdentity.Attribute)
        {
            // The AFPath keeps the untrimmed text as Path, so results and messages use the
            // caller's string; only the trimmed copy is parsed.
            AFPath pathResult = new AFPath(path, relativeFrom, queryDate, allowDynamic, returnFoundItems);
            path = AFSupport.TrimString(path);

            // An empty or blank path means the start object itself, stored as a single "." token.
            if (string.IsNullOrEmpty(path))
            {
                // Empty path means just to use the relative from object itself.
                if (relativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");

                pathResult.AddToken(new AFPathToken(relativeFrom.Identity, ".", null, nameIsPreferred: false, attributeIsPreferred: false));
                return pathResult;
            }

            // A trailing separator is rejected; for example, "Pump\" and "Pump|" both throw.
            if (path.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) || path.EndsWith("|", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");

            try
            {
                // With dynamic paths allowed the PI point forms are tried first, and a match
                // returns without AF parsing.
                if (allowDynamic)
                {
                    if (ParseDynamicPIPointAttribute(pathResult))
                        return pathResult;
                }

                // The cursor works on the trimmed text; ParsePathStart either emits the first
                // token or leaves it for ParsePathPart.
                AFParsePathInfo parseInfo = new AFParsePathInfo(path, relativeFrom, preferredIdentity);

                // Parse the start of the path.
                if (!ParsePathStart(pathResult, parseInfo))
                    ParsePathPart(pathResult, parseInfo);

                // Parse the remaining path, if any.
                char ch;
                // Each remaining segment must start with a separator. For example,
                // "\\Srv\Db\Pump|Flow" with preference Attribute yields Systems "Srv", then
                // Databases "Db" (the default child of Systems), Elements "Pump", and after '|'
                // Attributes "Flow".
                while ((ch = parseInfo.Next()) != char.MinValue)
                {
                    switch (ch)
                    {
                        case '\\':
                            // Check to see if parsing a relative path, and the next token is declared not to be an attribute.
                            if (parseInfo.SetNextIsNotAttribute())
                                pathResult.AddToken(parseInfo.NewPart(selfIsDefault: false));
                            else
                                ParsePathPart(pathResult, parseInfo);
                            break;
                        case '|':
                            // When using '|' declare all the following tokens will be attributes.
                            parseInfo.SetNextIsAttribute();
                            ParsePathPart(pathResult, parseInfo);
                            break;
                        // Any other character means a name ended on something that is not a
                        // separator; for example, in "Pump;x" the ';' lands here and the path is
                        // rejected.
                        default:
                            // We expect to process a token at the end of the path, and we didn't.
                            if (allowDynamic)
                            {
                                // With dynamic paths allowed, text that looks like a dynamic
                                // attribute returns here as is instead of failing.
                                if (AFAttribute.LooksLikeDynamicAttribute(pathResult.Path))
                                    return pathResult;
                            }

                            // Not expecting premature end, use the whole path in message, not the parseInfo path.
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");
                    }
                }
            }
            catch (Exception ex)
            {
                // Check to see if should try to parse again.
                if (!allowDynamic || !AFAttribute.LooksLikeDynamicAttribute(pathResult.Path))
                {
                    // Since parse has failed write an exception error
                    if (AFETWTrace.IsCacheDetailEnabled)
                        TraceEnd(pathResult.TraceStart(false));
                    if (AFETWTrace.IsErrorEnabled)
                        AFETWTrace.WriteError(ex);
                    // Rethrows unless dynamic paths are allowed and the text looks like a dynamic
                    // attribute; in that case the tokens are cleared so FindObject builds a
                    // dynamic attribute from the raw string.
                    throw;
                }

                // Remove all parts when allowing dynamic path expressions.
                pathResult.ClearTokens();
            }

            return pathResult;
        }

        /// <summary>
        /// Find the PI server referenced by the path.
        /// </summary>
        /// <param name="path">The AF path to use to locate the PI server.</param>
        /// <returns>The referenced PI server.</returns>
        public static PIServer FindPIServer(AFPath path)
        {
            // Check to see if trace is enabled for final logging message.
            AFETWTraceBuffer buffer = null;
            // Peeks at the first token and resolves it only when it is PI server level. A missing
            // start object falls back to the default PI server, then to the default PI system.
            // FindSubObject consumes the token and leaves RelativeFrom on the server; any other
            // first token gives null.
            if (AFETWTrace.IsCacheDetailEnabled)
                buffer = path.TraceStart(false);

            PIServer server = null;
            if (path.HasTokens)
            {
                AFPathToken pathToken = path.GetNextToken();

                // Always need a PIServers token identity or to explicitly seek a PIServer from the path.
                if (pathToken.Identity == AFIdentity.PIServer ||
                    pathToken.Identity == AFIdentity.PIServers)
                {
                    if (path.RelativeFrom == null)
                        path.RelativeFrom = PISystemsManager.DefaultPIServer;
                    if (path.RelativeFrom == null)
                        path.RelativeFrom = PISystemsManager.DefaultPISystem;
                    server = FindSubObject(buffer, path) as PIServer;
                }
            }

            // If cache detail tracing is enabled, write the final action message.
            if (buffer != null)
                TraceEnd(buffer);
            
            return server;
        }

        /// <summary>
        /// Find the item or items as described in the path object input.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <param name="parent">The parent object to use for a '..' reference.</param>
        /// <param name="excludedOption">Option for handling excluded attributes.</param>
        /// <returns>The resolved AF object or null.</returns>
        public static AFObject FindObject(AFPath path, AFObject parent = null, AFExcludedOption excludedOption = AFExcludedOption.UseGlobalSetting)
        {
            string preParentPath = null;
            int preParentPathDepth = 0;
            return FindObject(path, parent, false, excludedOption, ref preParentPath, ref preParentPathDepth);
        }

        /// <summary>
        /// Find the item or items as described in the path object input.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <param name="parent">The parent object to use for a '..' reference.</param>
        /// <param name="enableBulkLoad">True to allow the path to be deferred for bulk load.</param>
        /// <param name="excludedOption">Option for handling excluded attributes.</param>
        /// <returns>The resolved AF object or null.</returns>
        private static AFObject FindObject(AFPath path, AFObject parent, bool enableBulkLoad, AFExcludedOption excludedOption, 
            ref string parentPath, ref int parentPathDepth)
        {
            // Check to see if trace is enabled for final logging message.
            AFETWTraceBuffer buffer = null;
            // Resolves the tokens front to back, moving RelativeFrom along; this is where
            // bulk-load deferral happens when enabled. Returns null both when nothing is found and
            // when the path was deferred.
            if (AFETWTrace.IsCacheDetailEnabled)
                buffer = path.TraceStart(enableBulkLoad);

            // No tokens means Parse cleared them for a dynamic path; a dynamic attribute is built
            // from the raw string, and a failure is only traced.
            if (!path.HasTokens)
            {
                AFAttribute dynamicAttribute = null;
                if (path.AllowDynamic && !string.IsNullOrEmpty(path.Path))
                {
                    string dynamicPath = path.Path;
                    if (AFAttribute.LooksLikeDynamicAttribute(dynamicPath))
                    {
                        try
                        {
                            dynamicAttribute = new AFAttribute(relativeDatabase: path.RelativeFrom != null ? path.RelativeFrom.MyDatabase : null, dynamicPath: dynamicPath);
                            path.SetFoundItems(buffer, dynamicAttribute);
                        }
                        catch (Exception ex)
                        {
                            if (buffer != null)
                                buffer.AppendError(ex);
                        }
                    }
                }

                // If cache detail tracing is enabled, write the final action message.
                if (buffer != null)
                    TraceEnd(buffer);
                return dynamicAttribute;
            }

            // Decides whether every match must be tracked instead of only the first one. That is
            // the case when a filtered token follows a wildcard filter, when a token has several
            // filters, or when a wildcard filter also has an index. For example,
            // "Elements[@Name=P*]\Elements[@Name=V*]" searches every P* match for V*.
            if (!path.ReturnFoundItems)
            {
                // Determine if need to bulk load
                bool wildCardFound = false;
                foreach (var pathTest in path.Tokens)
                {
                    if (pathTest.Filters.Count > 0)
                    {
                        if (wildCardFound)
                        {
                            path.ReturnFoundItems = true;
                            break;
                        }
                        else if (pathTest.Filters.Count > 1)
                        {
                            path.ReturnFoundItems = true;
                            break;
                        }
                        else
                        {
                            AFPathFilter filter = pathTest.Filters[0];
                            if (AFSearch.IsAFPattern(filter.Expression, false))
                            {
                                wildCardFound = true;
                                if (filter.HasIndex)
                                {
                                    path.ReturnFoundItems = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Peeks without removing; each branch below consumes tokens through FindSubObject.
            AFPathToken pathToken = path.GetNextToken();

            if ((pathToken.Identity == AFIdentity.PIServer) ||
                (pathToken.Identity == AFIdentity.PIServers))
            {
                try
                {
                    // A missing server, or a path that ends at the server, returns at once;
                    // otherwise the server becomes the start object for the point token. An
                    // exception here is only traced.
                    PIServer pi = AFPath.FindPIServer(path);
                    if (!path.HasTokens || pi == null)
                    {
                        // If cache detail tracing is enabled, write the final action message.
                        if (buffer != null)
                            TraceEnd(buffer);
                        return pi;
                    }

                    path.RelativeFrom = pi;

                }
                catch (Exception ex)
                {
                    if (buffer != null)
                        buffer.AppendError(ex);
                }

                pathToken = path.GetNextToken();
            }
            
            // A PI point token is looked up through the batched PI point search with this single
            // path, and the first value found becomes a dynamic attribute with no database.
            if (pathToken.Identity == AFIdentity.PIPoint)
            {
                AFAttribute dynamicAttribute = null;

                path.FoundItems = null;
                try
                {
                    var piPoints = PIPoint.FindParsedPIPoints(new AFPath[] { path });
                    IDictionary<string, PIPoint> results = piPoints.Results;
                    if (results != null)
                    {
                        IEnumerator<PIPoint> result = results.Values.GetEnumerator();
                        if (result.MoveNext())
                        {
                            PIPoint piPoint = result.Current;
                            if (piPoint != null)
                            {
                                dynamicAttribute = new AFAttribute((AFDatabase)null, piPoint, path.ConfigString);
                                path.SetFoundItems(buffer, dynamicAttribute);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (buffer != null)
                        buffer.AppendError(ex);
                }

                // If cache detail tracing is enabled, write the final action message.
                if (buffer != null)
                    TraceEnd(buffer);

                return dynamicAttribute;
            }
            
            PISystem system = null;
            
            // An explicit system token is resolved first; a missing system, or a path that ends
            // there, returns the system or null.
            if ((pathToken.Identity == AFIdentity.System) ||
                (pathToken.Identity == AFIdentity.Systems))
            {
                if (path.RelativeFrom == null)
                    path.RelativeFrom = PISystemsManager.DefaultPISystem;
                system = FindSubObject(buffer, path, null, AFExcludedOption.UseGlobalSetting) as PISystem;
                if (!path.HasTokens || system == null)
                {
                    // If cache detail tracing is enabled, write the final action message.
                    if (buffer != null)
                        TraceEnd(buffer);

                    return system;
                }
                pathToken = path.GetNextToken();
            }
            else
            {
                // Without a system token, the start object's PI system is used, or the default one
                // when there is no start object. PI-side objects with no PI system of their own,
                // such as attributes, PI servers and PI state sets or their values, fall back to
                // the default PI system.
                system = (path.RelativeFrom != null) ? path.RelativeFrom.PISystem : PISystemsManager.DefaultPISystem;
                if (system == null && path.RelativeFrom != null)
                {
                    switch (path.RelativeFrom.Identity)
                    {
                        case AFIdentity.Attribute:
                        case AFIdentity.PIServer:
                            system = PISystemsManager.DefaultPISystem;
                            break;
                        case AFIdentity.EnumerationSet:
                            AFEnumerationSet enumSet = path.RelativeFrom as AFEnumerationSet;
                            if ((enumSet != null) && (enumSet.IsPIStateSet))
                                system = PISystemsManager.DefaultPISystem;
                            break;
                        case AFIdentity.EnumerationValue:
                            AFEnumerationValue enumValue = path.RelativeFrom as AFEnumerationValue;
                            if ((enumValue != null) && (enumValue.IsPIStateSetValue))
                                system = PISystemsManager.DefaultPISystem;
                            break;
                    }
                }
            }

            // Nothing further can be resolved without a PI system, so the path is rejected and the
            // error traced.
            if (system == null)
            {
                Exception getPISystemError = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path.Path), "path");
                if (buffer != null)
                    TraceEnd(buffer, getPISystemError);
                else if (AFETWTrace.IsErrorEnabled)
                    AFETWTrace.WriteError(getPISystemError);
                throw getPISystemError;
            }

            AFDatabase db = null;
            // An explicit UOMDatabase token is resolved from the system; bulk load is then
            // switched off, and a missing UOM database is an error.
            if (pathToken.Identity == AFIdentity.UOMDatabase)
            {
                if (path.RelativeFrom == null)
                    path.RelativeFrom = system;
                UOMDatabase uomDb = FindSubObject(buffer, path, null, AFExcludedOption.UseGlobalSetting) as UOMDatabase;
                if (!path.HasTokens || system == null)
                {
                    // If cache detail tracing is enabled, write the final action message.
                    if (buffer != null)
                        TraceEnd(buffer);

                    return uomDb;
                }

                // Bulk load doesn't handle UOM databases yet, disable.
                enableBulkLoad = false;

                pathToken = path.GetNextToken();
                if (uomDb == null)
                {
                    Exception getUOMDbError = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path.Path), "path");
                    if (buffer != null)
                        TraceEnd(buffer, getUOMDbError);
                    else if (AFETWTrace.IsErrorEnabled)
                        AFETWTrace.WriteError(getUOMDbError);
                    throw getUOMDbError;
                }
            }
            else if (pathToken.Identity == NextDefaultChildIdentity(AFIdentity.UOMDatabase, path.RelativeFrom, AFIdentity.Unknown))
            {
                UOMDatabase uomDb =
                    object.Equals(system, path.RelativeFrom) || path.RelativeFrom == null ? 
                                    system.UOMDatabase : path.RelativeFrom.MyUOMDatabase;
                if (uomDb == null)
                {
                    Exception getUOMDbError = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path.Path), "path");
                    if (buffer != null)
                        TraceEnd(buffer, getUOMDbError);
                    else if (AFETWTrace.IsErrorEnabled)
                        AFETWTrace.WriteError(getUOMDbError);
                    throw getUOMDbError;
                }

                // Bulk load doesn't handle UOM databases yet, disable.
                enableBulkLoad = false;

                path.RelativeFrom = uomDb;
            }
            else if (pathToken.Identity == AFIdentity.Database ||
                     pathToken.Identity == AFIdentity.Databases)
            {
                // "." and "[.]" database tokens are consumed here without a search: they resolve
                // to the system's default database, or to the start object's database when the
                // start object is not the system.
                if (string.Equals(pathToken.Name, "[.]", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(pathToken.Name, ".", StringComparison.OrdinalIgnoreCase))
                {   
                    pathToken = path.GetNextToken(false);
                    db = object.Equals(system, path.RelativeFrom) || path.RelativeFrom == null ? 
                            system.DefaultDatabase : path.RelativeFrom.MyDatabase;
                    path.SetFoundItems(buffer, pathToken, db);
                }
                else
                {
                    if (path.RelativeFrom == null)
                        path.RelativeFrom = system;
                    // A named database is searched under the system; FindSubObject consumes the
                    // token.
                    db = FindSubObject(buffer, path, null, AFExcludedOption.UseGlobalSetting) as AFDatabase;
                }
				
                if (!path.HasTokens || system == null)
                {
                    // If cache detail tracing is enabled, write the final action message.
                    if (buffer != null)
                        TraceEnd(buffer);

                    return db;
                }
                pathToken = path.GetNextToken();
            }
            else if (object.Equals(system, path.RelativeFrom))
            {
                // do NOT allow bulk load if current is the PISystem object
                enableBulkLoad = false;
                db = system.DefaultDatabase;
            }
            else
            {
                db = (path.RelativeFrom == null) ? system.DefaultDatabase : path.RelativeFrom.MyDatabase;
            }

            // Check for bulk load
            if (enableBulkLoad && pathToken.SupportsBulkLoad() &&
                db != null)
            {
                int depth = 0;
                StringBuilder bulkPath = new StringBuilder();

                if (path.RelativeFrom == null)
                    path.RelativeFrom = db;

                // From below an element, the element's path within the database is prefixed, and
                // parentPathDepth counts its segments; for example, "Plant\Area" gives depth 2.
                if (!(path.RelativeFrom is AFDatabase) && path.RelativeFrom.MyBaseElement != null)
                {
                    if (parentPath == null)
                    {
                        parentPath = path.RelativeFrom.MyBaseElement.GetPath(AFEncodeType.ShortName, db);
                        parentPathDepth = 1;
                        for (int iPath = 0; iPath < parentPath.Length; iPath++)
                        {
                            if (parentPath[iPath].Equals('\\'))
                                parentPathDepth++;
                        }
                    }
                    bulkPath.Append(parentPath);
                    bulkPath.Append('\\');
                    depth = parentPathDepth;
                }

                int maxDepth;
                int maxLength;
                pathToken.GetMaxBulkLoadPath(system, out maxDepth, out maxLength);

                AFIdentity baseIdentity = pathToken.BulkIdentity;

                int tokenIndex = 0;
                do
                {
                    // The run stops at the system's maximum depth or length, or at a token that
                    // cannot be bulk-loaded.
                    if (depth >= maxDepth || !pathToken.SupportsBulkLoad() ||
                        bulkPath.Length + pathToken.Name.Length > maxLength)
                        break;

                    if (tokenIndex > 0)
                        bulkPath.Append('\\');

                    bulkPath.Append(pathToken.Name);
                    depth++;

                    if (++tokenIndex >= path.TokenCount)
                    {
                        // -1 marks that every token was taken into the bulk path.
                        tokenIndex = -1;
                        break;
                    }

                    pathToken = path.Tokens[tokenIndex];
                }
                while (pathToken.BulkIdentity == baseIdentity);

                if (bulkPath.Length > 0)
                {
                    // Bulk load chunk found, update path as remaning unprocessed path and complete.
                    path.RelativeFrom = db;
                    path.FoundItems = null;
                    path.BulkLoadPath = bulkPath.ToString();
                    path.BulkLoadIdentity = baseIdentity;
                    path.BulkLoadDepth = depth;
                    path.PathTokenIndex = tokenIndex;

                    if (buffer != null)
                    {
                        path.TraceHeader(buffer, "BulkLoad ", enableBulkLoad);
                        TraceEnd(buffer);
                    }

                    return null;
                }
            }

            // Picks the start object when there is none: system-level collections start from the
            // PI system, the system state set (known by its ID) from the PI system, and everything
            // else from the database.
            if (path.RelativeFrom == null)
            {
                switch (pathToken.Identity)
                {
                    case AFIdentity.System:
                    case AFIdentity.Systems:
                    case AFIdentity.UOMDatabase:
                    case AFIdentity.UOM:
                    case AFIdentity.UOMs:
                    case AFIdentity.UOMBaseClass:
                    case AFIdentity.UOMBaseClasses:
                    case AFIdentity.UOMClass:
                    case AFIdentity.UOMClasses:
                    case AFIdentity.Database:
                    case AFIdentity.Databases:
                    case AFIdentity.Library:
                    case AFIdentity.Libraries:
                    case AFIdentity.NotificationContactTemplate:
                    case AFIdentity.NotificationContactTemplates:
                    case AFIdentity.PlugInAnalysisRule:
                    case AFIdentity.PlugInsAnalysisRule:
                    case AFIdentity.PlugInTimeRule:
                    case AFIdentity.PlugInsTimeRule:
                    case AFIdentity.PlugInDataReference:
                    case AFIdentity.PlugInsDataReference:
                    case AFIdentity.PlugInDeliveryChannel:
                    case AFIdentity.PlugInsDeliveryChannel:
                    case AFIdentity.Collective:
                    case AFIdentity.CollectiveMember:
                    case AFIdentity.CollectiveMembers:
                    case AFIdentity.PIServer:
                    case AFIdentity.PIServers:
                    case AFIdentity.SecurityIdentity:
                    case AFIdentity.SecurityIdentities:
                    case AFIdentity.SecurityMapping:
                    case AFIdentity.SecurityMappings:
                    case AFIdentity.AnalysisService:
                    case AFIdentity.UOMGroup:
                    case AFIdentity.UOMGroups:
                        path.RelativeFrom = system;
                        break;
                    case AFIdentity.EnumerationSet:
                    case AFIdentity.EnumerationSets:
                        if (AFEnumerationSet.IsSystemStateSet(pathToken.ID))
                            path.RelativeFrom = system;
                        else
                            path.RelativeFrom = db;
                        break;
                    default:
                        path.RelativeFrom = db;
                        break;
                }       
            }

            AFObject obj = null;
            // Each pass consumes one token and moves RelativeFrom to what was found, so a null
            // result ends the walk. When pathToken is attribute-preferred, a copy made before the
            // search retries the same token at the start object's default child identity; for
            // example, a name not found as an attribute of an element is retried as a child
            // element.
            while (path.RelativeFrom != null && path.HasTokens)
            {
                AFPath retryAttributePath = null;
                if (pathToken.AttributeIsPreferred && path.HasTokens)
                {
                    retryAttributePath = new AFPath(path);
                }

                obj = FindSubObject(buffer, path, parent, excludedOption);

                if ((obj == null) && (retryAttributePath != null))
                {
                    pathToken = retryAttributePath.GetNextToken();
                    pathToken.Identity = AFPath.NextDefaultChildIdentity(retryAttributePath.RelativeFrom, AFIdentity.Unknown);
                    // The changed token is written back into the copy's list, since GetNextToken
                    // returned it by value.
                    retryAttributePath.SetNextToken(pathToken);

                    if (buffer != null)
                        retryAttributePath.TraceHeader(buffer, "Retry ", enableBulkLoad);

                    obj = FindSubObject(buffer, retryAttributePath, parent, excludedOption);
                    path.RelativeFrom = obj;
                    path.FoundItems = retryAttributePath.FoundItems;
                }

                // The caller's parent only applies to the first token's ".." reference.
                parent = null;
            }

            // When tracking is on but no list was built, the final object becomes a one-item list.
            if (path.ReturnFoundItems && (path.FoundItems == null))
                path.SetFoundItems(obj);

            // If cache detail tracing is enabled, write the final action message.
            if (buffer != null)
                TraceEnd(buffer);

            return obj;
        }

        /// <summary>
        /// Find the item or items as described in the path object input.
        /// </summary>
        /// <param name="buffer">The buffer for trace.</param>
        /// <param name="path">The path to find.</param>
        /// <param name="parent">The parent object to use for a '..' reference.</param>
        /// <param name="excludedOption">Option for handling excluded attributes.</param>
        /// <returns>The resolved AF object or null.</returns>
        private static AFObject FindSubObject(AFETWTraceBuffer buffer, AFPath path, AFObject parent = null,
            AFExcludedOption excludedOption = AFExcludedOption.UseGlobalSetting)
        {
            // Consumes the next token. Without tracked matches it searches from RelativeFrom;
            // otherwise it searches from each tracked match, merges all sub-matches into the new
            // list and returns the first non-null one. RelativeFrom becomes the result even when
            // that is null.
            AFPathToken part = path.GetNextToken(false);

            AFObject found = null;
            if (!path.ReturnFoundItems || (path.FoundItems == null || path.FoundItems.Count <= 0))
            {
                IList<AFObject> foundItems = null;
                found = FindSingleSubObject(ref part, path.RelativeFrom, path.QueryDate, parent, path.ReturnFoundItems, excludedOption, out foundItems);
                if (buffer != null)
                    TraceFoundObject(buffer, part, path.ReturnFoundItems, found, foundItems, path.RelativeFrom);

                if (path.ReturnFoundItems)
                    path.FoundItems = foundItems;
            }
            else
            {
                if (buffer != null)
                    TraceFoundObjectStart(buffer, part);
                List<AFObject> foundItems = new List<AFObject>();
                foreach (AFObject item in path.FoundItems)
                {
                    IList<AFObject> subFoundItems;
                    AFObject subFound = FindSingleSubObject(ref part, item, path.QueryDate, parent, true, excludedOption, out subFoundItems);
                    if (buffer != null)
                        TraceFoundObjectItem(buffer, path.ReturnFoundItems, subFound, subFoundItems, item);
                    if (found == null)
                        found = subFound;
                    if (subFoundItems != null)
                        foundItems.AddRange(subFoundItems);
                }
                path.FoundItems = foundItems;
            }

            path.RelativeFrom = found;
            return found;
        }
        
        /// <summary>
        /// Find a AF object from a path token.
        /// </summary>
        /// <param name="part">The AF path part to parse.</param>
        /// <param name="relativeFrom">The AF object to start at.</param>
        /// <param name="queryDate"></param>
        /// <param name="returnFoundItems"></param>
        /// <param name="foundItems">The AF object found</param>
        /// <returns></returns>
        private static AFObject FindSingleSubObject(ref AFPathToken part, AFObject relativeFrom, AFTime queryDate,
            AFObject parent,
            bool returnFoundItems, AFExcludedOption excludedOption, out IList<AFObject> foundItems)
        {
            // Tries cheap lookups first: ".." for the parent, "." and "[.]" for self references,
            // and an ID-only lookup. Only when these find nothing does it ask the start object's
            // children, or the systems collection when there is no start object.
            foundItems = null;
            AFObject found = null;

            // Try to find immediately when a named object (name/ID) when identity is explicit.
            if (part.IsNameOrID)
            {
                // Special case for '..' token.
                if (part.Name == "..")
                {
                    // ".." prefers the parent supplied by the caller and otherwise asks the start
                    // object; an excluded attribute is hidden unless the global setting shows
                    // excluded attributes.
                    found = parent;
                    if (found == null)
                        found = relativeFrom?.FindParentObject();

                    if (!AFGlobalSettings.ShowExcludedAttributes)
                    {
                        AFAttribute attrib = found as AFAttribute;
                        if ((attrib != null) && (attrib.IsExcluded))
                            found = null;
                    }
                    if (returnFoundItems)
                        AFCollection.AddFoundItem(found, ref foundItems);
                    return found;
                }
                else if (part.Identity == AFIdentity.Unknown)
                    part.Identity = NextDefaultChildIdentity(relativeFrom, AFIdentity.Unknown);

                // Special case for referring to the current item using '.' or '[.]'
                if (string.Equals(part.Name, ".", StringComparison.OrdinalIgnoreCase))
                {
                    AFAttribute attribute = relativeFrom as AFAttribute;
                    AFAttributeTemplate attributeTemplate = relativeFrom as AFAttributeTemplate;
                    bool bSearchAttribute = false;

                    switch (part.Identity)
                    {
                        case AFIdentity.System:
                        case AFIdentity.Systems:
                            if ((relativeFrom != null) && (relativeFrom.PISystem != null))
                                found = relativeFrom.PISystem;
                            break;
                        case AFIdentity.Database:
                        case AFIdentity.Databases:
                            if ((relativeFrom != null) && (relativeFrom.MyDatabase != null))
                                found = relativeFrom.MyDatabase;
                            break;
                        case AFIdentity.BaseElement:
                        case AFIdentity.BaseElements:
                        case AFIdentity.Case:
                        case AFIdentity.Element:
                        case AFIdentity.Elements:
                        case AFIdentity.Model:
                        case AFIdentity.Notification:
                        case AFIdentity.Transfer:
                        case AFIdentity.EventFrame:
                        case AFIdentity.EventFrames:
                            if ((relativeFrom != null) && (relativeFrom.MyBaseElement != null))
                                found = relativeFrom.MyBaseElement;
                            break;
                        case AFIdentity.Attribute:
                        case AFIdentity.Attributes:
                            bSearchAttribute = true;
                            if ((attribute != null) && ((AFGlobalSettings.ShowExcludedAttributes) || (!attribute.IsExcluded)))
                                found = attribute;
                            else if ((relativeFrom != null) && (relativeFrom.MyBaseElement != null) &&
                                     (relativeFrom.MyBaseElement.DefaultAttribute != null) && ((AFGlobalSettings.ShowExcludedAttributes) || (!relativeFrom.MyBaseElement.DefaultAttribute.IsExcluded)))
                                found = relativeFrom.MyBaseElement.DefaultAttribute;
                            break;
                        case AFIdentity.ElementTemplate:
                        case AFIdentity.ElementTemplates:
                            if ((relativeFrom != null) && (relativeFrom.MyElementTemplate != null))
                                found = relativeFrom.MyElementTemplate;
                            break;
                        case AFIdentity.AttributeTemplate:
                        case AFIdentity.AttributeTemplates:
                            bSearchAttribute = true;
                            if (attributeTemplate != null)
                                found = attributeTemplate;
                            else if ((relativeFrom != null) && (relativeFrom.MyElementTemplate != null))
                                found = relativeFrom.MyElementTemplate.FindDefaultAttribute();
                            break;
                    }

                    // Attribute-level "." never falls back to the start object, so it returns null
                    // when there is no attribute or default attribute.
                    if (!bSearchAttribute && found == null && (AFGlobalSettings.ShowExcludedAttributes || attribute == null || !attribute.IsExcluded))
                        found = relativeFrom;
                    
                    if (returnFoundItems)
                        AFCollection.AddFoundItem(found, ref foundItems);
                    return found;
                }

                // Check for general object reference which then allows look across all possible database objects.
                if (string.Equals(part.Name, "[.]", StringComparison.OrdinalIgnoreCase))
                {
                    switch (part.Identity)
                    {
                        case AFIdentity.System:
                        case AFIdentity.Systems:
                            if (relativeFrom?.PISystem != null)
                                found = relativeFrom.PISystem;
                            else
                                found = PISystemsManager.DefaultPISystem;
                            break;

                        case AFIdentity.Database:
                        case AFIdentity.Databases:
                            if (relativeFrom?.MyDatabase != null)
                                found = relativeFrom.MyDatabase;
                            break;

                        case AFIdentity.Element:
                        case AFIdentity.Elements:
                            // From an event frame, or one of its attributes: its primary referenced element.
                            if (relativeFrom?.MyBaseElement is AFEventFrame eventFrame)
                                found = eventFrame.PrimaryReferencedElement;
                            break;

                        case AFIdentity.PIServer:
                        case AFIdentity.PIServers:
                            if (relativeFrom is PIServer servers)
                                found = servers;
                            break;
                    }

                    if (found != null)
                    {
                        if (returnFoundItems)
                            AFCollection.AddFoundItem(found, ref foundItems);
                        return found;
                    }
                }

                // Check for ID before name, and if name then prefer the name.
                if (string.IsNullOrEmpty(part.Name) && part.ID != Guid.Empty)
                {
                    // Check for ID already in collection.
                    found = AFObject.FindObjectByID(relativeFrom, part.Identity, part.ID, Guid.Empty, queryDate, true);
                    if (found != null)
                    {
                        // Has AF object with matching ID.
                        if ((relativeFrom != null) && (relativeFrom.MyDatabase != null) &&
                            ((AFObject)found.MyDatabase != (AFObject)relativeFrom.MyDatabase) && !AFEnumerationSet.IsSystemStateSet(found))
                            found = null;
                    }
                }
            }

            // Not found yet, do expansive search.
            if (found == null)
            {
                // The general search passes the token by reference, so the child lookup can update
                // it. With no start object, only a systems-level token can be searched; anything
                // else throws.
                if (relativeFrom != null)
                    found = relativeFrom.FindChildObjects(ref part, false, returnFoundItems, out foundItems, excludedOption: excludedOption);
                else
                {
                    if (part.Identity == AFIdentity.Systems)
                        found = FindItemsInSystemsCollection(ref part, relativeFrom, returnFoundItems, out foundItems);
                    else
                        throw new InvalidOperationException(Properties.Resources.ERR_AFSYSTEM_NOT_DEFINED);
                }
            }

            // Always ensure the queryDate.
            AFDatabase db = found as AFDatabase;
            // A database found at a different query date is re-fetched at the path's date, so
            // later tokens see the same version.
            if (db != null && (db.QueryDate != queryDate))
                found = db.FindDatabase(queryDate, false);

            if (returnFoundItems && (foundItems == null))
                AFCollection.AddFoundItem(found, ref foundItems);

            return found;
        }

        internal static bool IsDefaultCollection(AFCollection collection)
        {
            // Reports whether a collection holds the children a path would expect by default under
            // its parent. Attributes and attribute templates map to their own child collections,
            // and other parents use the default-child table with no preference.
            if (collection != null && collection.ParentObject != null)
            {
                AFIdentity identity;
                if (collection.ParentObject is AFAttribute)
                    identity = AFIdentity.Attributes;
                else if (collection.ParentObject is AFAttributeTemplate)
                    identity = AFIdentity.AttributeTemplates;
                else
                    identity = NextDefaultChildIdentity(
                        collection.ParentObject.Identity, collection.ParentObject,
                        AFIdentity.Unknown);

                return collection.Identity == identity;
            }

            return false;
        }

        /// <summary>
        /// Look for the PI System in the systems collection.
        /// </summary>
        /// <param name="pathToken"></param>
        /// <param name="relativeFrom"></param>
        /// <param name="returnFoundItems"></param>
        /// <param name="foundItems"></param>
        /// <returns></returns>
        internal static PISystem FindItemsInSystemsCollection(ref AFPathToken pathToken, AFObject relativeFrom,
            bool returnFoundItems, out IList<AFObject> foundItems)
        {
            // Check for direct hit, when asking for the name or ID of a PISystem.
            if (pathToken.IsNameOrID)
            {
                // A name or ID asks the provider directly; otherwise the known PI systems are
                // listed and each filter narrows that list in turn.
                foundItems = null;
                PISystem systemFound = AFPath.FindItemInSystemsCollection(ref pathToken, relativeFrom);
                if (returnFoundItems)
                    AFCollection.AddFoundItem(systemFound, ref foundItems);
                return systemFound;
            }

            IList<PISystem> items;
            if (relativeFrom != null && relativeFrom.PISystem != null)
            {
                if (relativeFrom.PISystem.SystemProvider.IsShared)
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_OperationNotPermittedInSharedMode, "FindItemsInSystemsCollection"));
                items = new PISystems(relativeFrom.PISystem.ParentCollection);
            }
            else
                items = new PISystems();

            for (int filterIndex = 0; filterIndex < pathToken.Filters.Count; filterIndex++)
            {
                AFPathFilter filter = pathToken.Filters[filterIndex];
                // Description filters compare the whole description case-insensitively; every
                // other filter type goes through the shared collection filter.
                if (filter.Type == AFPathFilterType.Description)
                {
                    items = filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
                        fi => AFSupport.StringCompare(fi.Description, filter.Expression, true));
                }
                else 
                {
                    items = AFCollection<PISystem>.DefaultFindItemsInCollection(AFIdentity.Contact, items, ref pathToken, filter, returnFoundItems);
                }
            }

            return AFCollection<PISystem>.AddFoundItems(items, returnFoundItems, out foundItems);
        }

        /// <summary>
        /// Find a specific PI system share.
        /// </summary>
        /// <param name="pathToken"></param>
        /// <param name="relativeFrom"></param>
        /// <returns></returns>
        private static PISystem FindItemInSystemsCollection(ref AFPathToken pathToken, AFObject relativeFrom)
        {
            // Lookup order: "[.]" and "." give the start object's PI system or the provider's
            // default, then a preferred name, then the ID, then a non-preferred name. For example,
            // "{guid};Srv" has no preferred name, so the ID is tried before "Srv".
            IPISystemProvider systemProvider;
            if (relativeFrom != null && relativeFrom.PISystem != null)
                systemProvider = relativeFrom.PISystem.SystemProvider;
            else
                systemProvider = PISystemProvider.Default;

            PISystem system = null;

            // Return the relative PI system if '.' is the name of the PISystem
            if (string.Equals(pathToken.Name, "[.]", StringComparison.OrdinalIgnoreCase))
                system = relativeFrom != null ? relativeFrom.PISystem : systemProvider.DefaultPISystem;
            else if (string.Equals(pathToken.Name, ".", StringComparison.OrdinalIgnoreCase))
                system = relativeFrom != null ? relativeFrom.PISystem : systemProvider.DefaultPISystem;
            else if (pathToken.NameIsPreferred && !string.IsNullOrEmpty(pathToken.Name))
                system = systemProvider[pathToken.Name];

            if (system == null && pathToken.ID != Guid.Empty)
                system = systemProvider[pathToken.ID];

            if (system == null && !pathToken.NameIsPreferred && !string.IsNullOrEmpty(pathToken.Name))
                system = systemProvider[pathToken.Name];

            return system;
        }

        /// <summary>
        /// Find PI servers in the collection.
        /// </summary>
        /// <param name="pathToken"></param>
        /// <param name="relativeFrom"></param>
        /// <param name="returnFoundItems"></param>
        /// <param name="foundItems"></param>
        /// <returns></returns>
        internal static PIServer FindPIServersInCollection(ref AFPathToken pathToken, AFObject relativeFrom,
            bool returnFoundItems, out IList<AFObject> foundItems)
        {
            // Check for direct hit, when asking for the name or ID of a PIServer
            if (pathToken.IsNameOrID)
            {
                foundItems = null;
                PIServer serverFound = AFPath.FindPIServerInCollection(ref pathToken, relativeFrom);
                if (returnFoundItems)
                    AFCollection.AddFoundItem(serverFound, ref foundItems);
                return serverFound;
            }

            // Listing PI servers is refused in shared mode; the server list comes from the start
            // object when it is a PI system.
            if (relativeFrom?.PISystem.SystemProvider.IsShared == true)
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_OperationNotPermittedInSharedMode, "FindPIServersInCollection"));

            IList<PIServer> items = PIServers.GetPIServers(relativeFrom as PISystem);

            for (int filterIndex = 0; filterIndex < pathToken.Filters.Count; filterIndex++)
            {
                AFPathFilter filter = pathToken.Filters[filterIndex];
                items = AFCollection<PIServer>.DefaultFindItemsInCollection(AFIdentity.PIServer, items, ref pathToken, filter, returnFoundItems);
            }

            return AFCollection<PIServer>.AddFoundItems(items, returnFoundItems, out foundItems);
        }

        /// <summary>
        /// Find specific PI servers in the collection.
        /// </summary>
        /// <param name="pathToken"></param>
        /// <param name="relativeFrom"></param>
        /// <returns></returns>
        private static PIServer FindPIServerInCollection(ref AFPathToken pathToken, AFObject relativeFrom)
        {
            PIServer server = null;
            // The server provider comes from the start object when it is a PI system, otherwise
            // from the default system provider.
            IPIServerProvider serverProvider = ((relativeFrom as PISystem)?.SystemProvider ?? PISystemProvider.Default).PIServerProvider;

            // "[.]" is the provider's default PI server, while "." is the start object when it is
            // a PI server; the name and ID order then follows FindItemInSystemsCollection.
            if (string.Equals(pathToken.Name, "[.]", StringComparison.OrdinalIgnoreCase))
            {
                server = serverProvider.DefaultPIServer;
            }
            else if (string.Equals(pathToken.Name, ".", StringComparison.OrdinalIgnoreCase) && relativeFrom != null)
            {
                server = relativeFrom as PIServer;
            }
            
            if (server == null && pathToken.NameIsPreferred && !string.IsNullOrEmpty(pathToken.Name))
                server = serverProvider[pathToken.Name];

            if (server == null && pathToken.ID != Guid.Empty)
                server = serverProvider[pathToken.ID];

            if (server == null && !pathToken.NameIsPreferred && !string.IsNullOrEmpty(pathToken.Name))
                server = serverProvider[pathToken.Name];

            return server;
        }

        #endregion Public Methods

        #region Internal Constructors

        /// <summary>
        /// Builds a path from existing tokens, copying the list so later consumption does not touch
        /// the caller's list. No string is stored, so Path is rebuilt from the tokens when first
        /// read. Without an explicit query date the date comes from relativeFrom.
        /// </summary>
        public AFPath(IList<AFPathToken> pathTokens, AFObject relativeFrom, AFTime? queryDate, bool allowDynamic, bool returnFoundItems)
        {
            AllowDynamic = allowDynamic;
            ReturnFoundItems = returnFoundItems;

            if (queryDate != null)
                QueryDate = queryDate.Value;
            else
                QueryDate = AFVersion.GetQueryDate(relativeFrom);

            RelativeFrom = relativeFrom;
            Tokens = new List<AFPathToken>(pathTokens);
        }

        /// <summary>
        /// Constructor to create an instance of an AFPath object.
        /// </summary>
        /// <param name="path">The string value of an AF path to parse into tokens.</param>
        /// <param name="relativeFrom">The object from which the path is defined in reference.</param>
        /// <param name="queryDate"></param>
        /// <param name="allowDynamic"></param>
        /// <param name="returnFoundItems"></param>
        private AFPath(string path, AFObject relativeFrom, AFTime? queryDate, bool allowDynamic, bool returnFoundItems)
        {
            // A null string is stored as non-null, so the lazy rebuild in Path is not used for
            // parsed paths.
            Path = AFObject.NonNullString(path);
            AllowDynamic = allowDynamic;
            ReturnFoundItems = returnFoundItems;

            if (queryDate != null)
                QueryDate = queryDate.Value;
            else
                QueryDate = AFVersion.GetQueryDate(relativeFrom);

            RelativeFrom = relativeFrom;
            Tokens = new List<AFPathToken>();
        }

        /// <summary>
        /// Clone an AFPath object.
        /// </summary>
        /// <param name="origItem"></param>
        private AFPath(AFPath origItem)
        {
            // The copy carries the start object and the bulk-load state and gets its own token
            // list; FoundItems, LastToken and TokensRemoved are left unset on the copy.
            Path = origItem.Path;
            AllowDynamic = origItem.AllowDynamic;
            ReturnFoundItems = origItem.ReturnFoundItems;
            QueryDate = origItem.QueryDate;
            RelativeFrom = origItem.RelativeFrom;
            BulkLoadPath = origItem.BulkLoadPath;
            BulkLoadIdentity = origItem.BulkLoadIdentity;
            BulkLoadDepth = origItem.BulkLoadDepth;
            PathTokenIndex = origItem.PathTokenIndex;

            Tokens = new List<AFPathToken>(origItem.Tokens);
        }

        /// <summary>
        /// Create a copy of an AFPath object.
        /// </summary>
        /// <param name="origItem"></param>
        /// <returns></returns>
        public static AFPath CopyPath(AFPath origItem)
        {
            return new AFPath(origItem);
        }

        #endregion Internal Constructors

        #region Internal Properties

        /// <summary>
        /// Built from the tokens on first read and then cached, so the value no longer changes as
        /// tokens are consumed; TraceHeader rebuilds it separately after a bulk removal.
        /// </summary>
        public string Path
        {
            get
            {
                // Lazy load path on first use.
                if (_path == null)
                {
                    // Recreate the original path string from the tokens.
                    _path = AFObject.NonNullString(BuildPath());
                }

                return _path;
            }
            private set
            {
                _path = value;
            }
        }

        /// <summary>
        /// Build the path string from the tokens.
        /// </summary>
        /// <returns>A path based upon the tokens.</returns>
        private string BuildPath()
        {
            // Rebuilds a path string: "\\" before a first token at system or PI server level, '|'
            // before attribute tokens and '\' before every other later token. If each ToPathString
            // returns the bare name, tokens Systems Srv, Databases Db, Elements Pump and
            // Attributes Flow give "\\Srv\Db\Pump|Flow".
            bool first = true;
            StringBuilder pathBuilder = new StringBuilder();
            foreach (AFPathToken token in Tokens)
            {
                if (first)
                {
                    first = false;
                    if ((token.Identity == AFIdentity.System) ||
                        (token.Identity == AFIdentity.Systems) ||
                        (token.Identity == AFIdentity.PIServer) ||
                        (token.Identity == AFIdentity.PIServers))
                        pathBuilder.Append(@"\\");
                }
                else if ((token.Identity == AFIdentity.Attributes) || (token.Identity == AFIdentity.Attribute))
                    pathBuilder.Append('|');
                else
                    pathBuilder.Append(@"\");
                pathBuilder.Append(token.ToPathString());
            }
            return pathBuilder.ToString();
        }

        #endregion Internal Properties

        #region Private Properties

        internal bool HasTokens
        {
            get { return Tokens.Count > 0; }
        }

        private bool TokensRemoved
        {
            get;
            set;
        }

        /// <summary>
        /// Token count.
        /// </summary>
        internal int TokenCount
        {
            get { return Tokens.Count; }
        }

        /// <summary>
        /// Path tokens.
        /// </summary>
        private List<AFPathToken> Tokens { get; set; }

        /// <summary>
        /// Last token returned by GetNextToken().
        /// </summary>
        public AFPathToken LastToken { get; private set; }

        #endregion

        #region Private Methods

        internal void AddToken(AFPathToken token)
        {
            Tokens.Add(token);
        }

        /// <summary>
        /// Clear the list of path tokens.
        /// </summary>
        internal void ClearTokens()
        {
            Tokens.Clear();
        }

        /// <summary>
        /// Return and remove the next token from the list.
        /// </summary>
        /// <param name="peek">Whether to leave the token in the collection, or to remove it before returning.</param>
        /// <returns>The next token.</returns>
        internal AFPathToken GetNextToken(bool peek = true)
        {
            // By default this only peeks; with peek false it removes the token and records it as
            // LastToken for not-found messages. An empty list throws from the indexer, so callers
            // check HasTokens first.
            if (peek)
                return Tokens[0];

            LastToken = Tokens[0];
            Tokens.RemoveAt(0);
            return LastToken;
        }

        /// <summary>
        /// Return IEnumerable of path tokens.
        /// </summary>
        internal IEnumerable<AFPathToken> GetTokens()
        {
            return Tokens ?? Enumerable.Empty<AFPathToken>();
        }

        /// <summary>
        /// Set the next token in list.
        /// </summary>
        /// <param name="token"></param>
        private void SetNextToken(AFPathToken token)
        {
            // Replaces the front token in place; used when a retry changes the token's identity.
            Tokens[0] = token;
        }

        /// <summary>
        /// Remove a number of previous tokens.
        /// </summary>
        internal void TokensRemoveRange()
        {
            // Drops the tokens already covered by a bulk load, PathTokenIndex of them, and records
            // the last one for not-found messages; PathTokenIndex must be at least 1.
            // TokensRemoved makes trace headers rebuild the path from what remains.
            TokensRemoved = true;
            LastToken = Tokens[PathTokenIndex - 1];
            Tokens.RemoveRange(0, PathTokenIndex);
        }

        /// <summary>
        ///  Set the found item and write trace.
        /// </summary>
        private void SetFoundItems(AFETWTraceBuffer buffer, AFObject item)
        {
            // Traces the dynamic result under a synthetic attribute token named by the full path,
            // then makes it the current object.
            if (buffer != null)
                TraceFoundObject(buffer, new AFPathToken(AFIdentity.Attribute, Path, null, false, false), ReturnFoundItems, item, null, RelativeFrom);
            SetFoundItems(item);
            RelativeFrom = item;
        }

        /// <summary>
        ///  Set the found item and write trace.
        /// </summary>
        private void SetFoundItems(AFETWTraceBuffer buffer, AFPathToken part, AFObject item)
        {
            if (buffer != null)
                TraceFoundObject(buffer, part, ReturnFoundItems, item, null, RelativeFrom);
            SetFoundItems(item);
            RelativeFrom = item;
        }

        /// <summary>
        ///  Set the found item.
        /// </summary>
        private void SetFoundItems(AFObject item)
        {
            // A null item clears the list; a non-null item is stored as a one-item list only when
            // matches are being tracked.
            if (item == null)
            {
                FoundItems = null;
                return;
            }

            if (ReturnFoundItems)
            {
                IList<AFObject> foundItems = null;
                AFCollection.AddFoundItem(item, ref foundItems);
                FoundItems = foundItems;
            }
        }

        public void AddPathNotFoundError<T>(AFKeyedResults<string, T> results, AFObject relativeFrom)
        {
            // Names the last consumed token in the error, using its ID in braced "B" format when
            // it has no name. When the current object's PI system is not connected, a connection
            // error for this path is also added.
            if (LastToken != AFPathToken.Empty)
            {
                AFPathToken token = LastToken;
                string name = string.IsNullOrEmpty(token.Name) ? token.ID.ToString("B") : token.Name;
                AddPathNotFoundError(results, relativeFrom, this.Path, this.RelativeFrom, name, token.Identity.ToString());
            }
            else
                AddPathNotFoundError(results, relativeFrom, this.Path, this.RelativeFrom, null, null);

            if (this.RelativeFrom != null && this.RelativeFrom.PISystem != null && !this.RelativeFrom.PISystem.ConnectionInfo.IsConnected)
                results.AddPISystemError(this.RelativeFrom.PISystem, new CommunicationException(AFProxy.GetCannotConnectMessage(this.RelativeFrom.PISystem)),
                    new HashSet<string>(StringComparer.OrdinalIgnoreCase) { this.Path });
        }

        public static void AddPathNotFoundError<T>(AFKeyedResults<string, T> results, AFObject relativeFrom, string path, AFObject relativePathObject = null, string name = null, string type = null)
        {
            string message;
            // The message includes the start object's friendly name when there is one.
            if (relativeFrom == null)
                message = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_PATH_NOT_FOUND, path);
            else
                message = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_RELATIVE_PATH_NOT_FOUND, path, relativeFrom.FriendlyName(true, false));
            AddError(results, path, message, relativePathObject, name, type);
        }

        private static void AddError<T>(AFKeyedResults<string, T> results, string path, string message, AFObject relativeFrom = null, string name = null, string type = null)
        {
            AddError(results, relativeFrom, path, CreateKeyNotFoundException(message, relativeFrom, name, type));
        }

        public static void AddError<T>(AFKeyedResults<string, T> results, AFObject relativeFrom, string path, Exception ex)
        {
            // PI connection and PI exceptions are also recorded against their server, and
            // communication failures against the start object's PI system; each carries the
            // affected path.
            PIConnectionException connectionException = ex as PIConnectionException;
            if (connectionException != null)
            {
                if (connectionException.Server != null)
                    results.AddPIServerError(connectionException.Server, ex, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { path });
            }
            else
            {
                OSIsoft.AF.PI.PIException piException = ex as OSIsoft.AF.PI.PIException;
                if (piException != null)
                {
                    if (piException.Server != null)
                        results.AddPIServerError(piException.Server, ex, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { path });
                }
                else if (relativeFrom != null && ex is CommunicationException && relativeFrom.PISystem != null)
                {
                    results.AddPISystemError(relativeFrom.PISystem, ex, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { path });
                }
            }

            // Only the first error for a given path is kept.
            if (!results.Errors.ContainsKey(path))
                results.AddError(path, ex);
        }

        public static Exception CreateKeyNotFoundException(string message, AFObject relativeFrom = null, string name = null, string type = null)
        {
            string from = null;
            string fromType = null;
            if (relativeFrom != null)
            {
                // Records where the failed lookup started, so the exception's Data can show it.
                from = relativeFrom.GetPath();
                fromType = relativeFrom.Identity.ToString();
            }
            return CreateKeyNotFoundException(message, from, fromType, name, type);
        }

        public static Exception CreateKeyNotFoundException(string message, string from, string fromType = null, string name = null, string type = null)
        {
            // Only the details that were supplied are added to Data, under the keys From,
            // FromType, Name and Type.
            Exception notFound = new KeyNotFoundException(message);
            if (!string.IsNullOrEmpty(from))
                notFound.Data.Add("From", from);
            if (fromType != null)
                notFound.Data.Add("FromType", fromType);
            if (name != null)
                notFound.Data.Add("Name", name);
            if (type != null)
                notFound.Data.Add("Type", type);
            return notFound;
        }

        public override string ToString()
        {
            return Path;
        }

        /// <summary>
        /// Start a trace buffer with the path header.
        /// </summary>
        private AFETWTraceBuffer TraceStart(bool bulkLoad)
        {
            // The header is written first, so the buffer opens with the path, start object and
            // token list.
            AFETWTraceBuffer buffer = new AFETWTraceBuffer();
            TraceHeader(buffer, string.Empty, bulkLoad);
            return buffer;
        }

        /// <summary>
        /// Finish and flush the trace buffer.
        /// </summary>
        private static void TraceEnd(AFETWTraceBuffer buffer, Exception ex = null)
        {
            // A separator line closes each trace; with an error the buffer is flushed as an error
            // entry instead.
            buffer.AppendLine("******************************");
            if (ex == null)
            {
                buffer.Flush();
                return;
            }

            buffer.AppendError(ex);
            buffer.FlushError();
        }

        /// <summary>
        /// Write the path and its tokens to the trace buffer.
        /// </summary>
        private void TraceHeader(AFETWTraceBuffer buffer, string title, bool bulkLoad)
        {
            // After bulk removal the cached Path still shows the full string, so the remaining
            // tokens are rebuilt instead.
            string tracePath = TokensRemoved ? BuildPath() : Path;
            buffer.AppendLine(null);
            buffer.AppendLine("**** {0}Path '{1}' relative from {2}:", title, tracePath, AFETWTrace.Format(RelativeFrom));
            if (bulkLoad)
            {
                buffer.AppendLine("Bulk Load: Enabled");
                if (!string.IsNullOrEmpty(BulkLoadPath))
                {
                    buffer.AppendLine("Bulk Load Path: '{0}'", BulkLoadPath);
                    buffer.AppendLine("Bulk Load Identity: {0}'", BulkLoadIdentity);
                    buffer.AppendLine("Bulk Load Depth: {0}", BulkLoadDepth);
                    buffer.AppendLine("PathToken Index: {0}", PathTokenIndex);
                }
            }

            buffer.Indent();
            int tokenIndex = 0;
            // Lists each remaining token with its zero-based position in the list.
            foreach (AFPathToken token in Tokens)
                buffer.AppendLine("[{0}] {1}", tokenIndex++, token);
            buffer.Unindent();
            buffer.AppendLine(null);
        }

        private static void TraceFoundObject(AFETWTraceBuffer buffer, AFPathToken part, bool returnFoundItems, AFObject found, IList<AFObject> foundItems, AFObject relativeFrom)
        {
            TraceFoundObjectStart(buffer, part);
            TraceFoundObjectItem(buffer, returnFoundItems, found, foundItems, relativeFrom);
        }

        private static void TraceFoundObjectStart(AFETWTraceBuffer buffer, AFPathToken token)
        {
            buffer.AppendLine("**** PathToken: {0}", token);
        }

        private static void TraceFoundObjectItem(AFETWTraceBuffer buffer, bool returnFoundItems, AFObject found, IList<AFObject> foundItems, AFObject relativeFrom)
        {
            buffer.Indent();
            buffer.AppendLine("Relative from {0}:", AFETWTrace.Format(relativeFrom));
            // The single result is written when matches are not tracked; otherwise each tracked
            // match, or the single result when there is no list, is written one level deeper.
            if (!returnFoundItems)
                buffer.AppendLine("Found: {0}", AFETWTrace.Format(found));
            else if (foundItems == null)
            {
                buffer.Indent();
                buffer.AppendLine("Found: {0}", AFETWTrace.Format(found));
                buffer.Unindent();
            }
            else
            {
                buffer.Indent();
                foreach (AFObject item in foundItems)
                    buffer.AppendLine("Found: {0}", AFETWTrace.Format(item));
                buffer.Unindent();
            }
            buffer.Unindent();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The list of found items.
        /// </summary>
        public IList<AFObject> FoundItems { get; set; }

        /// <summary>
        /// The relative object from which to start searching.
        /// </summary>
        public AFObject RelativeFrom { get; set; }

        /// <summary>
        /// The path of objects to use in bulk load.
        /// </summary>
        public string BulkLoadPath { get; set; }

        /// <summary>
        /// The identity for the bulk load path.
        /// </summary>
        public AFIdentity BulkLoadIdentity { get; set; }

        /// <summary>
        /// Depth of the bulk load path.
        /// </summary>
        public int BulkLoadDepth { get; set; }

        /// <summary>
        /// The next token after bulk load.
        /// </summary>
        public int PathTokenIndex { get; set; }
        #endregion
    }
}
