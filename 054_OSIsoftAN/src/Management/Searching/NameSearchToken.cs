/*
 * Search token for names: passes the AF filter token and item type to ANSearchToken and reports a
 * localized display Name.
 */
using System.Runtime.Serialization;
using OSIsoft.AF.Search;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching
{
    [DataContract]
    internal class NameSearchToken : ANSearchToken
    {
        public NameSearchToken(AFSearchFilterToken searchToken, ANSearchItemType itemType) : base(searchToken, itemType) { }

        public override string Name => LocalizedResources.Search_NameTokenName;
    }
}
