/*
 * Checks the Formula data reference on a Pump element whose Flow is 21.5 and whose Speed is 4.0.
 * CreatePump registers the plug-in and builds that element, so each test calls it first and then
 * configures one attribute. A configuration binds variables to attributes with A=|Name, gives the
 * expression in brackets and may add max or min limits, all separated by semicolons.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using Xunit;

namespace DataReferences.Tests
{
    /// <summary>
    /// The Formula data reference (043), loaded by the library for an attribute configured with it.
    /// </summary>
    public sealed class FormulaTests : StandIn
    {
        private AFElement CreatePump(out AFPlugIn formula)
        {
            formula = Register(typeof(FormulaDR), "Formula");
            Assert.NotNull(formula);
            AFDatabase db = System.Databases.Add("Plant");
            AFElement pump = db.Elements.Add("Pump");
            AFAttribute flow = pump.Attributes.Add("Flow");
            flow.Type = typeof(double);
            flow.SetValue(new AFValue(21.5));
            AFAttribute speed = pump.Attributes.Add("Speed");
            speed.Type = typeof(double);
            speed.SetValue(new AFValue(4.0));
            return pump;
        }

        [Fact]
        public void FormulaOverTwoAttributes_ReturnsTheComputedValueClampedAtMax()
        {
            AFElement pump = CreatePump(out AFPlugIn formula);
            // 21.5 times 4.0 plus 1 gives 87.
            AFAttribute product = Configure(pump, "Product", formula, "A=|Flow;B=|Speed;[A*B+1]");
            Assert.Equal(typeof(FormulaDR).FullName, product.DataReference.GetType().FullName);
            Assert.Equal(87.0, Convert.ToDouble(product.GetValue().Value), 6);

            // 21.5 times 2 is 43, which max=40 cuts down to 40.
            AFAttribute clamped = Configure(pump, "Clamped", formula, "A=|Flow;[A*2];max=40");
            Assert.Equal(40.0, Convert.ToDouble(clamped.GetValue().Value), 6);
        }

        [Fact]
        public void LowercaseNoEntryMin_LeavesTheValueUnclamped()
        {
            AFElement pump = CreatePump(out AFPlugIn formula);
            // A lowercase n for max and min counts as no limit, so 43 comes back unchanged.
            AFAttribute doubled = Configure(pump, "Doubled", formula, "A=|Flow;[A*2];max=n;min=n");
            Assert.Equal(43.0, Convert.ToDouble(doubled.GetValue().Value), 6);
        }

        [Fact]
        public void PoissonOfALargeMean_DrawsNearTheMean()
        {
            AFElement pump = CreatePump(out AFPlugIn formula);
            // With a mean of 1000 the standard deviation is about 31.6, so 800 to 1200 spans
            // roughly six deviations on either side.
            AFAttribute draw = Configure(pump, "Draw", formula, "[poisson(1000)]");
            double value = Convert.ToDouble(draw.GetValue().Value);
            Assert.InRange(value, 800.0, 1200.0);
        }

        [Fact]
        public void TextLeftAfterTheExpression_IsRefused()
        {
            AFElement pump = CreatePump(out AFPlugIn formula);
            // The != is not taken into the expression, and the leftover text gives a value that is
            // not good rather than an exception.
            AFAttribute compared = Configure(pump, "Compared", formula, "A=|Flow;[A != 2]");
            Assert.False(compared.GetValue().IsGood);
        }

        [Fact]
        public void EmptyConfigurationOrUnknownAttribute_IsRefused()
        {
            AFElement pump = CreatePump(out AFPlugIn formula);
            AFAttribute empty = Configure(pump, "Empty", formula, "");
            // An empty configuration is refused with a message asking for a formula.
            Assert.Contains("formula is required", Refused(empty).Message);

            AFAttribute unknown = Configure(pump, "Unknown", formula, "A=|NoSuchAttribute;[A*2]");
            // The refusal message names the unknown attribute.
            Assert.Contains("NoSuchAttribute", Refused(unknown).Message);
        }
    }
}
