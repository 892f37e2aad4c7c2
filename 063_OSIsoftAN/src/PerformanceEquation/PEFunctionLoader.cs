/*
 * Builds the catalogue of built-in Performance Equation functions, grouped by category, from the
 * XML resource "Main" for a culture. The XML is parsed into PEFunction entries, skipping the check
 * function, and then put into groups by each function's categories. For a non-default culture, the
 * en-US list decides which functions appear; each one is swapped for the localized entry with the
 * same code when such an entry exists. Nothing is cached, so every call reads and parses the
 * resource again.
 */
using OSIsoft.AN.PerformanceEquation.BuiltinFunctions;
using OSIsoft.AN.PerformanceEquation.Parse;

using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using System.Xml;
using System.Xml.Linq;

namespace OSIsoft.AN.PerformanceEquation
{
    internal static class PEFunctionLoader
    {
        public static PEFunctionGroups GetFunctionsForDefaultCulture()
        {
            return FunctionGroupsFromFunctions(GetFunctionListForCulture(DefaultCulture));
        }

        public static PEFunctionGroups GetFunctionsForCulture(CultureInfo culture)
        {
            // The default list is always loaded because it fixes the set and order of functions,
            // whatever the culture.
            PEFunctions defaultFunctions = GetFunctionListForCulture(DefaultCulture);

            // CultureInfo has no == overload, so this is a reference check against the cached
            // GetCultureInfo instance. A separately constructed en-US culture goes to the other
            // branch, which parses the resource a second time.
            if (culture == DefaultCulture)
            {
                return FunctionGroupsFromFunctions(defaultFunctions);
            }
            else
            {
                PEFunctions localizedFunctions = GetFunctionListForCulture(culture);

                return FunctionGroupsFromFunctions(
                    // Backoff to default (en-US) if not localized yet
                    defaultFunctions.Select(f => localizedFunctions[f.Code] ?? f));
            }
        }

        private static PEFunctionGroups FunctionGroupsFromFunctions(IEnumerable<PEFunction> functions)
        {
            var groupNameToFunctionList = new Dictionary<string, List<PEFunction>>();

            foreach (PEFunction func in functions)
            {
                // A function listed under several categories is added to each group; for example,
                // categories {"Math","Time"} put it in both lists.
                foreach (string s in func.Categories)
                {
                    List<PEFunction> functionList = null;

                    // Within a group, functions keep the order in which they arrive from the
                    // function sequence.
                    if (groupNameToFunctionList.TryGetValue(s, out functionList) == true)
                    {
                        functionList.Add(func);
                    }
                    else
                    {
                        functionList = new List<PEFunction>();
                        functionList.Add(func);
                        groupNameToFunctionList.Add(s, functionList);
                    }
                }
            }

            return new PEFunctionGroups(groupNameToFunctionList.Select(c =>
                 new PEFunctionGroup(c.Key, c.Value)));
        }

        private static PEFunctions GetFunctionListForCulture(CultureInfo culture)
        {
            var xdoc = LoadXML(culture);

            if (xdoc != null)
            {
                return FunctionsFromDoc(xdoc);
            }
            else
            {
                // With no resource for the culture, the list is empty, so for a localized request
                // every function falls back to its default entry.
                return new PEFunctions(Enumerable.Empty<PEFunction>());
            }
        }

        private static XDocument LoadXML(CultureInfo culture)
        {
            // ResourceManager falls back through parent cultures to the neutral resources, so null
            // means no "Main" string was found anywhere on that chain.
            string docString = FunctionData.ResourceManager.GetString(@"Main", culture);
            if (docString == null)
            {
                return null;
            }

            // The resource text is re-encoded as UTF-8 bytes so it can be read through the reader
            // that ANDataIO supplies.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(docString)))
            {
                using (XmlReader reader = ANDataIO.GetXmlReader(ms))
                {
                    return XDocument.Load(reader);
                }
            }
        }

        private static PEFunctions FunctionsFromDoc(XDocument xdoc)
        {
            var list = new List<PEFunction>();

            foreach (XElement catNode in xdoc.Root.Elements("category"))
            {
                // Each category element needs a categoryName child; without one, Value is read on
                // null and a NullReferenceException is thrown.
                string catName = (catNode.Element("categoryName").Value);

                foreach (XElement funcEntry in catNode.Elements("function"))
                {
                    // The check function is skipped here and not added to the loaded function list.
                    int code = PELexClass.stringToToken(funcEntry.Element("functionData").Element("functionName").Value, true);
                    if (code == PELexClass.ID_CHECK_FUNCTION)
                    {
                        continue;
                    }

                    // The category passed in is the enclosing category element's name, and the
                    // function's own XML element goes along with it.
                    list.Add(new PEFunction(code, catName, funcEntry));
                }
            }

            return new PEFunctions(list);
        }

        private static readonly CultureInfo DefaultCulture = CultureInfo.GetCultureInfo("en-US");
    }
}
