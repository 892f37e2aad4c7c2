/*
 * Value types for the steam quantities, each holding one readonly double in a fixed base unit: K,
 * MPa, m3/kg, kJ/kg, kJ/(kg K), or a plain fraction. The plain constructor takes that base unit
 * directly, while the other first applies a caller-supplied conversion delegate. Other units are
 * derived on read, and ToString prints the metric form followed by a US-customary form.
 */
using System;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    internal struct SteamT
    {
        public readonly double InK;

        public SteamT(double t)
        {
            this.InK = t;
        }

        /// <summary>
        /// Example: new SteamT(212, f =&gt; (f - 32) * 5 / 9 + 273.15) stores 373.15 K.
        /// </summary>
        public SteamT(double t, Func<double, double> conversionToK)
        {
            this.InK = conversionToK(t);
        }

        public double InC => this.InK - 273.15;
        /// <summary>
        /// Example: 373.15 K gives 100 °C, and then 100 * 9 / 5 + 32 = 212 °F.
        /// </summary>
        public double InF => (this.InC * 9) / 5 + 32;

        public override string ToString() => $"{this.InC:0.##}°C ({this.InF:0.##}°F)";
    }

    internal struct SteamP
    {
        public readonly double InMPa;

        public SteamP(double p)
        {
            this.InMPa = p;
        }

        public SteamP(double p, Func<double, double> conversionToMPa)
        {
            this.InMPa = conversionToMPa(p);
        }

        public double In_kPa => this.InMPa * 1000.0;
        public double In_Pa => (this.InMPa * 1000.0) * 1000.0;
        /// <summary>
        /// Example: 1 MPa prints as 145.038 psia.
        /// </summary>
        public double In_psia => this.InMPa * 145.0377;

        public override string ToString() => $"{this.InMPa:0.###} MPa ({this.In_psia:0.###} psia)";
    }

    internal struct SteamV
    {
        public readonly double Inm3kg;

        public SteamV(double v)
        {
            this.Inm3kg = v;
        }

        public SteamV(double v, Func<double, double> conversionTo_m3kg)
        {
            this.Inm3kg = conversionTo_m3kg(v);
        }

        /// <summary>
        /// Example: 0.001 m3/kg is 1 cm3/g.
        /// </summary>
        public double Incm3g => this.Inm3kg * 1000;
        public double Inft3lb => this.Inm3kg / 0.06242796057;

        public override string ToString() => $"{this.Incm3g:0.###} cm3/g ({this.Inft3lb:0.####} ft3/lb)";
    }

    internal struct SteamH
    {
        public readonly double InkJkg;

        public SteamH(double h)
        {
            this.InkJkg = h;
        }

        public SteamH(double h, Func<double, double> conversionTokJkg)
        {
            this.InkJkg = conversionTokJkg(h);
        }

        /// <summary>
        /// kJ/kg and J/g are the same unit, so the stored number passes through unchanged.
        /// </summary>
        public double InJg => this.InkJkg;
        public double InBtulb => this.InkJkg * 1000.0 / 1055.05585262 * 0.45359237;

        public override string ToString() => $"{this.InJg:0.###} J/g ({this.InBtulb:0.###} Btu/lb)";
    }

    internal struct SteamS
    {
        public readonly double InkJkgK;

        public SteamS(double s)
        {
            this.InkJkgK = s;
        }

        public SteamS(double s, Func<double, double> conversionTokJkgK)
        {
            this.InkJkgK = conversionTokJkgK(s);
        }

        public double InJgK => this.InkJkgK;
        public double InBtulbR => this.InkJkgK * 1000.0 / 1055.05585262 * 0.45359237 / 1.8;

        public override string ToString() => $"{this.InJgK:0.##} J/(g K) ({this.InBtulbR:0.###} Btu/(lb °R))";
    }

    internal struct SteamX
    {
        /// <summary>
        /// The constructor does no clamping; only CalculateX in PESteamExtensions keeps its results
        /// in [0, 1].
        /// </summary>
        public readonly double InFrac;

        public SteamX(double x)
        {
            this.InFrac = x;
        }

        public override string ToString() => $"{this.InFrac:0.##}";
    }
}
