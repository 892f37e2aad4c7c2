/*
 * Each test adds a database with a random-suffixed name to the shared server, builds an element
 * (and in two tests an event frame) with attribute values, checks them in, and asks a content
 * resolver to format one placeholder. A resolver is built by a ContentResolverBuilder loaded with
 * the standard assemblies, over a ContentObjectProvider holding the server, database, event frame
 * and element. A ContentEvaluationInfo picks the object by its content type Id, the attribute by
 * Name and the shown property by PropertyId. The last test checks the same link-format rule on
 * ANFormatSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AN.Notification.Content;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using OSIsoft.PINotifications.Internal.Extensions;
using Xunit;

namespace Notifications.Tests
{
    /// <summary>
    /// Content placeholders of a message resolved, as the service does for a triggered event, against an
    /// element and an event frame checked in on the asset-server stand-in.
    /// </summary>
    [Collection("Notifications")]
    public class PlaceholderTests
    {
        private readonly NotificationsFixture _fixture;

        public PlaceholderTests(NotificationsFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>The attribute property an editor offers under the placeholder's name.</summary>
        private static int PropertyOfPlaceholder(string placeholder)
        {
            // Looks through the public static fields of AttributeProperties for the one whose
            // ContentEditorPropertyAttribute Name equals the placeholder text. The ?. skips fields
            // without that attribute, and Single throws if no field or more than one field
            // matches.
            FieldInfo field = typeof(AttributeProperties).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Single(f => f.GetCustomAttribute<ContentEditorPropertyAttribute>()?.Name == placeholder);
            // The fields are static, so GetValue takes null as its target; the value is unboxed to
            // the property number that PropertyId expects.
            return (int)field.GetValue(null);
        }

        [Fact]
        public void EvaluationValuePlaceholderResolvesForTheElementAndTheEventFrame()
        {
            // A random suffix makes this database new on the shared server, so Reactor and
            // Overheat never clash with objects from other tests.
            AFDatabase db = _fixture.Server.Databases.Add("Plant-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            AFElement reactor = db.Elements.Add("Reactor");
            AFAttribute temperature = reactor.Attributes.Add("Temperature");
            temperature.Type = typeof(double);
            temperature.SetValue(new AFValue(71.5));
            var overheat = new AFEventFrame(db, "Overheat") { PrimaryReferencedElement = reactor };
            // The event frame starts one hour ago; the runtime info below uses this start time as
            // its TriggerTime.
            overheat.SetStartTime(new AFTime(DateTime.UtcNow.AddHours(-1)));
            AFAttribute peak = overheat.Attributes.Add("Peak");
            peak.Type = typeof(double);
            peak.SetValue(new AFValue(80.25));
            // CheckIn commits the element, the event frame and their attribute values before the
            // resolver reads them.
            db.CheckIn();

            var builder = new ContentResolverBuilder();
            ContentResolverBuilder.AddStandardAssemblies(builder);
            // The provider's arguments are the server, the database, null, the event frame and the
            // element; the content type Id below chooses between the element and the event frame.
            var provider = new ContentObjectProvider(_fixture.Server, db, null, overheat, reactor);
            IContentResolver resolver = builder.CreateResolver(provider, new ContentConfigurationStore(_fixture.Server),
                new NotificationRuntimeInfo { TriggerTime = overheat.StartTime, EvaluationTime = AFTime.Now }, new Dictionary<string, object>());

            int evaluationValue = PropertyOfPlaceholder("$(Content EvaluationValue)");
            string elementValue = resolver.GetFormattedResult(new ContentEvaluationInfo
                { Id = WellKnownContentTypes.TargetElementAttribute.Id, PropertyId = evaluationValue, Name = "Temperature" }, new FormatStringSettings());
            string eventFrameValue = resolver.GetFormattedResult(new ContentEvaluationInfo
                { Id = WellKnownContentTypes.EventFrameAttribute.Id, PropertyId = evaluationValue, Name = "Peak" }, new FormatStringSettings());

            // The expected text is the double formatted by ToString in the current culture, for
            // example "71.5", or "71,5" under a comma-decimal culture, so the result must be
            // formatted by the same rule.
            Assert.Equal(71.5.ToString(), elementValue);
            Assert.Equal(80.25.ToString(), eventFrameValue);
        }

        [Fact]
        public void EventFrameAttributePlaceholderWithAFullPathResolvesForALiveEvent()
        {
            AFDatabase db = _fixture.Server.Databases.Add("Plant-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            AFElement reactor = db.Elements.Add("Reactor");
            AFAttribute temperature = reactor.Attributes.Add("Temperature");
            temperature.Type = typeof(double);
            temperature.SetValue(new AFValue(71.5));
            var overheat = new AFEventFrame(db, "Overheat") { PrimaryReferencedElement = reactor };
            overheat.SetStartTime(new AFTime(DateTime.UtcNow.AddHours(-1)));
            db.CheckIn();

            // As the service builds the provider for a triggered event: the event frame without a database.
            var builder = new ContentResolverBuilder();
            ContentResolverBuilder.AddStandardAssemblies(builder);
            // Unlike the test above, the database is null. The attribute is named by the element
            // attribute's full path from GetPath under the event frame content type, and the
            // expected result is the element's own value, 71.5.
            var provider = new ContentObjectProvider(_fixture.Server, null, null, overheat, reactor);
            IContentResolver resolver = builder.CreateResolver(provider, new ContentConfigurationStore(_fixture.Server),
                new NotificationRuntimeInfo { TriggerTime = overheat.StartTime, EvaluationTime = AFTime.Now }, new Dictionary<string, object>());

            string value = resolver.GetFormattedResult(new ContentEvaluationInfo
                { Id = WellKnownContentTypes.EventFrameAttribute.Id, PropertyId = PropertyOfPlaceholder("$(Content EvaluationValue)"), Name = temperature.GetPath() },
                new FormatStringSettings());

            Assert.Equal(71.5.ToString(), value);
        }

        /// <summary>A resolver for placeholders of the element's attributes, as the service builds it.</summary>
        private IContentResolver ResolverFor(AFDatabase db, AFElement element)
        {
            var builder = new ContentResolverBuilder();
            ContentResolverBuilder.AddStandardAssemblies(builder);
            var provider = new ContentObjectProvider(_fixture.Server, db, null, null, element);
            return builder.CreateResolver(provider, new ContentConfigurationStore(_fixture.Server),
                new NotificationRuntimeInfo { TriggerTime = AFTime.Now, EvaluationTime = AFTime.Now }, new Dictionary<string, object>());
        }

        [Fact]
        public void HyperlinkPlaceholderOfAnAttributeWithoutValueGivesTheInsertionErrorText()
        {
            AFDatabase db = _fixture.Server.Databases.Add("Plant-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            AFElement reactor = db.Elements.Add("Reactor");
            // The attribute is added without a type or value, so the Hyperlink placeholder has
            // nothing to link. The result is the localized insertion-error text rather than an
            // exception.
            reactor.Attributes.Add("Manual");
            db.CheckIn();

            string link = ResolverFor(db, reactor).GetFormattedResult(new ContentEvaluationInfo
                { Id = WellKnownContentTypes.TargetElementAttribute.Id, PropertyId = PropertyOfPlaceholder("$(Content Hyperlink)"), Name = "Manual" },
                new FormatStringSettings());

            Assert.Equal(OSIsoft.AN.LocalizedResources.N_ErrorInsertingContent, link);
        }

        [Fact]
        public void HyperlinkPlaceholderTakesTheLinkFormatOfTheParentSettings()
        {
            AFDatabase db = _fixture.Server.Databases.Add("Plant-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            AFElement reactor = db.Elements.Add("Reactor");
            AFAttribute manual = reactor.Attributes.Add("Manual");
            manual.Type = typeof(string);
            manual.SetValue(new AFValue("http://plant/manual"));
            db.CheckIn();

            var settings = new FormatStringSettings(new FormatStringSettings { LinkFormatString = "{0}: {1}" });
            string link = ResolverFor(db, reactor).GetFormattedResult(new ContentEvaluationInfo
                { Id = WellKnownContentTypes.TargetElementAttribute.Id, PropertyId = PropertyOfPlaceholder("$(Content Hyperlink)"), Name = "Manual" },
                settings);

            Assert.Equal("Manual: http://plant/manual", link);
        }

        [Fact]
        public void LegacySettingsFormatALinkWithTheParentsLinkFormat()
        {
            // The same parent-inheritance rule, checked on ANFormatSettings, where GetLinkString
            // takes the name and the link directly.
            var settings = new OSIsoft.AN.ANFormatSettings(new OSIsoft.AN.ANFormatSettings { LinkFormatString = "{0}: {1}" });

            Assert.Equal("Manual: http://plant/manual", settings.GetLinkString("Manual", "http://plant/manual"));
        }
    }
}
