using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Search;
using OSIsoft.PINotifications.UI;
using Xunit;

namespace NotificationsUI.Tests
{
    /// <summary>The notification rule editor's plain view models (067): trigger criteria tokens and the content example.</summary>
    public class RuleEditorViewModelTests
    {
        [Fact]
        public void SortingTokens_PutsAnUnsupportedFilterAfterTheSupportedOnes()
        {
            var tokens = new List<SearchTokenViewModel>
            {
                new SearchTokenViewModel(new AFSearchFilterToken(AFSearchFilter.Description, "pump")),
                new SearchTokenViewModel(new AFSearchFilterToken(AFSearchFilter.Template, "Pump")),
                new SearchTokenViewModel(new AFSearchFilterToken(AFSearchFilter.Name, "P*")),
            };
            tokens.Sort();
            Assert.Equal("Name,Template,Description", string.Join(",", tokens.Select(t => t.Token.Filter)));
        }
    }
}
