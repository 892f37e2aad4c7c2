/*
 * Defines a data-contract enum that is serialized as StatisticsAggregate in the PI.AF.Analysis
 * namespace. It holds two leading members, then one member per expression token kind starting from
 * a fixed number, then runs of size-suffixed members for expressions, inputs, outputs, node depth,
 * node count and expression length. Every member carries EnumMember without a Value, so
 * DataContractSerializer writes the member name; renaming a member changes the serialized form,
 * while reordering changes only the underlying integers. Only two members have explicit numbers,
 * and every other member takes the previous value plus one.
 */
using System.Runtime.Serialization;

namespace OSIsoft.AF.Analysis {
    /// <summary>
    /// Different tokens
    /// </summary>
    [DataContract(Name = "StatisticsAggregate", Namespace = "PI.AF.Analysis")]
    enum PEStatisticsAggregate {
        /// <summary>
        /// Number gets 0 and NumWithComments gets 1 by default. No member is defined from 2 to 51,
        /// so an integer in that range cast to this enum has no name and no EnumMember to serialize
        /// as.
        /// </summary>
        [EnumMember]
        Number,
        [EnumMember]
        NumWithComments,
        /// <summary>
        /// The explicit 52 anchors the token block: Symbol is 52, Annotation 53, ArrayLambda 54 and
        /// ExternalFunction 55.
        /// </summary>
        [EnumMember]
        NumToken_Symbol = 52,
        [EnumMember]
        NumToken_Annotation,
        [EnumMember]
        NumToken_ArrayLambda,
        [EnumMember]
        NumToken_ExternalFunction,
        /// <summary>
        /// BeginMarker is pinned to 57, which leaves 56 without a member. One member added between
        /// ExternalFunction and this line would take 56. A second one would also take 57 and share
        /// that value with BeginMarker, which C# allows without any error.
        /// </summary>
        [EnumMember]
        NumToken_BeginMarker = 57,
        /// <summary>
        /// Every member from here down counts up from BeginMarker's 57. Inserting a member anywhere
        /// below shifts the number of everything after it; for example, one added before Error
        /// moves Error from 58 to 59.
        /// </summary>
        [EnumMember]
        NumToken_Error,
        [EnumMember]
        NumToken_WhiteSpace,
        [EnumMember]
        NumToken_Comment,
        [EnumMember]
        NumToken_Unknown,
        [EnumMember]
        NumToken_Null,
        [EnumMember]
        NumToken_Time,
        [EnumMember]
        NumToken_Value,
        [EnumMember]
        NumToken_Uom,
        [EnumMember]
        NumToken_Array,
        [EnumMember]
        NumToken_Tag,
        [EnumMember]
        NumToken_Digital,
        [EnumMember]
        NumToken_MultipleExpressionOperation,
        [EnumMember]
        NumToken_Pair,
        [EnumMember]
        NumToken_PairList,
        [EnumMember]
        NumToken_ExprList,
        /// <summary>
        /// PunctuationBegin (73) and PunctuationEnd (83) bracket the punctuation tokens, OParen 74
        /// through ExprDelimiter 82. New punctuation members must go between these two to fall
        /// inside that numeric span.
        /// </summary>
        [EnumMember]
        NumToken_PunctuationBegin,
        [EnumMember]
        NumToken_OParen,
        [EnumMember]
        NumToken_CParen,
        [EnumMember]
        NumToken_OpenSqrBrkt,
        [EnumMember]
        NumToken_ClosedSqrBrkt,
        [EnumMember]
        NumToken_Point,
        [EnumMember]
        NumToken_Comma,
        [EnumMember]
        NumToken_Colon,
        [EnumMember]
        NumToken_Ellipsis,
        [EnumMember]
        NumToken_ExprDelimiter,
        [EnumMember]
        NumToken_PunctuationEnd,
        /// <summary>
        /// Bool (84) through Curtime (90) lie outside both the punctuation pair and the operator
        /// pair that follows.
        /// </summary>
        [EnumMember]
        NumToken_Bool,
        [EnumMember]
        NumToken_Num,
        [EnumMember]
        NumToken_StringLiteral,
        [EnumMember]
        NumToken_TagOrTime,
        [EnumMember]
        NumToken_TimeInterval,
        [EnumMember]
        NumToken_RelTime,
        [EnumMember]
        NumToken_Curtime,
        /// <summary>
        /// OperatorBegin (91) and OperatorEnd (113) enclose the operator and keyword tokens, Assign
        /// 92 through RangeOp 112.
        /// </summary>
        [EnumMember]
        NumToken_OperatorBegin,
        [EnumMember]
        NumToken_Assign,
        [EnumMember]
        NumToken_Plus,
        [EnumMember]
        NumToken_Minus,
        [EnumMember]
        NumToken_Div,
        [EnumMember]
        NumToken_Mult,
        [EnumMember]
        NumToken_Pow,
        [EnumMember]
        NumToken_GT,
        [EnumMember]
        NumToken_GE,
        [EnumMember]
        NumToken_EQ,
        [EnumMember]
        NumToken_NE,
        [EnumMember]
        NumToken_LE,
        [EnumMember]
        NumToken_LT,
        [EnumMember]
        NumToken_Mod,
        [EnumMember]
        NumToken_Not,
        [EnumMember]
        NumToken_And,
        [EnumMember]
        NumToken_Or,
        [EnumMember]
        NumToken_If,
        [EnumMember]
        NumToken_Then,
        [EnumMember]
        NumToken_Else,
        [EnumMember]
        NumToken_In,
        [EnumMember]
        NumToken_RangeOp,
        [EnumMember]
        NumToken_OperatorEnd,
        /// <summary>
        /// FuncBegin (114) and FuncEnd (284) enclose 169 function tokens, from Abs at 115 through
        /// Yearday at 283. Inserting one in the middle of this list renumbers every later function
        /// as well as all the size members.
        /// </summary>
        [EnumMember]
        NumToken_FuncBegin,
        [EnumMember]
        NumToken_Abs,
        [EnumMember]
        NumToken_Acos,
        [EnumMember]
        NumToken_ArrLength,
        [EnumMember]
        NumToken_Ascii,
        [EnumMember]
        NumToken_Asin,
        [EnumMember]
        NumToken_Atn,
        [EnumMember]
        NumToken_Atn3,
        [EnumMember]
        NumToken_Avg,
        [EnumMember]
        NumToken_BadVal,
        [EnumMember]
        NumToken_Bod,
        [EnumMember]
        NumToken_Bom,
        [EnumMember]
        NumToken_Bonm,
        [EnumMember]
        NumToken_Ceiling,
        [EnumMember]
        NumToken_Char,
        [EnumMember]
        NumToken_Compare,
        [EnumMember]
        NumToken_Concat,
        [EnumMember]
        NumToken_Contains,
        [EnumMember]
        NumToken_Convert,
        [EnumMember]
        NumToken_Cos,
        [EnumMember]
        NumToken_Cosh,
        [EnumMember]
        NumToken_Cot,
        [EnumMember]
        NumToken_Coth,
        [EnumMember]
        NumToken_Cov,
        [EnumMember]
        NumToken_Csc,
        [EnumMember]
        NumToken_Csch,
        [EnumMember]
        NumToken_Curve,
        [EnumMember]
        NumToken_Day,
        [EnumMember]
        NumToken_DaySec,
        [EnumMember]
        NumToken_DeltaValue,
        [EnumMember]
        NumToken_DigState,
        [EnumMember]
        NumToken_DigText,
        [EnumMember]
        NumToken_E,
        [EnumMember]
        NumToken_EventCount,
        [EnumMember]
        NumToken_EventFrame,
        [EnumMember]
        NumToken_Exit,
        [EnumMember]
        NumToken_Exp,
        [EnumMember]
        NumToken_FilterData,
        [EnumMember]
        NumToken_FindEq,
        [EnumMember]
        NumToken_FindGE,
        [EnumMember]
        NumToken_FindGT,
        [EnumMember]
        NumToken_FindLE,
        [EnumMember]
        NumToken_FindLT,
        [EnumMember]
        NumToken_FindNE,
        [EnumMember]
        NumToken_FirstVal,
        [EnumMember]
        NumToken_Float,
        [EnumMember]
        NumToken_Floor,
        [EnumMember]
        NumToken_Format,
        [EnumMember]
        NumToken_Frac,
        [EnumMember]
        NumToken_HasChanged,
        [EnumMember]
        NumToken_HasValueChanged,
        [EnumMember]
        NumToken_Hour,
        [EnumMember]
        NumToken_InStr,
        [EnumMember]
        NumToken_Int,
        [EnumMember]
        NumToken_InterpolatedValues,
        [EnumMember]
        NumToken_IsSet,
        [EnumMember]
        NumToken_LastVal,
        [EnumMember]
        NumToken_LCase,
        [EnumMember]
        NumToken_Left,
        [EnumMember]
        NumToken_Len,
        [EnumMember]
        NumToken_LinRegr,
        [EnumMember]
        NumToken_Log,
        [EnumMember]
        NumToken_Log11,
        [EnumMember]
        NumToken_Logbase,
        [EnumMember]
        NumToken_LTrim,
        [EnumMember]
        NumToken_MapData,
        [EnumMember]
        NumToken_Max,
        [EnumMember]
        NumToken_Median,
        [EnumMember]
        NumToken_Mid,
        [EnumMember]
        NumToken_Min,
        [EnumMember]
        NumToken_Minute,
        [EnumMember]
        NumToken_Month,
        [EnumMember]
        NumToken_NextEvent,
        [EnumMember]
        NumToken_NextVal,
        [EnumMember]
        NumToken_Noon,
        [EnumMember]
        NumToken_NoOutput,
        [EnumMember]
        NumToken_Normalrnd,
        [EnumMember]
        NumToken_NumOfChanges,
        [EnumMember]
        NumToken_ParseTime,
        [EnumMember]
        NumToken_PctGood,
        [EnumMember]
        NumToken_Pi,
        [EnumMember]
        NumToken_Poisson,
        [EnumMember]
        NumToken_Poly,
        [EnumMember]
        NumToken_PowFunc,
        [EnumMember]
        NumToken_PrevEvent,
        [EnumMember]
        NumToken_PrevVal,
        [EnumMember]
        NumToken_PStDev,
        [EnumMember]
        NumToken_Rand,
        [EnumMember]
        NumToken_Range,
        [EnumMember]
        NumToken_Rate,
        [EnumMember]
        NumToken_RecordedValues,
        [EnumMember]
        NumToken_RecordedValuesByCount,
        [EnumMember]
        NumToken_Remainder,
        [EnumMember]
        NumToken_Right,
        [EnumMember]
        NumToken_Round,
        [EnumMember]
        NumToken_Roundfrac,
        [EnumMember]
        NumToken_RTrim,
        [EnumMember]
        NumToken_Sec,
        [EnumMember]
        NumToken_Sech,
        [EnumMember]
        NumToken_Second,
        [EnumMember]
        NumToken_SecSinceChange,
        [EnumMember]
        NumToken_Sgn,
        [EnumMember]
        NumToken_Sin,
        [EnumMember]
        NumToken_Sinh,
        [EnumMember]
        NumToken_Split,
        [EnumMember]
        NumToken_Sqr,
        [EnumMember]
        NumToken_SStDev,
        [EnumMember]
        NumToken_StateNo,
        [EnumMember]
        NumToken_StDev,
        [EnumMember]
        NumToken_Steam_TsatP,
        [EnumMember]
        NumToken_Steam_HsatP,
        [EnumMember]
        NumToken_Steam_SsatP,
        [EnumMember]
        NumToken_Steam_VsatP,
        [EnumMember]
        NumToken_Steam_PsatT,
        [EnumMember]
        NumToken_Steam_HsatT,
        [EnumMember]
        NumToken_Steam_SsatT,
        [EnumMember]
        NumToken_Steam_VsatT,
        [EnumMember]
        NumToken_Steam_VPT,
        [EnumMember]
        NumToken_Steam_VPTL,
        [EnumMember]
        NumToken_Steam_VPH,
        [EnumMember]
        NumToken_Steam_VPS,
        [EnumMember]
        NumToken_Steam_HPT,
        [EnumMember]
        NumToken_Steam_HPTL,
        [EnumMember]
        NumToken_Steam_HPS,
        [EnumMember]
        NumToken_Steam_SPT,
        [EnumMember]
        NumToken_Steam_SPTL,
        [EnumMember]
        NumToken_Steam_SPH,
        [EnumMember]
        NumToken_Steam_TPH,
        [EnumMember]
        NumToken_Steam_TPS,
        [EnumMember]
        NumToken_Steam_XPH,
        [EnumMember]
        NumToken_Steam_XPS,
        [EnumMember]
        NumToken_Steam_HPX,
        [EnumMember]
        NumToken_Steam_SPX,
        [EnumMember]
        NumToken_Steam_VPX,
        [EnumMember]
        NumToken_String,
        [EnumMember]
        NumToken_TagAvg,
        [EnumMember]
        NumToken_TagBad,
        [EnumMember]
        NumToken_TagDesc,
        [EnumMember]
        NumToken_TagEU,
        [EnumMember]
        NumToken_TagExDesc,
        [EnumMember]
        NumToken_TagMax,
        [EnumMember]
        NumToken_TagMean,
        [EnumMember]
        NumToken_TagMin,
        [EnumMember]
        NumToken_TagName,
        [EnumMember]
        NumToken_TagNum,
        [EnumMember]
        NumToken_TagSource,
        [EnumMember]
        NumToken_TagSpan,
        [EnumMember]
        NumToken_TagTot,
        [EnumMember]
        NumToken_TagType,
        [EnumMember]
        NumToken_TagTypVal,
        [EnumMember]
        NumToken_TagVal,
        [EnumMember]
        NumToken_TagZero,
        [EnumMember]
        NumToken_Tan,
        [EnumMember]
        NumToken_Tanh,
        [EnumMember]
        NumToken_Text,
        [EnumMember]
        NumToken_TimeEq,
        [EnumMember]
        NumToken_TimeGE,
        [EnumMember]
        NumToken_TimeGT,
        [EnumMember]
        NumToken_TimeLE,
        [EnumMember]
        NumToken_TimeLT,
        [EnumMember]
        NumToken_TimeNE,
        [EnumMember]
        NumToken_TimeStamp,
        [EnumMember]
        NumToken_TimeTrue,
        [EnumMember]
        NumToken_Total,
        [EnumMember]
        NumToken_Trim,
        [EnumMember]
        NumToken_Trunc,
        [EnumMember]
        NumToken_UCase,
        [EnumMember]
        NumToken_Weekday,
        [EnumMember]
        NumToken_Year,
        [EnumMember]
        NumToken_Yearday,
        /// <summary>
        /// FuncEnd takes 284 because it directly follows Yearday at 283.
        /// </summary>
        [EnumMember]
        NumToken_FuncEnd,
        /// <summary>
        /// EndMarker takes 285 and closes the token block. The size runs below continue from 286,
        /// and none of them has an explicit value.
        /// </summary>
        [EnumMember]
        NumToken_EndMarker,

        /// <summary>
        /// NumExpressions runs from _1 at 286 to _Max at 291. Its suffixes double 1, 2, 4, 8, 16,
        /// and _Max comes after the largest.
        /// </summary>
        [EnumMember]
        NumExpressions_1,
        [EnumMember]
        NumExpressions_2,
        [EnumMember]
        NumExpressions_4,
        [EnumMember]
        NumExpressions_8,
        [EnumMember]
        NumExpressions_16,
        [EnumMember]
        NumExpressions_Max,

        /// <summary>
        /// NumSingleValueInputs takes 292 through 297, using the same 1, 2, 4, 8, 16 suffixes as
        /// NumExpressions.
        /// </summary>
        [EnumMember]
        NumSingleValueInputs_1,
        [EnumMember]
        NumSingleValueInputs_2,
        [EnumMember]
        NumSingleValueInputs_4,
        [EnumMember]
        NumSingleValueInputs_8,
        [EnumMember]
        NumSingleValueInputs_16,
        [EnumMember]
        NumSingleValueInputs_Max, // Largest (16+)

        /// <summary>
        /// NumAttributeInputs is the shortest run, 298 through 301. It stops at the _4 suffix
        /// before _Max.
        /// </summary>
        [EnumMember]
        NumAttributeInputs_1,
        [EnumMember]
        NumAttributeInputs_2,
        [EnumMember]
        NumAttributeInputs_4,
        [EnumMember]
        NumAttributeInputs_Max, // Largest (4+)

        /// <summary>
        /// NumDataInputs takes 302 through 307, with suffixes up to 16.
        /// </summary>
        [EnumMember]
        NumDataInputs_1,
        [EnumMember]
        NumDataInputs_2,
        [EnumMember]
        NumDataInputs_4,
        [EnumMember]
        NumDataInputs_8,
        [EnumMember]
        NumDataInputs_16,
        [EnumMember]
        NumDataInputs_Max,

        /// <summary>
        /// NumMappedOutputs takes 308 through 312 and stops at the _8 suffix.
        /// </summary>
        [EnumMember]
        NumMappedOutputs_1,
        [EnumMember]
        NumMappedOutputs_2,
        [EnumMember]
        NumMappedOutputs_4,
        [EnumMember]
        NumMappedOutputs_8,
        [EnumMember]
        NumMappedOutputs_Max,

        /// <summary>
        /// NodeDepth carries the doubling on to 64 and spans 313 through 320.
        /// </summary>
        [EnumMember]
        NodeDepth_1,
        [EnumMember]
        NodeDepth_2,
        [EnumMember]
        NodeDepth_4,
        [EnumMember]
        NodeDepth_8,
        [EnumMember]
        NodeDepth_16,
        [EnumMember]
        NodeDepth_32,
        [EnumMember]
        NodeDepth_64,
        [EnumMember]
        NodeDepth_Max,

        /// <summary>
        /// NodeCount has no _2 member: _1 is 321, _4 is 322, and the run ends with _Max at 328.
        /// </summary>
        [EnumMember]
        NodeCount_1,
        [EnumMember]
        NodeCount_4,
        [EnumMember]
        NodeCount_8,
        [EnumMember]
        NodeCount_16,
        [EnumMember]
        NodeCount_32,
        [EnumMember]
        NodeCount_64,
        [EnumMember]
        NodeCount_128,
        [EnumMember]
        NodeCount_Max,

        /// <summary>
        /// ExpressionLength jumps from _1 (329) straight to _8 (330), then doubles up to _2048
        /// before _Max.
        /// </summary>
        [EnumMember]
        ExpressionLength_1,
        [EnumMember]
        ExpressionLength_8,
        [EnumMember]
        ExpressionLength_16,
        [EnumMember]
        ExpressionLength_32,
        [EnumMember]
        ExpressionLength_64,
        [EnumMember]
        ExpressionLength_128,
        [EnumMember]
        ExpressionLength_256,
        [EnumMember]
        ExpressionLength_512,
        [EnumMember]
        ExpressionLength_1024,
        [EnumMember]
        ExpressionLength_2048,
        /// <summary>
        /// ExpressionLength_Max takes 339, the highest value in the enum. Members added after it
        /// renumber nothing, but any member added above it shifts this value.
        /// </summary>
        [EnumMember]
        ExpressionLength_Max,
    };
}
