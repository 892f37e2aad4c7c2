/*
 * Checks the expression engine on its own, with no target. Most tests go through Evaluate, which
 * compiles a source string, requires it to be ready, evaluates it at a fixed instant and returns
 * the raw value. The other tests use a PEContext to read named outputs, or use the parser and the
 * function catalogue alone to check error codes and listings.
 */
using System;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation;
using OSIsoft.AN.PerformanceEquation.Evaluation;
using OSIsoft.AN.PerformanceEquation.Parse;
using Xunit;

namespace PerformanceEquation.Tests
{
    /// <summary>
    /// Expressions parsed and evaluated by the engine on their own (no target).
    /// </summary>
    public class ExpressionTests
    {
        /// <summary>
        /// Fails the test if compiling leaves the equation not ready, using LastError's message as
        /// the assertion text, or if evaluating sets LastError.
        /// </summary>
        private static object Evaluate(string expression)
        {
            var equation = new ANPerformanceEquation { SourceExpression = expression };
            Assert.True(equation.IsReady, equation.LastError?.Message);
            AFValue value = equation.Evaluate(new AFTime("1-Jan-2020 00:00:00"));
            Assert.Null(equation.LastError);
            return value.Value;
        }

        [Fact]
        public void Arithmetic_FollowsPrecedence()
        {
            Assert.Equal(7.0, Evaluate("1 + 2 * 3"));
            // (1 + 2) * 3 - 2 ^ 5 is 9 - 32 = -23, so ^ binds tighter than the subtraction.
            Assert.Equal(-23.0, Evaluate("(1 + 2) * 3 - 2 ^ 5"));
        }

        [Fact]
        public void FunctionCall_Evaluates()
        {
            // Abs(-2.5) is 2.5 and Max picks 5 from three arguments, so the sum is 7.5.
            Assert.Equal(7.5, Evaluate("Abs(-2.5) + Max(1, 5, 3)"));
        }

        [Fact]
        public void Trunc_CutsToTheIncrement()
        {
            // 17 cut down to a multiple of 5 gives 15.
            Assert.Equal(15.0, Evaluate("Trunc(17, 5)"));
        }

        [Fact]
        public void PoissonOfALargeMean_DrawsNearTheMean()
        {
            // A Poisson draw with mean 1000 has a standard deviation of about 31.6, so the 800 to
            // 1200 band is over six deviations wide on each side.
            Assert.InRange((double)Evaluate("Poisson(1000)"), 800.0, 1200.0);
        }

        [Fact]
        public void IfThenElse_ChoosesBranch()
        {
            Assert.Equal("high", Evaluate("if 2 > 1 then \"high\" else \"low\""));
            // Keywords match in any case; here And makes the condition false, so the Else branch
            // is taken.
            Assert.Equal("low", Evaluate("If 2 > 1 And 1 > 2 Then \"high\" Else \"low\""));
        }

        [Fact]
        public void Format_WithADotAndNoDecimals_PadsAZero()
        {
            Assert.Equal("     ", Evaluate("Format(0, \"%5.d\")"));
        }

        [Fact]
        public void Variables_AssignedInOneStatement_AreReadInTheNext()
        {
            // Outputs are bound by name in order, so Outputs[0] holds a (4) and Outputs[1] holds b
            // = 4 * 4 + 1 = 17, which reads a from the statement before.
            var equation = new ANPerformanceEquation { SourceExpression = "a := 4; b := a * a + 1" };
            Assert.True(equation.IsReady, equation.LastError?.Message);
            var state = new PEContext(null) { ExecutionTime = new AFTime("1-Jan-2020") };
            state.InitializeOutputs(PEConstantData.Output.GetFromNames("a", "b"));
            equation.Evaluate(state);
            Assert.Null(state.EvaluationError);
            Assert.Equal(4.0, ((AFValue)state.Outputs[0]).Value);
            Assert.Equal(17.0, ((AFValue)state.Outputs[1]).Value);
        }

        [Fact]
        public void SyntaxError_IsReportedOnItsToken()
        {
            // A failed compile stays on the equation: IsReady is false, LastError is set and
            // CheckSyntax throws. Evaluate on a context then reports that same error object.
            var equation = new ANPerformanceEquation { SourceExpression = "1 + * 2" };
            Assert.False(equation.IsReady);
            var error = Assert.IsType<AFAnalysisException>(equation.LastError);
            Assert.Equal((int)PEError.InvalidExpression, error.ErrorCode);
            Assert.Equal("Invalid expression at *.", error.Message);
            Assert.Throws<AFAnalysisException>(() => equation.CheckSyntax());

            var state = new PEContext(null) { ExecutionTime = AFTime.Now };
            state.InitializeOutputs(PEConstantData.Output.GetFromNames("Output"));
            equation.Evaluate(state);
            Assert.Same(equation.LastError, state.EvaluationError);
        }

        [Fact]
        public void UnknownVariable_AndMissingEnd_AreErrors()
        {
            var unknown = new PEParser("x + 1");
            Assert.False(unknown.Parse());
            Assert.Equal((int)PEError.UnassignedSymbol, unknown.GetError().ErrorCode);
            // The same text parses when false is passed, so the unassigned-symbol check depends on
            // that argument.
            Assert.True(unknown.Parse(false));

            var open = new PEParser("Abs(");
            Assert.False(open.Parse());
            Assert.Equal((int)PEError.UnexpectedEndInExpression, open.GetError().ErrorCode);
            // The tokens read before the error are kept, and ToString gives the text back as Abs(.
            Assert.Equal("Abs(", open.GetTokens().ToString());
        }

        [Fact]
        public void FunctionCatalogue_ListsTheEngineFunctions()
        {
            // Abs is listed with the TokenAbs code and "number" as the type of its second
            // argument. TagAvg is listed, and no entry carries the TokenTimeTrue code.
            var functions = PEFunctionLoader.GetFunctionsForDefaultCulture().GetFunctions().ToList();
            var abs = functions.Single(f => f.Name == "Abs");
            Assert.Equal(PELexClass.TokenAbs, abs.Code);
            Assert.Equal("number", abs.Overloads[0].Arguments[1].Type);
            Assert.Contains(functions, f => f.Name == "TagAvg");
            Assert.DoesNotContain(functions, f => f.Code == PELexClass.TokenTimeTrue);
        }
    }
}
