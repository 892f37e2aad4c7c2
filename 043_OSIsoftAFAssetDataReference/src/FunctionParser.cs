/*
 * Evaluate matches a function name and up to two double arguments to a result, and combines the
 * two argument statuses into the returned status. Each case checks the parameter count before any
 * maths. A wrong count, a zero divisor in a reciprocal function, or an unknown name throws
 * ArgumentException with a localized message. The three random functions share one lazily created
 * MyRandom in a static field and lock on it around each draw. EvaluateDigState handles digstate
 * separately because its argument is a state name, not a number: it finds a code for the name in a
 * fixed table and returns, as status, an enumeration value, a restored digital-state object or the
 * name itself.
 */
using System;
using System.Linq;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Has no instance state; its two static fields are shared by every caller of Evaluate and
    /// EvaluateDigState.
    /// </summary>
    internal static class FunctionParser
    {
        /// <summary>
        /// Starts null and is created on first use by rand, normalrnd or poisson; all three then
        /// lock on this one instance, because a System.Random keeps internal state between calls.
        /// </summary>
        internal static MyRandom s_random = null;
        /// <summary>
        /// Starts true and is cleared the first time creating an enumeration value throws
        /// MissingMethodException; nothing in this class sets it back, so from then on
        /// EvaluateDigState goes straight to the code-based fallback.
        /// </summary>
        private static bool canUseEnumerationValuesAsDigitalState = true;

        // static method to evaluate mathematics functions.  Throws an exception if it gets a bad function or parameters.
        internal static double Evaluate(string function, int numParams, double param1, double param2, object param1Status, object param2Status, out object status)
        {
            
            // The combined status is set before the switch, so each numeric branch returns it
            // unchanged; only badval replaces it, with null.
            status = Parser.CombineStatus(param1Status, param2Status);
            // Case labels are exact, case-sensitive strings, so a name such as "ABS" matches no
            // case and reaches the not-found exception at the end.
            switch (function)
            {
                case "abs":
                    {
                        // The count check comes before the maths, so a call with the wrong number
                        // of arguments always throws instead of computing with whatever param2
                        // holds; one-argument cases ignore param2 otherwise.
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Abs(param1);
                    }
                
                case "acos":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        // Math.Acos and Math.Asin return NaN rather than throwing outside [-1, 1],
                        // so acos(2) yields NaN here with the combined status.
                        return System.Math.Acos(param1);
                    }

                case "asin":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Asin(param1);
                    }
                
                case "atan":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Atan(param1);
                    }

                case "ceiling":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        // Ceiling and floor round toward positive and negative infinity:
                        // ceiling(-1.5) is -1 and floor(-1.5) is -2.
                        return System.Math.Ceiling(param1);
                    }

                case "cos":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Cos(param1);
                    }

                case "cosh":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Cosh(param1);
                    }
                
                case "exp":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        // Math.Exp gives positive infinity instead of throwing once the argument
                        // is above about 709.78.
                        return System.Math.Exp(param1);
                    }
                
                case "floor":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Floor(param1);
                    }

                case "remainder":
                    {
                        if (numParams != 2)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathTwoParametersExpected, function));
                        // IEEERemainder rounds the quotient to the nearest integer, unlike the %
                        // operator: remainder(10, 3) is 10 - 3*3 = 1, but remainder(11, 3) is 11 -
                        // 3*4 = -1 because 11/3 is about 3.67 and rounds to 4.
                        return System.Math.IEEERemainder(param1, param2);
                    }

                case "ln":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        // Natural logarithm; Math.Log of 0 is negative infinity and of a negative
                        // number NaN, with no exception.
                        return System.Math.Log(param1);
                    }
                
                case "log":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        // Base-10 logarithm, separate from ln: log(1000) is 3.
                        return System.Math.Log10(param1);
                    }

                case "logbase":
                    {
                        if (numParams != 2)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathTwoParametersExpected, function));
                        // param1 is the value and param2 the base: logbase(8, 2) is 3.
                        return System.Math.Log(param1, param2);
                    }

                case "max":
                    {
                        if (numParams != 2)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathTwoParametersExpected, function));
                        // Math.Max and Math.Min return NaN when either argument is NaN.
                        return System.Math.Max(param1, param2);
                    }

                case "min":
                    {
                        if (numParams != 2)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathTwoParametersExpected, function));
                        return System.Math.Min(param1, param2);
                    }

                case "pow":
                    {
                        if (numParams != 2)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathTwoParametersExpected, function));
                        // pow(2, 10) is 1024; a negative base with a fractional exponent gives
                        // NaN.
                        return System.Math.Pow(param1, param2);
                    }

                case "round":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        // Math.Round without a mode uses round-half-to-even: round(2.5) is 2 and
                        // round(3.5) is 4.
                        return System.Math.Round(param1);
                    }

                case "roundfrac":
                    {
                        if (numParams != 2)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathTwoParametersExpected, function));
                        // The digit count is truncated by the cast, so roundfrac(3.14159, 2.9)
                        // rounds to 2 digits and gives 3.14. Math.Round throws
                        // ArgumentOutOfRangeException for digit counts outside 0 to 15, and that
                        // exception is not caught here.
                        return System.Math.Round(param1, (int)param2);
                    }

                case "sign":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        // Math.Sign returns an int of -1, 0 or 1, widened to double here; for a
                        // NaN argument Math.Sign throws ArithmeticException.
                        return System.Math.Sign(param1);
                    }

                case "sin":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Sin(param1);
                    }

                case "sinh":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Sinh(param1);
                    }

                case "sqrt":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        // A negative argument gives NaN from Math.Sqrt, not an exception.
                        return System.Math.Sqrt(param1);
                    }

                case "tan":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Tan(param1);
                    }

                case "tanh":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        return System.Math.Tanh(param1);
                    }

                case "pi":
                    {
                        if (numParams != 0)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathNoParameterExpected, function));
                        // pi and e are constants and require a count of exactly 0.
                        return System.Math.PI;
                    }

                case "e":
                    {
                        if (numParams != 0)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathNoParameterExpected, function));
                        return System.Math.E;
                    }

                // rand has two forms chosen by the count: with no arguments it draws from [0, 1);
                // with any other count param1 is the centre and param2 the full width of the
                // range.
                case "rand":
                    {
                        // Created on first use; the instance has to exist before the lock
                        // statement, which needs a non-null object.
                        if(s_random == null)
                            s_random = new MyRandom();
                        // The lock serializes draws from the shared instance so concurrent
                        // evaluations do not interleave calls into the same Random state.
                        lock (s_random)
                        {
                            if (numParams == 0)
                            {
                                return s_random.MySample();
                            }

                            // For example rand(10, 4) yields a value in [8, 12), as traced in
                            // MySample.
                            return s_random.MySample(param1, param2);

                        }
                    }


                case "normalrnd":
                    {
                        if (numParams != 2)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathTwoParametersExpected, function));

                        if(s_random == null)
                            s_random = new MyRandom();

                        lock (s_random)
                        {
                            // normalrnd(mean, standard deviation) draws one uniform sample and
                            // maps it through NormalDistributionRandom.
                            return s_random.NormalDistributionRandom(param1, param2);
                        }
                    }

                case "poisson":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        if(s_random == null)
                            s_random = new MyRandom();

                        lock (s_random)
                        {
                            // poisson(mean) returns an int count, widened to double.
                            return s_random.PoissonDistributionRandom(param1);
                        }
                    }

                case "cot":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));

                        try
                        {
                            // Double division by zero yields infinity instead of throwing, so each
                            // reciprocal function compares its divisor with 0 explicitly.
                            double result = System.Math.Tan(param1);
                            // The comparison is exact: tan(0) is 0, so cot(0) throws, but
                            // Math.Tan(Math.PI / 2) is a large finite value near 1.6e16, so cot at
                            // that point returns a tiny number.
                            if (result == 0)
                            {
                                throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCausedDivisionByZero, function));
                            }

                            return 1 / result;
                        }
                        catch
                        {
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCouldNotBeEvaluated, function));
                        }
                    }

                case "coth":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));

                        try
                        {
                            double result = System.Math.Tanh(param1);
                            // tanh is 0 only at 0, so coth(0) throws and coth(1) is about 1.313.
                            if (result == 0)
                            {
                                throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCausedDivisionByZero, function));
                            }

                            return 1 / result;
                        }
                        catch
                        {
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCouldNotBeEvaluated, function));
                        }
                    }

                case "sec":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        try
                        {
                            double result = System.Math.Cos(param1);
                            // Math.Cos(Math.PI / 2) is about 6.1e-17, not 0, so sec at that point
                            // returns about 1.6e16 instead of throwing.
                            if (result == 0)
                            {
                                throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCausedDivisionByZero, function));
                            }

                            return 1 / result;
                        }
                        catch
                        {
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCouldNotBeEvaluated, function));
                        }
                    }

                case "sech":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));

                        try
                        {
                            double result = System.Math.Cosh(param1);
                            // cosh(0) is 1, so sech(0) is 1.
                            if (result == 0)
                            {
                                throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCausedDivisionByZero, function));
                            }

                            return 1 / result;
                        }
                        catch
                        {
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCouldNotBeEvaluated, function));
                        }
                    }
                    
                case "csc":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        try
                        {
                            double result = System.Math.Sin(param1);
                            // sin(0) is 0 and throws, while Math.Sin(Math.PI) is about 1.2e-16, so
                            // csc at pi returns about 8.2e15.
                            if (result == 0)
                            {
                                throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCausedDivisionByZero, function));
                            }

                            return 1 / result;
                        }
                        catch
                        {
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCouldNotBeEvaluated, function));
                        }
                    }

                case "csch":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));
                        try
                        {
                            double result = System.Math.Sinh(param1);
                            // sinh is 0 only at 0, so csch(0) throws.
                            if (result == 0)
                            {
                                throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCausedDivisionByZero, function));
                            }

                            return 1 / result;
                        }
                        catch (DivideByZeroException)
                        {
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCausedDivisionByZero, function));
                        }
                        catch
                        {
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathFunctionCouldNotBeEvaluated, function));
                        }
                    }

                case "badval":
                    {
                        if (numParams != 1)
                            throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, function));

                        // badval reports quality as the value itself, so its status is cleared
                        // rather than passed on.
                        status = null;
                        // The result is 1.0 when param1Status is any non-bool object, or is the
                        // bool true, or when param1 is NaN. For example, badval(5) with a null or
                        // false status gives 0.0, and with status true, a string status or a NaN
                        // value it gives 1.0. param2Status is not looked at.
                        if ((param1Status != null && (!(param1Status is bool) || ((bool)param1Status) ) ) || System.Double.IsNaN(param1))
                            return 1.0; // return non-good quality as 1.0
                        else
                            return 0.0; // good quality is 0.0
                    }

                // digstate cannot be run from an expression
                case "digstate":
                    // Throws the string-parameter-required message; the form that takes a state
                    // name is EvaluateDigState.
                    throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_StringParameterRequired, function));
            }
            
            // Only names without a case label reach here; unlike the other messages this one is
            // not formatted with the function name.
            throw new System.ArgumentException(Properties.Resources.ERR_MathFunctionNotFound);
        }

        /// <summary>
        /// Produces only a status, no numeric value, and requires exactly one parameter, the state
        /// name.
        /// </summary>
        internal static void EvaluateDigState(int numParams, string param1, out object status)
        {
            if (numParams != 1)
                throw new System.ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Properties.Resources.ERR_MathOneParameterExpected, "digstate"));

            // The code is looked up first because both the enumeration path and the digital-state
            // fallback use it; -1 marks a name that is not in the table.
            int sysState = GetSystemStateCode(param1);
            if (canUseEnumerationValuesAsDigitalState)
            {
                try
                {
                    // On success the status is either an entry from the system state set, a new
                    // AFEnumerationValue for a name in the table, or the name string.
                    status = CreateSystemEnumerationValue(param1, sysState);
                    return;
                }
                catch (MissingMethodException) // older SDK.  Will fall back to digital state
                {
                    // Clearing the flag means later calls skip this try entirely and use the
                    // code-based fallback below.
                    canUseEnumerationValuesAsDigitalState = false;
                }
            }

            // Every code in the table is at least 0xc1, so this test holds exactly for names that
            // GetSystemStateCode recognized.
            if (sysState > 0)
            {
                status = CreateSystemDigitalState(param1, sysState);
                return;
            }

            // An unknown name is returned as the plain string, with the casing the caller
            // supplied.
            status = param1; // else return it as a name
        }


        /// <summary>
        /// Lower-cases with the invariant culture so the lookup ignores case: "No Data" and "NO
        /// DATA" give the same code. Spacing and punctuation must match exactly, so "no  data" with
        /// two spaces gives -1. A null name throws NullReferenceException from ToLowerInvariant.
        /// </summary>
        private static int GetSystemStateCode(string stateName)
        {
            switch (stateName.ToLowerInvariant())
            {
                case "no alarm": return 0xc1;
                case "high alarm": return 0xc2;
                case "low alarm": return 0xc3;
                case "hi alarm/ack": return 0xc4;
                case "lo alarm/ack": return 0xc5;
                case "noalrm/unack": return 0xc6;
                case "bad quality": return 0xc7;
                case "rate alarm": return 0xc8;
                case "rate alm/ack": return 0xc9;
                case "dig alarm": return 0xca;
                case "dig alm/ack": return 0xcb;
                case "accessdenied": return 0xd2;
                case "no sample": return 0xd3;
                case "no result": return 0xd4;
                case "unit down": return 0xd5;
                case "sample bad": return 0xd6;
                case "equip fail": return 0xd7;
                case "no lab data": return 0xd8;
                case "trace": return 0xd9;
                case "greatermm": return 0xda;
                case "bad lab data": return 0xdb;
                case "good-off": return 0xdc;
                case "good-on": return 0xdd;
                case "alarm-off": return 0xde;
                case "alarm-on": return 0xdf;
                case "bad_quality": return 0xe0;
                case "badq-on": return 0xe1;
                case "badq-alrm-of": return 0xe2;
                case "badq-alrm-on": return 0xe3;
                case "manual": return 0xe6;
                case "auto": return 0xe7;
                case "casc/ratio": return 0xe8;
                case "dcs failed": return 0xe9;
                case "manual lock": return 0xea;
                case "co bypassed": return 0xeb;
                case "bad output": return 0xed;
                case "scan off": return 0xee;
                case "scan on": return 0xef;
                case "configure": return 0xf0;
                case "failed": return 0xf1;
                case "error": return 0xf2;
                case "execute": return 0xf3;
                case "filtered": return 0xf4;
                case "calc off": return 0xf5;
                case "i/o timeout": return 0xf6;
                case "set to bad": return 0xf7;
                case "no data": return 0xf8;
                case "calc failed": return 0xf9;
                case "calc overflw": return 0xfa;
                case "under range": return 0xfb;
                case "over range": return 0xfc;
                case "pt created": return 0xfd;
                case "shutdown": return 0xfe;
                case "bad input": return 0xff;
                case "bad total": return 0x100;
                case "no_alarm": return 0x101;
                case "over ucl": return 0x102;
                case "under lcl": return 0x103;
                case "over wl": return 0x104;
                case "under wl": return 0x105;
                case "over 1 sigma": return 0x106;
                case "under 1sigma": return 0x107;
                case "over center": return 0x108;
                case "under center": return 0x109;
                case "stratified": return 0x10a;
                case "mixture": return 0x10b;
                case "trend up": return 0x10c;
                case "trend down": return 0x10d;
                case "no alarm#": return 0x10e;
                case "over ucl#": return 0x10f;
                case "under lcl#": return 0x110;
                case "over wl#": return 0x111;
                case "under wl#": return 0x112;
                case "over 1sigma#": return 0x113;
                case "under 1sigm#": return 0x114;
                case "over center#": return 0x115;
                case "under centr#": return 0x116;
                case "stratified#": return 0x117;
                case "mixture#": return 0x118;
                case "trend up#": return 0x119;
                case "trend down#": return 0x11a;
                case "activebatch": return 0x121;
                case "bad data": return 0x122;
                case "calc crash": return 0x123;
                case "calc timeout": return 0x124;
                case "bad narg": return 0x125;
                case "inp outrange": return 0x126;
                case "not converge": return 0x127;
                case "dst forward": return 0x128;
                case "dst back": return 0x129;
                case "substituted": return 0x12a;
                case "invalid data": return 0x12b;
                case "scan timeout": return 0x12c;
                case "no_sample": return 0x12d;
                case "arc off-line": return 0x12e;
                case "isu saw no data": return 0x12f;
                case "good": return 0x131;
                case "_substituted": return 0x132;
                case "bad": return 0x133;
                case "doubtful": return 0x134;
                case "wrong type": return 0x135;
                case "overflow_st": return 0x136;
                case "intf shut": return 0x137;
                case "out of serv": return 0x138;
                case "comm fail": return 0x139;
                case "not connect": return 0x13a;
                case "coercion failed": return 0x13b;
                case "snapfix": return 0x13c;
                case "invalid float": return 0x13d;
            }
            // -1 for any name without a case label; callers treat it as not found.
            return -1;
        }

        /// <summary>
        /// The set is indexed with the name as given, not lower-cased. A name missing from the set
        /// and unknown to the table comes back as a string. A name missing from the set but with a
        /// known code gets a new enumeration value built from that name and code.
        /// </summary>
        private static object CreateSystemEnumerationValue(string stateName, int code)
        {
            // First get the value from the SystemState Set
            AFEnumerationValue value = AFEnumerationSet.SystemStateSet[stateName];
            if (value == null && code < 0)
            {
                return stateName; //return the string
            }
                    
            if (value == null)
            {
                return new AFEnumerationValue(stateName, code);
            }

            return value;
        }

        private static object CreateSystemDigitalState(string stateName, int stateCode)
        {
            // Uses the invariant culture so the code is written in plain ASCII digits whatever the
            // current culture is; the text is a space, a fixed GUID, the name and the code,
            // separated by backslashes.
            string formatString = String.Format(System.Globalization.CultureInfo.InvariantCulture, " {0} \\1\\{1}\\{2}\\1",
                                                   new object[] { "{177B83A0-9179-48A7-9518-2274E59448CD}", stateName, stateCode });
            // The prefix must count its own digits as well as the text. For a 60-character text:
            // 60 + 2 = 62, then 2 + 60 = 62, so "62" is prefixed and the whole string is 62 long.
            // For 98: 98 + 2 = 100, then "100" has 3 digits, so 3 + 98 = 101 and the total is 101.
            // The second step handles this digit carry.
            int dataLength = formatString.Length + formatString.Length.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;
            // at this point we need to add the length of the length of the length of the string to it
            dataLength = dataLength.ToString(System.Globalization.CultureInfo.InvariantCulture).Length + formatString.Length;
            // The length goes in front of the text, and the combined string is what RestoreObject
            // receives next.
            formatString = dataLength.ToString(System.Globalization.CultureInfo.InvariantCulture) + formatString;
            // And now restore from the string
            return AFGlobalRestorer.RestoreObject(formatString, null);
        }
    }
}
