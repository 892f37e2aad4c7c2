using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OSIsoft.AF.Search;
using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.UI;
using Xunit;

namespace NotificationsUI.Tests
{
    /// <summary>The notification rule editor's plain view models (067): trigger criteria tokens and the content example.</summary>
    public class RuleEditorViewModelTests
    {
        /// <summary>A database with no event frame templates (the selection loads them on creation).</summary>
        private sealed class EmptyDatabase
        {
            /// <summary>
            /// An empty list, so creating the selection view model loads no templates.
            /// </summary>
            public IReadOnlyList<EventFrameViewModel> GetEventFrameTemplates() { return new List<EventFrameViewModel>(); }
        }

        private sealed class RecordingAggregator : IEventAggregator
        {
            /// <summary>
            /// Messages from RaiseEvent and RaiseEventAsync alike, in the order they were raised.
            /// </summary>
            internal readonly List<object> Raised = new List<object>();

            /// <summary>
            /// Subscriptions are ignored and return null, so nothing reacts to the recorded
            /// messages.
            /// </summary>
            public IDisposable Subscribe<T>(Action<T> callback, ThreadOption threadOption, ReferenceStrength refStrength) { return null; }
            public IDisposable SubscribeTask<T>(Func<T, Task> callback, ThreadOption threadOption, ReferenceStrength refStrength) { return null; }
            public void RaiseEvent<T>(T message) { Raised.Add(message); }
            public Task RaiseEventAsync<T>(T message) { Raised.Add(message); return Task.FromResult(0); }
            public void RemoveAll(Type messageType) { }
        }

        [Fact]
        public void SortingTokens_PutsAnUnsupportedFilterAfterTheSupportedOnes()
        {
            var tokens = new List<SearchTokenViewModel>
            {
                new SearchTokenViewModel(new AFSearchFilterToken(AFSearchFilter.Description, "pump")),
                new SearchTokenViewModel(new AFSearchFilterToken(AFSearchFilter.Template, "Pump")),
                new SearchTokenViewModel(new AFSearchFilterToken(AFSearchFilter.Name, "P*")),
            };
            // List.Sort uses the tokens' own ordering; the expected result keeps Name before
            // Template and moves Description to the end.
            tokens.Sort();
            Assert.Equal("Name,Template,Description", string.Join(",", tokens.Select(t => t.Token.Filter)));
        }

        [Fact]
        public void PlugInToken_ShowsItsCriterion()
        {
            var token = new SearchTokenViewModel(new AFSearchFilterToken(AFSearchFilter.PlugIn, "PerformanceEquation"));
            Assert.Equal("PlugIn = PerformanceEquation", token.DisplayString);
        }

        [Fact]
        public void PickingAnotherTemplate_SwitchesEditingOffBeforeTheNewExampleGoesOut()
        {
            var aggregator = new RecordingAggregator();
            var database = DuckType.Create<IANDatabase>(new EmptyDatabase());
            var system = DuckType.Create<IPISystemExplorerContext>(new { EventAggregator = aggregator, Database = database });
            var selection = new EventFrameTemplateSelectionViewModel(system, new EventFrameContext());

            selection.SelectedEventFrameTemplate = new EventFrameViewModel { Name = "Batch", Id = Guid.NewGuid(), IsTemplate = true };

            // Exactly two messages: the editing switch first, then the new content example.
            Assert.Equal(new[] { typeof(ChangeIsEditingContentEventFrame), typeof(SetContentExampleEventFrame) }, aggregator.Raised.Select(m => m.GetType()));
        }
    }
}
