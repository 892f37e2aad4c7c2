/*
 * Builds a small flow model in an AF database, runs the Imbalance analysis rule over a one-day
 * case and checks the results on each node. Both tests follow the same steps. Template makes
 * templates with In and Out ports and a Volume attribute, and the elements are chained Out to In.
 * Static volumes are set, and an analysis that targets the model is configured through its
 * ConfigString. The case then collects its elements and runs. Results are read back per node
 * attribute in US gallons, so the expectations hold whatever unit the volumes were stored in.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using Xunit;

namespace TimeRules.Tests
{
    /// <summary>
    /// The Imbalance model analysis rule, loaded by the library from the server, run over a case of a small
    /// model: Supply -> Feed -> Tank -> Draw -> Sink.
    /// </summary>
    public sealed class ImbalanceTests : StandIn
    {
        /// <summary>
        /// Returns a template of the given element type with ports named "In" and "Out", which the
        /// connection loops look up by those exact names, and a double "Volume" in m3. Only when
        /// withImbalance is true does it also add "Volume Imbalance", the attribute the rule's
        /// config names as its output, so only nodes carry a result.
        /// </summary>
        private static AFElementTemplate Template(AFDatabase db, string name, AFElementType type, UOM m3, bool withImbalance)
        {
            AFElementTemplate template = db.ElementTemplates.Add(name);
            template.Type = type;
            template.Ports.Add("In", "in", AFPortType.Input, false);
            template.Ports.Add("Out", "out", AFPortType.Output, false);
            AFAttributeTemplate volume = template.AttributeTemplates.Add("Volume");
            volume.Type = typeof(double);
            volume.DefaultUOM = m3;
            if (withImbalance)
            {
                AFAttributeTemplate imbalance = template.AttributeTemplates.Add("Volume Imbalance");
                imbalance.Type = typeof(double);
                imbalance.DefaultUOM = m3;
            }
            return template;
        }

        [Fact]
        public void Run_WritesEachNodesImbalanceInTheConfiguredUOM()
        {
            // Registering comes first because the lookup by name on the next line depends on it;
            // the NotNull check stops the test early if the plug-in is absent.
            Register(typeof(Imbalance));
            AFPlugIn plugIn = System.AnalysisRulePlugIns["Imbalance"];
            Assert.NotNull(plugIn);

            // The server's volume units.
            UOM m3 = System.UOMDatabase.UOMs["m3"];
            UOM gallon = System.UOMDatabase.UOMs["US gal"];

            AFDatabase db = System.Databases.Add("Plant");
            AFElementTemplate node = Template(db, "Node", AFElementType.Node, m3, true);
            AFElementTemplate flow = Template(db, "Flow", AFElementType.Flow, m3, false);
            AFModel model = db.Models.Add("Balance", null);
            AFElement supply = model.Elements.Add("Supply", node);
            AFElement feed = model.Elements.Add("Feed", flow);
            AFElement tank = model.Elements.Add("Tank", node);
            AFElement draw = model.Elements.Add("Draw", flow);
            AFElement sink = model.Elements.Add("Sink", node);
            // Each pair is wired from the first element's Out port to the second's In port, giving
            // the chain Supply -> Feed -> Tank -> Draw -> Sink, with flows only between nodes.
            foreach (var pair in new[] { new[] { supply, feed }, new[] { feed, tank }, new[] { tank, draw }, new[] { draw, sink } })
            {
                model.Connections.Add(pair[0], pair[0].Ports["Out"], pair[1], pair[1].Ports["In"]);
            }
            // The flows' m3 figures are exact gallon amounts, since one US gallon is
            // 0.003785411784 m3: 0.3785411784 m3 is 100 gal and 0.1135623535 m3 is 30 gal.
            supply.Attributes["Volume"].SetValue(500.0, m3);
            tank.Attributes["Volume"].SetValue(40.0, m3);
            sink.Attributes["Volume"].SetValue(0.0, m3);
            feed.Attributes["Volume"].SetValue(0.3785411784, m3);
            draw.Attributes["Volume"].SetValue(0.1135623535, m3);

            AFAnalysis analysis = db.Analyses.Add("Tank balance");
            analysis.Target = model;
            analysis.AnalysisRulePlugIn = plugIn;
            // Balance names the attribute read on every element, Imbalance the attribute written
            // on nodes, and UOM the unit the results are given in; renaming either attribute here
            // needs the same change in Template.
            analysis.AnalysisRule.ConfigString = "Balance=Volume;Imbalance=Volume Imbalance;UOM=US gal";

            // CollectElements must succeed before Run; both report failure as false rather than
            // throwing.
            var theCase = new AFCase(analysis, new AFTime("1-Jan-2020"), new AFTime("2-Jan-2020"));
            Assert.True(theCase.CollectElements());
            Assert.True(theCase.Run());

            // Feed 100 gal, draw 30 gal; the static volumes do not change over the case: imbalance = out - in.
            Assert.Equal(100.0, Convert.ToDouble(theCase.GetResult(supply.Attributes["Volume Imbalance"], gallon).Value), 6);
            // Tank receives 100 gal through Feed and sends 30 gal through Draw, so the expected
            // value is 30 - 100 = -70; Supply only sends, giving 100 - 0 = 100.
            Assert.Equal(-70.0, Convert.ToDouble(theCase.GetResult(tank.Attributes["Volume Imbalance"], gallon).Value), 6);
            // Sink only receives Draw's 30 gal, giving 0 - 30 = -30.
            Assert.Equal(-30.0, Convert.ToDouble(theCase.GetResult(sink.Attributes["Volume Imbalance"], gallon).Value), 6);
        }

        [Fact]
        public void Run_AveragesTheMetersOfAFlowWithoutAVolume()
        {
            Register(typeof(Imbalance));
            UOM m3 = System.UOMDatabase.UOMs["m3"];
            UOM gallon = System.UOMDatabase.UOMs["US gal"];

            // Supply -> Feed -> Tank and Supply -> Metered -> Tank, Tank -> Draw -> Sink; Metered has no volume of its
            // own but two meters on it.
            AFDatabase db = System.Databases.Add("Plant");
            AFElementTemplate node = Template(db, "Node", AFElementType.Node, m3, true);
            AFElementTemplate flow = Template(db, "Flow", AFElementType.Flow, m3, false);
            // Metered is built by hand instead of through Template: besides In and Out it has an
            // undirected Meter port and no Volume attribute, so this flow has no volume of its own
            // to read.
            AFElementTemplate metered = db.ElementTemplates.Add("Metered");
            metered.Type = AFElementType.Flow;
            metered.Ports.Add("In", "in", AFPortType.Input, false);
            metered.Ports.Add("Out", "out", AFPortType.Output, false);
            metered.Ports.Add("Meter", "meter", AFPortType.Undirected, false);
            // Meter elements have only an undirected Flow port and a Volume, so they sit beside
            // the chain rather than in it.
            AFElementTemplate meter = db.ElementTemplates.Add("Meter");
            meter.Type = AFElementType.Measurement;
            meter.Ports.Add("Flow", "flow", AFPortType.Undirected, false);
            AFAttributeTemplate meterVolume = meter.AttributeTemplates.Add("Volume");
            meterVolume.Type = typeof(double);
            meterVolume.DefaultUOM = m3;

            AFModel model = db.Models.Add("Balance", null);
            AFElement supply = model.Elements.Add("Supply", node);
            AFElement feed = model.Elements.Add("Feed", flow);
            AFElement feed2 = model.Elements.Add("Metered", metered);
            AFElement tank = model.Elements.Add("Tank", node);
            AFElement draw = model.Elements.Add("Draw", flow);
            AFElement sink = model.Elements.Add("Sink", node);
            AFElement meter1 = model.Elements.Add("M1", meter);
            AFElement meter2 = model.Elements.Add("M2", meter);
            // Supply reaches Tank along two parallel flows, Feed and Metered, so Tank's inflow is
            // the sum of both.
            foreach (var pair in new[] { new[] { supply, feed }, new[] { feed, tank }, new[] { supply, feed2 }, new[] { feed2, tank }, new[] { tank, draw }, new[] { draw, sink } })
            {
                model.Connections.Add(pair[0], pair[0].Ports["Out"], pair[1], pair[1].Ports["In"]);
            }
            // Both meters attach to the same Meter port of Metered, so that port must accept more
            // than one connection.
            model.Connections.Add(meter1, meter1.Ports["Flow"], feed2, feed2.Ports["Meter"]);
            model.Connections.Add(meter2, meter2.Ports["Flow"], feed2, feed2.Ports["Meter"]);
            supply.Attributes["Volume"].SetValue(500.0, m3);
            tank.Attributes["Volume"].SetValue(40.0, m3);
            sink.Attributes["Volume"].SetValue(0.0, m3);
            // Flow and meter volumes are written in gallons while node volumes stay in m3, so the
            // inputs mix units.
            feed.Attributes["Volume"].SetValue(100.0, gallon);
            // The meters read 40 and 60 gal; their mean, 50 gal, is what the expected result
            // counts as Metered's flow.
            meter1.Attributes["Volume"].SetValue(40.0, gallon);
            meter2.Attributes["Volume"].SetValue(60.0, gallon);
            draw.Attributes["Volume"].SetValue(30.0, gallon);

            AFAnalysis analysis = db.Analyses.Add("Tank balance");
            analysis.Target = model;
            analysis.AnalysisRulePlugIn = System.AnalysisRulePlugIns["Imbalance"];
            analysis.AnalysisRule.ConfigString = "Balance=Volume;Imbalance=Volume Imbalance;UOM=US gal";

            var theCase = new AFCase(analysis, new AFTime("1-Jan-2020"), new AFTime("2-Jan-2020"));
            Assert.True(theCase.CollectElements());
            // Run must succeed before any result is read; the check that follows expects Tank at
            // 30 - (100 + 50) = -120 gal.
            Assert.True(theCase.Run());

            // In: Feed 100 gal plus the Metered flow's meters averaged, 50 gal; out: Draw 30 gal.
            Assert.Equal(-120.0, Convert.ToDouble(theCase.GetResult(tank.Attributes["Volume Imbalance"], gallon).Value), 6);
        }
    }
}
