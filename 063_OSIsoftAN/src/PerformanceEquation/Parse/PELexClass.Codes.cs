/*
 * Gives every parse-tree node and every evaluated value type an integer code, each equal to a
 * lexer token code. A node the parser builds straight from a token (PEYaccClass.Node) therefore
 * already carries its operation, with no mapping step between them. Many names are aliases of one
 * code, so code that switches on them sees them as a single case; C# would reject two aliases used
 * as labels in the same switch. The nested Tokens enum and the Marker enum reuse the same codes,
 * so their members cast to int compare directly with node and token codes, as
 * PEYaccClass.QuotedText does with Marker.
 */
namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// Codes of the parse tree and of the evaluated values. They share the lexer's code space: an
    /// operation is the code of the token that names it (PLUS is TokenPlus, ABS is TokenAbs), a value
    /// type is the code of the token that names that type (FLOAT is TokenNum, "number"; TIME is
    /// TokenTime, "time"), so tokenToString gives readable names for both. Codes from 300 up mark tree
    /// nodes that no token names.
    /// </summary>
    internal partial class PELexClass
    {
        #region value types

        /// <summary>A number (all numeric values are held as double).</summary>
        public const int FLOAT = TokenNum;
        /// <summary>
        /// The parser gives string literal nodes this code (as STRING), with the outer quotes
        /// removed and each doubled quote collapsed to one.
        /// </summary>
        public const int STR = TokenStringLiteral;
        public const int STRING = STR;
        /// <summary>
        /// Shares its code with CONSTANT and TFCONSTANT; the parser builds true and false nodes
        /// with TFCONSTANT, so a literal node and the boolean value type carry the same code.
        /// </summary>
        public const int BOOL = TokenBool;
        /// <summary>
        /// TIME is also DATETIMECONSTANT and BEFORE_ARRAY_CURLY, so a switch can hold only one of
        /// these three names as a case label.
        /// </summary>
        public const int TIME = TokenTime;
        /// <summary>
        /// TIME_SPAN is also TIMESPANCONSTANT and AFTER_ARRAY_CURLY; QuotedText gives quoted text
        /// classified as Marker.TimeInterval this code.
        /// </summary>
        public const int TIME_SPAN = TokenTimeInterval;
        public const int UOM = TokenUom;
        public const int ENUMERATION = TokenDigital;
        public const int VALUEARRAY = TokenArray;
        public const int ARRAY = VALUEARRAY;
        public const int EXCEPTION = TokenError;
        /// <summary>A value that holds nothing (a null value).</summary>
        public const int ID = TokenNull;
        /// <summary>
        /// Same code as NOOUTPUT below; the parser adds a NOOUTPUT node as the third child of an if
        /// that has no else.
        /// </summary>
        public const int NoOutput = TokenNoOutput;

        #endregion

        #region tree nodes

        /// <summary>Several statements; child i is the statement of output i.</summary>
        public const int EXPRESSION = TokenMultipleExpressionOperation;
        /// <summary>A list of arguments or values, read through PENode.GetExpressionList.</summary>
        public const int EXPRESSION_LIST = TokenExprList;
        /// <summary>
        /// The parser's List helper builds nodes with this code for bracket lists, multi-item 'in'
        /// sets and the values of list functions such as Avg.
        /// </summary>
        public const int M_SUBTREE = EXPRESSION_LIST;
        /// <summary>
        /// The parser only expects this token between statements and consumes it; no node carries
        /// it.
        /// </summary>
        public const int EXPRESSION_DELIMITER = TokenExprDelimiter;
        public const int COMMENT = TokenComment;
        /// <summary>A variable; its node indexes the outputs.</summary>
        public const int SYMBOL = TokenSymbol;
        /// <summary>
        /// The parser gives names this code, both assignment targets and references, with their
        /// text trimmed.
        /// </summary>
        public const int IDENTIFIER = SYMBOL;
        /// <summary>An attribute input; its node indexes the inputs.</summary>
        public const int TAG = TokenTag;
        /// <summary>
        /// QuotedText builds attribute nodes with PATHID and stores the new input definition on the
        /// node.
        /// </summary>
        public const int PATHID = TAG;
        public const int INPUT = TAG;
        /// <summary>"name := expression". Each one completes a top-level statement.</summary>
        public const int ASSIGN = TokenAssign;
        /// <summary>
        /// Same code as ASSIGN; the parser's assignment node has two children, the name and then
        /// the expression.
        /// </summary>
        public const int GOBBLE = ASSIGN;
        /// <summary>A numeric literal, read from the constants.</summary>
        public const int NUMERIC = TokenValue;
        /// <summary>
        /// The parser builds number literals with this code and stores the value, parsed with the
        /// invariant culture, in m_value.
        /// </summary>
        public const int NUMERICCONSTANT = NUMERIC;
        /// <summary>true or false, read from the constants.</summary>
        public const int CONSTANT = BOOL;
        /// <summary>
        /// Same code as BOOL and CONSTANT; used for the true and false literals.
        /// </summary>
        public const int TFCONSTANT = CONSTANT;
        /// <summary>A time parsed once when the tree is built, read from the constants.</summary>
        public const int DATETIMECONSTANT = TIME;
        public const int BEFORE_ARRAY_CURLY = DATETIMECONSTANT;
        /// <summary>A time span parsed once when the tree is built, read from the constants.</summary>
        public const int TIMESPANCONSTANT = TIME_SPAN;
        public const int AFTER_ARRAY_CURLY = TIMESPANCONSTANT;
        public const int UOMCONSTANT = UOM;
        /// <summary>A time text ('t', '*-1h', '1-Jan-2020'), parsed against the execution time.</summary>
        public const int RELTIME = TokenRelTime;
        /// <summary>'*', the execution time.</summary>
        public const int CURTIME = TokenCurtime;
        /// <summary>$val, the element that FilterData, MapData, FirstValue and LastValue test.</summary>
        public const int LAMBDA = TokenArrayLambda;
        /// <summary>
        /// The parser adds the call's arguments as children, in order, without grouping them into a
        /// list.
        /// </summary>
        public const int EXTERNALFUNCTION = TokenExternalFunction;
        /// <summary>array[index]</summary>
        public const int ARRBYINDEX = TokenOpenSqrBrkt;
        /// <summary>Catalogue entries whose name is no function of the lexer are left out.</summary>
        public const int ID_CHECK_FUNCTION = TokenUnknown;
        /// <summary>
        /// The code the lexer gives quoted text before QuotedText classifies it; Marker.Quote has
        /// the same value.
        /// </summary>
        public const int STRINGATTRIBUTE = TokenTagOrTime;
        /// <summary>
        /// These ten are plain numbers, not token codes, and take the consecutive values 300
        /// through 309.
        /// </summary>
        public const int STARTTIME = 300;
        public const int ENDTIME = 301;
        public const int INTERPOLATE = 302;
        public const int LEAD = 303;
        public const int BANG = 304;
        public const int CLIPLOWHIGH = 305;
        public const int INTEGRATION = 306;
        public const int DURATION = 307;
        public const int LOOKBACK = 308;
        public const int INTERPOLATENUM = 309;

        #endregion

        #region operators

        /// <summary>
        /// PLUS and MINUS nodes come straight from the operator token; a MINUS node has one child
        /// when unary and two when binary.
        /// </summary>
        public const int PLUS = TokenPlus;
        public const int MINUS = TokenMinus;
        public const int MULT = TokenMult;
        public const int DIVIDE = TokenDiv;
        public const int MODULO = TokenMod;
        /// <summary>The ^ operator.</summary>
        public const int EXP = TokenPow;
        /// <summary>
        /// The six comparison codes are their tokens' codes, and the parser builds each as a
        /// two-child node, left operand first.
        /// </summary>
        public const int GT = TokenGT;
        public const int GE = TokenGE;
        public const int EQ = TokenEQ;
        public const int NE = TokenNE;
        public const int LE = TokenLE;
        public const int LT = TokenLT;
        /// <summary>
        /// GTEQ and LTEQ repeat GE and LE; EQUAL, IS and ISNOT carry the codes of GE, GT and LT as
        /// written, so a switch label of one also matches the other.
        /// </summary>
        public const int GTEQ = GE;
        public const int LTEQ = LE;
        public const int EQUAL = GE;
        public const int IS = GT;
        public const int ISNOT = LT;
        /// <summary>
        /// NOT has one child; the parser allows it to repeat, as in 'not not a'.
        /// </summary>
        public const int NOT = TokenNot;
        /// <summary>
        /// AND and OR nodes have two children and nest to the left: 'a and b and c' is and(and(a,
        /// b), c).
        /// </summary>
        public const int AND = TokenAnd;
        public const int OR = TokenOr;
        /// <summary>
        /// IF has three children: the condition, the then-branch, and the else-branch or a NOOUTPUT
        /// node.
        /// </summary>
        public const int IF = TokenIf;
        /// <summary>
        /// The second child of IN is an EXPRESSION_LIST, a RANGEOP node or a single value,
        /// depending on how ParseSet read it.
        /// </summary>
        public const int IN = TokenIn;
        /// <summary>
        /// RANGEOP has two children, the low bound and then the high bound, each parsed as a sum.
        /// </summary>
        public const int RANGEOP = TokenRangeOp;

        #endregion

        #region functions

        /// <summary>
        /// Function nodes keep the code of the token that names them; the only exception is a Float
        /// call, which the parser gives the FLOAT code.
        /// </summary>
        public const int ABS = TokenAbs;
        public const int ACOS = TokenAcos;
        public const int ARRLENGTH = TokenArrayLength;
        public const int ASCII = TokenAscii;
        public const int ASIN = TokenAsin;
        public const int ATN = TokenAtn;
        public const int ATN2 = TokenAtn2;
        /// <summary>
        /// A list function: the parser passes its values as one child, either a list of two or more
        /// values or the single argument unchanged.
        /// </summary>
        public const int AVG = TokenAvg;
        public const int AVERAGE = AVG;
        public const int BADVAL = TokenBadVal;
        public const int ISBAD = BADVAL;
        public const int BOD = TokenBod;
        public const int BOM = TokenBom;
        public const int BONM = TokenBonm;
        public const int CEILING = TokenCeiling;
        public const int CHAR = TokenChar;
        public const int COMPARE = TokenCompare;
        public const int CONCAT = TokenConcat;
        public const int CONTAINS = TokenContains;
        public const int CONVERT = TokenConvert;
        public const int COS = TokenCos;
        public const int COSH = TokenCosh;
        public const int COT = TokenCot;
        public const int COTH = TokenCoth;
        public const int COVARIANCE = TokenCov;
        public const int CSC = TokenCsc;
        public const int CSCH = TokenCsch;
        /// <summary>
        /// CURVE's children are x and then either a PairList of (x, y) pairs or the single argument
        /// that follows x.
        /// </summary>
        public const int CURVE = TokenCurve;
        public const int DAY = TokenDay;
        public const int DAYSEC = TokenDaySec;
        public const int DELTAVALUE = TokenDeltaValue;
        public const int DIGSTATE = TokenDigState;
        public const int DIGTEXT = TokenDigText;
        public const int E = TokenE;
        public const int EVENTCOUNT = TokenEventCount;
        /// <summary>
        /// The parser also attaches an input definition built from the call's text and adds it to
        /// the inputs when the definition is not null.
        /// </summary>
        public const int EVENTFRAME = TokenEventFrame;
        public const int EXIT = TokenExit;
        /// <summary>The Exp function.</summary>
        public const int EXP10 = TokenExp;
        public const int FILTERDATA = TokenFilterData;
        /// <summary>
        /// The FIND...TIME names use the TokenTime* codes and the FIND...TIMESTR names use the
        /// TokenFind* codes; IS_NOT_EQUAL, GREATEST, LEAST, ABOVE, ABOVE_AMOUNT, BELOW and
        /// BELOW_AMOUNT below repeat some of these codes.
        /// </summary>
        public const int FINDCHGTIME = TokenTimeEq;
        public const int FINDESCTIME = TokenTimeGE;
        public const int FINDLOCTIME = TokenTimeGT;
        public const int FINDLTITIME = TokenTimeLE;
        public const int FINDNEGTIME = TokenTimeLT;
        public const int FINDPOSTIME = TokenTimeNE;
        public const int FINDCHGTIMESTR = TokenFindEq;
        public const int FINDESCTIMESTR = TokenFindGE;
        public const int FINDLOCTIMESTR = TokenFindGT;
        public const int FINDLTITIMESTR = TokenFindLE;
        public const int FINDNEGTIMESTR = TokenFindLT;
        public const int FINDPOSTIMESTR = TokenFindNE;
        public const int IS_NOT_EQUAL = TokenTimeNE;
        public const int GREATEST = TokenFindEq;
        public const int LEAST = TokenFindNE;
        public const int ABOVE = TokenFindGE;
        public const int ABOVE_AMOUNT = TokenFindGT;
        public const int BELOW = TokenFindLE;
        public const int BELOW_AMOUNT = TokenFindLT;
        public const int FIRSTVAL = TokenFirstValue;
        public const int FLOOR = TokenFloor;
        public const int FORMAT = TokenFormat;
        public const int FRAC = TokenFrac;
        public const int HVH = TokenHasChanged;
        public const int HVC = TokenHasValueChanged;
        public const int HOUR = TokenHour;
        public const int INSTR = TokenInStr;
        public const int INT = TokenInt;
        public const int ISDATA = TokenInterpolatedValues;
        public const int ISSET = TokenIsSet;
        public const int LASTVAL = TokenLastValue;
        public const int LCASE = TokenLCase;
        public const int LEFT = TokenLeft;
        public const int LEN = TokenLen;
        public const int LINREG = TokenLinRegr;
        public const int LOG = TokenLog;
        public const int LOG10 = TokenLog10;
        public const int LOGBASE = TokenLogbase;
        public const int LTRIM = TokenLTrim;
        public const int MAPDATA = TokenMapData;
        public const int MAX = TokenMax;
        public const int MAXIMUM = MAX;
        public const int MEDIAN = TokenMedian;
        public const int MID = TokenMid;
        public const int MIN = TokenMin;
        public const int MINIMUM = MIN;
        public const int MINUTE = TokenMinute;
        public const int MONTH = TokenMonth;
        public const int NEXTEVENT = TokenNextEvent;
        public const int NEXTVAL = TokenNextVal;
        public const int NOON = TokenNoon;
        /// <summary>
        /// Same code as NoOutput in the value types.
        /// </summary>
        public const int NOOUTPUT = TokenNoOutput;
        public const int NORMALRND = TokenNormalrnd;
        public const int NUMCHG = TokenNumOfChanges;
        public const int PARSETIME = TokenParseTime;
        public const int PCTGOOD = TokenPctGood;
        public const int PI = TokenPi;
        public const int POISSON = TokenPoisson;
        /// <summary>
        /// POLY's children are x and then the coefficients, gathered in one list when there is more
        /// than one.
        /// </summary>
        public const int POLY = TokenPoly;
        /// <summary>The Pow function.</summary>
        public const int POW = TokenPowFunc;
        public const int PREVEVENT = TokenPrevEvent;
        public const int PREVVAL = TokenPrevVal;
        public const int PSTDEV = TokenPStDev;
        public const int RAND = TokenRand;
        public const int RANGE = TokenRange;
        public const int RATE = TokenRate;
        public const int RECDATA = TokenRecordedValues;
        public const int RECVALUES = TokenRecordedValuesByCount;
        public const int REMAINDER = TokenRemainder;
        public const int RIGHT = TokenRight;
        public const int ROUND = TokenRound;
        public const int ROUNDFRAC = TokenRoundfrac;
        public const int RTRIM = TokenRTrim;
        public const int SEC = TokenSec;
        public const int SECH = TokenSech;
        public const int SECOND = TokenSecond;
        public const int SECSINCECHANGE = TokenSecSinceChange;
        public const int SGN = TokenSgn;
        public const int SIN = TokenSin;
        public const int SINH = TokenSinh;
        public const int SPLIT = TokenSplit;
        public const int SQR = TokenSqr;
        public const int SSTDEV = TokenSStDev;
        public const int STATE = TokenStateNo;
        public const int STDEV = TokenStDev;
        public const int SATPFROMT = TokenSteam_TsatP;
        public const int SATHFROMP = TokenSteam_HsatP;
        public const int SATSFROMP = TokenSteam_SsatP;
        public const int SATVFROMP = TokenSteam_VsatP;
        public const int SATPFROMT88 = TokenSteam_PsatT;
        public const int SATHFROMT88 = TokenSteam_HsatT;
        public const int SATSFROMT88 = TokenSteam_SsatT;
        public const int SATVFROMT88 = TokenSteam_VsatT;
        public const int STMPROPVPT = TokenSteam_VPT;
        public const int STMPROPVPTL = TokenSteam_VPTL;
        public const int STMPROPVPH = TokenSteam_VPH;
        public const int STMPROPVPS = TokenSteam_VPS;
        public const int STMPROPHPT = TokenSteam_HPT;
        public const int STMPROPHPTL = TokenSteam_HPTL;
        public const int STMPROPHPS = TokenSteam_HPS;
        public const int STMPROPSPT = TokenSteam_SPT;
        public const int STMPROPSPTL = TokenSteam_SPTL;
        public const int STMPROPSPH = TokenSteam_SPH;
        public const int STMPROPTPH = TokenSteam_TPH;
        public const int STMPROPTPS = TokenSteam_TPS;
        public const int STMPROPXPH = TokenSteam_XPH;
        public const int STMPROPXPS = TokenSteam_XPS;
        public const int STMPROPHPX = TokenSteam_HPX;
        public const int STMPROPSPX = TokenSteam_SPX;
        public const int STMPROPVPX = TokenSteam_VPX;
        /// <summary>The String function (STRING is the string value type).</summary>
        public const int STRING_METHOD = TokenString;
        public const int TAGAVG = TokenTagAvg;
        public const int TAGBAD = TokenTagBad;
        public const int TAGDESC = TokenTagDesc;
        public const int TAGEU = TokenTagEU;
        public const int TAGEXDESC = TokenTagExDesc;
        public const int TAGMAX = TokenTagMax;
        public const int TAGMEAN = TokenTagMean;
        public const int TAGMIN = TokenTagMin;
        public const int TAGNAME = TokenTagName;
        public const int TAGNUM = TokenTagNum;
        public const int TAGSOURCE = TokenTagSource;
        public const int TAGSPAN = TokenTagSpan;
        public const int TAGTOT = TokenTagTot;
        public const int TAGTYPE = TokenTagType;
        public const int TAGTYPVAL = TokenTagTypVal;
        public const int TAGVAL = TokenTagVal;
        public const int TAGZERO = TokenTagZero;
        public const int TAN = TokenTan;
        public const int TANH = TokenTanh;
        /// <summary>
        /// The parser treats Text like a list function: its values become one child.
        /// </summary>
        public const int TEXT = TokenText;
        public const int TIMESTAMP = TokenTimeStamp;
        public const int TOTAL = TokenTotal;
        public const int TRIM = TokenTrim;
        public const int TRUNC = TokenTrunc;
        public const int UCASE = TokenUCase;
        public const int WEEKDAY = TokenWeekday;
        public const int YEAR = TokenYear;
        public const int YEARDAY = TokenYearday;

        #endregion

        /// <summary>
        /// Value types under the names the summaries use.
        /// </summary>
        internal enum Tokens
        {
            /// <summary>No value seen yet.</summary>
            INTERRUPTED = TokenUnknown,
            /// <summary>
            /// Each member takes a code from the constants, so a value cast to int compares
            /// directly with a value type code; INT32 carries TokenInt, the code of the INT
            /// function.
            /// </summary>
            REAL32 = FLOAT,
            INT32 = TokenInt,
            /// <summary>
            /// Qualified with PELexClass because an unqualified TIME inside this enum would name
            /// the member being declared.
            /// </summary>
            TIME = PELexClass.TIME,
            VALUESET = ENUMERATION,
            ARRAY = VALUEARRAY,
            /// <summary>Values that hold nothing; summaries skip them.</summary>
            DISCRETE = ID,
            /// <summary>
            /// HISTORY has STDEV's code, and MEDIAN has the MEDIAN function's code.
            /// </summary>
            HISTORY = TokenStDev,
            MEDIAN = TokenMedian,
        }
    }

    /// <summary>
    /// How the lexer marks quoted text and what it turns into.
    /// </summary>
    internal enum Marker
    {
        /// <summary>
        /// The lexer's code for quoted text; QuotedText passes such a lexeme to TagOrTime and
        /// switches on the Marker code it returns.
        /// </summary>
        Quote = PELexClass.TokenTagOrTime,
        /// <summary>
        /// QuotedText has no case for this code, so it falls to the default branch and becomes an
        /// attribute input.
        /// </summary>
        TagName = PELexClass.TokenTag,
        /// <summary>
        /// QuotedText turns this classification into a RELTIME node.
        /// </summary>
        Time = PELexClass.TokenTime,
        /// <summary>
        /// QuotedText turns this classification into a CURTIME node.
        /// </summary>
        TimeAsterisk = PELexClass.TokenCurtime,
        /// <summary>
        /// QuotedText turns this classification into a TIMESPANCONSTANT node.
        /// </summary>
        TimeInterval = PELexClass.TokenTimeInterval,
        /// <summary>
        /// Shares its code with RELTIME.
        /// </summary>
        TimeLiteral = PELexClass.TokenRelTime,
        Period = PELexClass.TokenPoint,
    }
}
