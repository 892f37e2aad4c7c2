using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using OSIsoft.AF.Search;
using OSIsoft.PINotifications.UI;
using Xunit;

namespace NotificationsUI.Tests
{
    /// <summary>The notification rule editor's plain view models (067): trigger criteria tokens and the content example.</summary>
    public class RuleEditorViewModelTests
    {
        /// <summary>An interface whose members answer from a table by member name (null for the rest).</summary>
        private sealed class Stub : RealProxy
        {
            private readonly Dictionary<string, object> _answers;

            private Stub(Type type, Dictionary<string, object> answers) : base(type)
            {
                _answers = answers;
            }

            internal static T Of<T>(Dictionary<string, object> answers)
            {
                return (T)new Stub(typeof(T), answers).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object answer;
                _answers.TryGetValue(call.MethodName, out answer);
                return new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
            }
        }

        private sealed class RecordingAggregator : IEventAggregator
        {
            internal readonly List<object> Raised = new List<object>();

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
            tokens.Sort();
            Assert.Equal("Name,Template,Description", string.Join(",", tokens.Select(t => t.Token.Filter)));
        }

        [Fact]
        public void PickingAnotherTemplate_SwitchesEditingOffBeforeTheNewExampleGoesOut()
        {
            var aggregator = new RecordingAggregator();
            var database = Stub.Of<IANDatabase>(new Dictionary<string, object> { { "GetEventFrameTemplates", new List<EventFrameViewModel>() } });
            var system = Stub.Of<IPISystemExplorerContext>(new Dictionary<string, object> { { "get_EventAggregator", aggregator }, { "get_Database", database } });
            var selection = new EventFrameTemplateSelectionViewModel(system, new EventFrameContext());

            selection.SelectedEventFrameTemplate = new EventFrameViewModel { Name = "Batch", Id = Guid.NewGuid(), IsTemplate = true };

            Assert.Equal(new[] { typeof(ChangeIsEditingContentEventFrame), typeof(SetContentExampleEventFrame) }, aggregator.Raised.Select(m => m.GetType()));
        }
    }
}
