/*
 * Turns equation text into a list of PEToken objects with errors attached. The base lexer runs on
 * one static table that all instances share, and passes each lexeme to complete. complete records
 * the lexeme, turns blank or comment text into whitespace and comment tokens, registers a symbol
 * followed by := as an output variable, and flags symbols read before they are assigned. error
 * records a rejected lexeme the same way, picks a message from its neighbours and flushes the
 * consumer. SetErrorToken marks tokens later through the list index complete stores on each
 * lexeme, and static helpers map token numbers to text and back.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// Defines lexical parser
    /// </summary>
    internal partial class PELexClass : SSLex
    {
        public const int ExprMain = 0;

        /// <summary>
        /// complete and error compare lexeme.token() with these constants, so they only classify
        /// correctly when the lexer table reports the same numbers.
        /// </summary>
        public const int TokenSymbol = 52;
        public const int TokenAnnotation = 53;
        public const int TokenArrayLambda = 54;
        public const int TokenExternalFunction = 55;
        /// <summary>
        /// Lower bound of the full-range search in stringToToken. complete also checks any token
        /// number below this value for blank or comment text, which covers the four constants
        /// declared before it.
        /// </summary>
        public const int TokenBeginMarker = 57;
        public const int TokenError = 58;
        /// <summary>
        /// complete assigns this to blank lexemes, and tokenToString gives it empty text. complete
        /// reports no expression delimiter for it.
        /// </summary>
        public const int TokenWhiteSpace = 59;
        public const int TokenComment = 60;
        /// <summary>
        /// stringToToken returns this when no name matches, and tokenToString maps it to empty
        /// text.
        /// </summary>
        public const int TokenUnknown = 61;
        public const int TokenNull = 62;
        public const int TokenTime = 63;
        public const int TokenValue = 64;
        public const int TokenUom = 65;
        public const int TokenArray = 66;
        public const int TokenTag = 67;
        public const int TokenDigital = 68;
        public const int TokenMultipleExpressionOperation = 69;
        public const int TokenPair = 70;
        public const int TokenPairList = 71;
        public const int TokenExprList = 72;
        /// <summary>
        /// Punctuation tokens lie strictly between this marker and TokenPunctuationEnd, that is 74
        /// to 82. The markers themselves only bound the block and carry placeholder text.
        /// </summary>
        public const int TokenPunctuationBegin = 73;
        public const int TokenOParen = 74;
        public const int TokenCParen = 75;
        public const int TokenOpenSqrBrkt = 76;
        public const int TokenClosedSqrBrkt = 77;
        public const int TokenPoint = 78;
        public const int TokenComma = 79;
        public const int TokenColon = 80;
        public const int TokenEllipsis = 81;
        public const int TokenExprDelimiter = 82;
        public const int TokenPunctuationEnd = 83;
        public const int TokenBool = 84;
        public const int TokenNum = 85;
        public const int TokenStringLiteral = 86;
        public const int TokenTagOrTime = 87;
        public const int TokenTimeInterval = 88;
        public const int TokenRelTime = 89;
        public const int TokenCurtime = 90;
        /// <summary>
        /// Operators lie between this marker and TokenOperatorEnd. GetOperatorList walks 92 through
        /// 112, so a new operator must be numbered inside that block to be listed.
        /// </summary>
        public const int TokenOperatorBegin = 91;
        public const int TokenAssign = 92;
        public const int TokenPlus = 93;
        public const int TokenMinus = 94;
        public const int TokenDiv = 95;
        public const int TokenMult = 96;
        public const int TokenPow = 97;
        public const int TokenGT = 98;
        public const int TokenGE = 99;
        public const int TokenEQ = 100;
        public const int TokenNE = 101;
        public const int TokenLE = 102;
        public const int TokenLT = 103;
        public const int TokenMod = 104;
        public const int TokenNot = 105;
        public const int TokenAnd = 106;
        public const int TokenOr = 107;
        public const int TokenIf = 108;
        public const int TokenThen = 109;
        public const int TokenElse = 110;
        public const int TokenIn = 111;
        public const int TokenRangeOp = 112;
        public const int TokenOperatorEnd = 113;
        /// <summary>
        /// Functions run from TokenAbs (115) up to TokenFuncEnd (284, exclusive). GetFunctionList
        /// depends on that contiguous block, so a new function needs a number inside it and a
        /// matching tokenToString case.
        /// </summary>
        public const int TokenFuncBegin = 114;
        public const int TokenAbs = 115;
        public const int TokenAcos = 116;
        public const int TokenArrayLength = 117;
        public const int TokenAscii = 118;
        public const int TokenAsin = 119;
        public const int TokenAtn = 120;
        public const int TokenAtn2 = 121;
        public const int TokenAvg = 122;
        public const int TokenBadVal = 123;
        public const int TokenBod = 124;
        public const int TokenBom = 125;
        public const int TokenBonm = 126;
        public const int TokenCeiling = 127;
        public const int TokenChar = 128;
        public const int TokenCompare = 129;
        public const int TokenConcat = 130;
        public const int TokenContains = 131;
        public const int TokenConvert = 132;
        public const int TokenCos = 133;
        public const int TokenCosh = 134;
        public const int TokenCot = 135;
        public const int TokenCoth = 136;
        public const int TokenCov = 137;
        public const int TokenCsc = 138;
        public const int TokenCsch = 139;
        public const int TokenCurve = 140;
        public const int TokenDay = 141;
        public const int TokenDaySec = 142;
        public const int TokenDeltaValue = 143;
        public const int TokenDigState = 144;
        public const int TokenDigText = 145;
        public const int TokenE = 146;
        public const int TokenEventCount = 147;
        public const int TokenEventFrame = 148;
        public const int TokenExit = 149;
        public const int TokenExp = 150;
        public const int TokenFilterData = 151;
        public const int TokenFindEq = 152;
        public const int TokenFindGE = 153;
        public const int TokenFindGT = 154;
        public const int TokenFindLE = 155;
        public const int TokenFindLT = 156;
        public const int TokenFindNE = 157;
        public const int TokenFirstValue = 158;
        public const int TokenFloat = 159;
        public const int TokenFloor = 160;
        public const int TokenFormat = 161;
        public const int TokenFrac = 162;
        public const int TokenHasChanged = 163;
        public const int TokenHasValueChanged = 164;
        public const int TokenHour = 165;
        public const int TokenInStr = 166;
        public const int TokenInt = 167;
        public const int TokenInterpolatedValues = 168;
        public const int TokenIsSet = 169;
        public const int TokenLastValue = 170;
        public const int TokenLCase = 171;
        public const int TokenLeft = 172;
        public const int TokenLen = 173;
        public const int TokenLinRegr = 174;
        public const int TokenLog = 175;
        public const int TokenLog10 = 176;
        public const int TokenLogbase = 177;
        public const int TokenLTrim = 178;
        public const int TokenMapData = 179;
        public const int TokenMax = 180;
        public const int TokenMedian = 181;
        public const int TokenMid = 182;
        public const int TokenMin = 183;
        public const int TokenMinute = 184;
        public const int TokenMonth = 185;
        public const int TokenNextEvent = 186;
        public const int TokenNextVal = 187;
        public const int TokenNoon = 188;
        public const int TokenNoOutput = 189;
        public const int TokenNormalrnd = 190;
        public const int TokenNumOfChanges = 191;
        public const int TokenParseTime = 192;
        public const int TokenPctGood = 193;
        public const int TokenPi = 194;
        public const int TokenPoisson = 195;
        public const int TokenPoly = 196;
        public const int TokenPowFunc = 197;
        public const int TokenPrevEvent = 198;
        public const int TokenPrevVal = 199;
        public const int TokenPStDev = 200;
        public const int TokenRand = 201;
        public const int TokenRange = 202;
        public const int TokenRate = 203;
        public const int TokenRecordedValues = 204;
        public const int TokenRecordedValuesByCount = 205;
        public const int TokenRemainder = 206;
        public const int TokenRight = 207;
        public const int TokenRound = 208;
        public const int TokenRoundfrac = 209;
        public const int TokenRTrim = 210;
        public const int TokenSec = 211;
        public const int TokenSech = 212;
        public const int TokenSecond = 213;
        public const int TokenSecSinceChange = 214;
        public const int TokenSgn = 215;
        public const int TokenSin = 216;
        public const int TokenSinh = 217;
        public const int TokenSplit = 218;
        public const int TokenSqr = 219;
        public const int TokenSStDev = 220;
        public const int TokenStateNo = 221;
        public const int TokenStDev = 222;
        public const int TokenSteam_TsatP = 223;
        public const int TokenSteam_HsatP = 224;
        public const int TokenSteam_SsatP = 225;
        public const int TokenSteam_VsatP = 226;
        public const int TokenSteam_PsatT = 227;
        public const int TokenSteam_HsatT = 228;
        public const int TokenSteam_SsatT = 229;
        public const int TokenSteam_VsatT = 230;
        public const int TokenSteam_VPT = 231;
        public const int TokenSteam_VPTL = 232;
        public const int TokenSteam_VPH = 233;
        public const int TokenSteam_VPS = 234;
        public const int TokenSteam_HPT = 235;
        public const int TokenSteam_HPTL = 236;
        public const int TokenSteam_HPS = 237;
        public const int TokenSteam_SPT = 238;
        public const int TokenSteam_SPTL = 239;
        public const int TokenSteam_SPH = 240;
        public const int TokenSteam_TPH = 241;
        public const int TokenSteam_TPS = 242;
        public const int TokenSteam_XPH = 243;
        public const int TokenSteam_XPS = 244;
        public const int TokenSteam_HPX = 245;
        public const int TokenSteam_SPX = 246;
        public const int TokenSteam_VPX = 247;
        public const int TokenString = 248;
        public const int TokenTagAvg = 249;
        public const int TokenTagBad = 250;
        public const int TokenTagDesc = 251;
        public const int TokenTagEU = 252;
        public const int TokenTagExDesc = 253;
        public const int TokenTagMax = 254;
        public const int TokenTagMean = 255;
        public const int TokenTagMin = 256;
        public const int TokenTagName = 257;
        public const int TokenTagNum = 258;
        public const int TokenTagSource = 259;
        public const int TokenTagSpan = 260;
        public const int TokenTagTot = 261;
        public const int TokenTagType = 262;
        public const int TokenTagTypVal = 263;
        public const int TokenTagVal = 264;
        public const int TokenTagZero = 265;
        public const int TokenTan = 266;
        public const int TokenTanh = 267;
        public const int TokenText = 268;
        public const int TokenTimeEq = 269;
        public const int TokenTimeGE = 270;
        public const int TokenTimeGT = 271;
        public const int TokenTimeLE = 272;
        public const int TokenTimeLT = 273;
        public const int TokenTimeNE = 274;
        public const int TokenTimeStamp = 275;
        public const int TokenTimeTrue = 276;
        public const int TokenTotal = 277;
        public const int TokenTrim = 278;
        public const int TokenTrunc = 279;
        public const int TokenUCase = 280;
        public const int TokenWeekday = 281;
        public const int TokenYear = 282;
        public const int TokenYearday = 283;
        public const int TokenFuncEnd = 284;
        /// <summary>
        /// Exclusive upper bound of the full stringToToken search, so the end marker itself is
        /// never matched by name.
        /// </summary>
        public const int TokenEndMarker = 285;

        /// <summary>
        /// Created once and passed to the base constructor of every PELexClass, so all lexers built
        /// in the process use this same table object.
        /// </summary>
        private static PELexTable _lexTable = new PELexTable();
        /// <summary>
        /// complete appends every lexeme here in input order, including whitespace and comments.
        /// Each token's position is written back to its lexeme so the SetErrorToken overloads can
        /// find it again.
        /// </summary>
        private PETokens _tokens = new PETokens();
        /// <summary>
        /// Names that appeared directly before :=, stored trimmed and unique under case-insensitive
        /// comparison. A symbol that is not in this list when it is lexed is marked unassigned.
        /// </summary>
        private List<string> _outputVariables = new List<string>();
        /// <summary>
        /// complete flags symbols named here as unassigned even when they are already output
        /// variables. complete only reads this list, and no method in this class adds to it.
        /// </summary>
        internal List<string> _incompletelyAssignedVariables = new List<string>();

        /// <summary>
        /// Hands the shared table and the consumer to SSLex. error also calls flushLexeme on this
        /// consumer.
        /// </summary>
        internal PELexClass(SSLexConsumer q_consumer)
            : base(_lexTable, q_consumer)
        {
        }

        /// <summary>
        /// Returns the token list that complete and error fill, with any errors and tooltips that
        /// they and SetErrorToken attached.
        /// </summary>
        internal PETokens GetTokens()
        {
            return _tokens;
        }

        /// <summary>
        /// Output variable names gathered so far. A name appears only after its := has been lexed,
        /// so the list grows as lexing proceeds.
        /// </summary>
        internal List<string> OutputVariables
        {
            get
            {
                return _outputVariables;
            }
        }

        /// <summary>
        /// Returns the same list object as the internal field, so entries added through either are
        /// seen by the next complete call.
        /// </summary>
        internal List<string> IncompletelyAssignedVariables
        {
            get
            {
                return _incompletelyAssignedVariables;
            }
        }

        /// <summary>
        /// Maps a token number to display text through one switch. Punctuation and operators give
        /// their symbols, functions give their names, and -1 and -2 give end-of-input and error
        /// text. stringToToken and both list builders rely on this text, so it also serves as the
        /// keyword spelling. For example, 93 gives "+", 197 gives "Pow" and 56 gives "Token Not
        /// Found".
        /// </summary>
        internal static string tokenToString(int q_token)
        {
            string tokenToString;
            switch (q_token)
            {
                // Symbol, annotation, array lambda and external function are numbered below
                // TokenBeginMarker, so stringToToken never returns them by name.
                case TokenSymbol:
                    tokenToString = "sym";
                    break;

                case TokenAnnotation:
                    tokenToString = "annotation";
                    break;

                case TokenArrayLambda:
                    tokenToString = "arraylambda";
                    break;

                case TokenExternalFunction:
                    tokenToString = "externalfunction";
                    break;

                // Marker and bookkeeping tokens get descriptive names rather than source
                // spellings.
                case TokenBeginMarker:
                    tokenToString = "BeginMarker";
                    break;

                case TokenError:
                    tokenToString = "Error";
                    break;

                case TokenWhiteSpace:
                    tokenToString = "WhiteSpace";
                    break;

                case TokenComment:
                    tokenToString = "Comment";
                    break;

                case TokenUnknown:
                    tokenToString = "Unknown";
                    break;

                case TokenNull:
                    tokenToString = "Null";
                    break;

                case TokenTime:
                    tokenToString = "time";
                    break;

                case TokenValue:
                    tokenToString = "value";
                    break;

                case TokenUom:
                    tokenToString = "Uom";
                    break;

                case TokenArray:
                    tokenToString = "Array";
                    break;

                // The display text differs from the constant name here and for TokenDigital.
                // Because stringToToken searches by this text, "attribute" and "enumVal" are the
                // strings that resolve to 67 and 68.
                case TokenTag:
                    tokenToString = "attribute";
                    break;

                case TokenDigital:
                    tokenToString = "enumVal";
                    break;

                case TokenMultipleExpressionOperation:
                    tokenToString = "MultipleExpressionOperation";
                    break;

                case TokenPair:
                    tokenToString = "Pair";
                    break;

                case TokenPairList:
                    tokenToString = "PairList";
                    break;

                case TokenExprList:
                    tokenToString = "ExprList";
                    break;

                case TokenPunctuationBegin:
                    tokenToString = "PunctuationBegin";
                    break;

                // Punctuation cases return the literal characters, so stringToToken("(") yields
                // 74.
                case TokenOParen:
                    tokenToString = "(";
                    break;

                case TokenCParen:
                    tokenToString = ")";
                    break;

                case TokenOpenSqrBrkt:
                    tokenToString = "[";
                    break;

                case TokenClosedSqrBrkt:
                    tokenToString = "]";
                    break;

                case TokenPoint:
                    tokenToString = ".";
                    break;

                case TokenComma:
                    tokenToString = ",";
                    break;

                case TokenColon:
                    tokenToString = ":";
                    break;

                // Three dots name the ellipsis and two dots name the range operator below, so the
                // two texts stay distinct for lookup.
                case TokenEllipsis:
                    tokenToString = "...";
                    break;

                case TokenExprDelimiter:
                    tokenToString = ";";
                    break;

                case TokenPunctuationEnd:
                    tokenToString = "PunctuationEnd";
                    break;

                case TokenBool:
                    tokenToString = "bool";
                    break;

                case TokenNum:
                    tokenToString = "number";
                    break;

                case TokenStringLiteral:
                    tokenToString = "string";
                    break;

                case TokenTagOrTime:
                    tokenToString = "tag or time";
                    break;

                case TokenTimeInterval:
                    tokenToString = "timespan";
                    break;

                case TokenRelTime:
                    tokenToString = "relative time";
                    break;

                // The quotes keep this text apart from the multiplication text "*".
                // stringToToken("*") therefore passes over 90 and returns 96.
                case TokenCurtime:
                    tokenToString = "'*'";
                    break;

                case TokenOperatorBegin:
                    tokenToString = "OperatorBegin";
                    break;

                // Assignment is ":=" and equality is "=" further down, so one input never matches
                // both.
                case TokenAssign:
                    tokenToString = ":=";
                    break;

                case TokenPlus:
                    tokenToString = "+";
                    break;

                case TokenMinus:
                    tokenToString = "-";
                    break;

                case TokenDiv:
                    tokenToString = "/";
                    break;

                case TokenMult:
                    tokenToString = "*";
                    break;

                case TokenPow:
                    tokenToString = "^";
                    break;

                case TokenGT:
                    tokenToString = ">";
                    break;

                case TokenGE:
                    tokenToString = ">=";
                    break;

                case TokenEQ:
                    tokenToString = "=";
                    break;

                case TokenNE:
                    tokenToString = "<>";
                    break;

                case TokenLE:
                    tokenToString = "<=";
                    break;

                case TokenLT:
                    tokenToString = "<";
                    break;

                // stringToToken compares word operators case-insensitively, so "mod" and "MOD"
                // both resolve to 104.
                case TokenMod:
                    tokenToString = "Mod";
                    break;

                case TokenNot:
                    tokenToString = "Not";
                    break;

                case TokenAnd:
                    tokenToString = "And";
                    break;

                case TokenOr:
                    tokenToString = "Or";
                    break;

                case TokenIf:
                    tokenToString = "If";
                    break;

                case TokenThen:
                    tokenToString = "Then";
                    break;

                case TokenElse:
                    tokenToString = "Else";
                    break;

                case TokenIn:
                    tokenToString = "In";
                    break;

                // Last entry produced by GetOperatorList, whose loop stops before
                // TokenOperatorEnd.
                case TokenRangeOp:
                    tokenToString = "..";
                    break;

                case TokenOperatorEnd:
                    tokenToString = "OperatorEnd";
                    break;

                case TokenFuncBegin:
                    tokenToString = "FuncBegin";
                    break;

                // First entry of GetFunctionList. Every case from here to TokenYearday forms the
                // function name list in numeric order.
                case TokenAbs:
                    tokenToString = "Abs";
                    break;

                case TokenAcos:
                    tokenToString = "Acos";
                    break;

                case TokenArrayLength:
                    tokenToString = "ArrayLength";
                    break;

                case TokenAscii:
                    tokenToString = "Ascii";
                    break;

                case TokenAsin:
                    tokenToString = "Asin";
                    break;

                case TokenAtn:
                    tokenToString = "Atn";
                    break;

                case TokenAtn2:
                    tokenToString = "Atn2";
                    break;

                case TokenAvg:
                    tokenToString = "Avg";
                    break;

                case TokenBadVal:
                    tokenToString = "BadVal";
                    break;

                case TokenBod:
                    tokenToString = "Bod";
                    break;

                case TokenBom:
                    tokenToString = "Bom";
                    break;

                case TokenBonm:
                    tokenToString = "Bonm";
                    break;

                case TokenCeiling:
                    tokenToString = "Ceiling";
                    break;

                case TokenChar:
                    tokenToString = "Char";
                    break;

                case TokenCompare:
                    tokenToString = "Compare";
                    break;

                case TokenConcat:
                    tokenToString = "Concat";
                    break;

                case TokenContains:
                    tokenToString = "Contains";
                    break;

                case TokenConvert:
                    tokenToString = "Convert";
                    break;

                case TokenCos:
                    tokenToString = "Cos";
                    break;

                case TokenCosh:
                    tokenToString = "Cosh";
                    break;

                case TokenCot:
                    tokenToString = "Cot";
                    break;

                case TokenCoth:
                    tokenToString = "Coth";
                    break;

                case TokenCov:
                    tokenToString = "Cov";
                    break;

                case TokenCsc:
                    tokenToString = "Csc";
                    break;

                case TokenCsch:
                    tokenToString = "Csch";
                    break;

                case TokenCurve:
                    tokenToString = "Curve";
                    break;

                case TokenDay:
                    tokenToString = "Day";
                    break;

                case TokenDaySec:
                    tokenToString = "DaySec";
                    break;

                case TokenDeltaValue:
                    tokenToString = "DeltaValue";
                    break;

                case TokenDigState:
                    tokenToString = "DigState";
                    break;

                case TokenDigText:
                    tokenToString = "DigText";
                    break;

                case TokenE:
                    tokenToString = "E";
                    break;

                case TokenEventCount:
                    tokenToString = "EventCount";
                    break;

                case TokenEventFrame:
                    tokenToString = "EventFrame";
                    break;

                case TokenExit:
                    tokenToString = "Exit";
                    break;

                case TokenExp:
                    tokenToString = "Exp";
                    break;

                case TokenFilterData:
                    tokenToString = "FilterData";
                    break;

                case TokenFindEq:
                    tokenToString = "FindEq";
                    break;

                case TokenFindGE:
                    tokenToString = "FindGE";
                    break;

                case TokenFindGT:
                    tokenToString = "FindGT";
                    break;

                case TokenFindLE:
                    tokenToString = "FindLE";
                    break;

                case TokenFindLT:
                    tokenToString = "FindLT";
                    break;

                case TokenFindNE:
                    tokenToString = "FindNE";
                    break;

                case TokenFirstValue:
                    tokenToString = "FirstValue";
                    break;

                case TokenFloat:
                    tokenToString = "Float";
                    break;

                case TokenFloor:
                    tokenToString = "Floor";
                    break;

                case TokenFormat:
                    tokenToString = "Format";
                    break;

                case TokenFrac:
                    tokenToString = "Frac";
                    break;

                case TokenHasChanged:
                    tokenToString = "HasChanged";
                    break;

                case TokenHasValueChanged:
                    tokenToString = "HasValueChanged";
                    break;

                case TokenHour:
                    tokenToString = "Hour";
                    break;

                case TokenInStr:
                    tokenToString = "InStr";
                    break;

                case TokenInt:
                    tokenToString = "Int";
                    break;

                case TokenInterpolatedValues:
                    tokenToString = "InterpolatedValues";
                    break;

                case TokenIsSet:
                    tokenToString = "IsSet";
                    break;

                case TokenLastValue:
                    tokenToString = "LastValue";
                    break;

                case TokenLCase:
                    tokenToString = "LCase";
                    break;

                case TokenLeft:
                    tokenToString = "Left";
                    break;

                case TokenLen:
                    tokenToString = "Len";
                    break;

                case TokenLinRegr:
                    tokenToString = "LinRegr";
                    break;

                case TokenLog:
                    tokenToString = "Log";
                    break;

                case TokenLog10:
                    tokenToString = "Log10";
                    break;

                case TokenLogbase:
                    tokenToString = "Logbase";
                    break;

                case TokenLTrim:
                    tokenToString = "LTrim";
                    break;

                case TokenMapData:
                    tokenToString = "MapData";
                    break;

                case TokenMax:
                    tokenToString = "Max";
                    break;

                case TokenMedian:
                    tokenToString = "Median";
                    break;

                case TokenMid:
                    tokenToString = "Mid";
                    break;

                case TokenMin:
                    tokenToString = "Min";
                    break;

                case TokenMinute:
                    tokenToString = "Minute";
                    break;

                case TokenMonth:
                    tokenToString = "Month";
                    break;

                case TokenNextEvent:
                    tokenToString = "NextEvent";
                    break;

                case TokenNextVal:
                    tokenToString = "NextVal";
                    break;

                case TokenNoon:
                    tokenToString = "Noon";
                    break;

                case TokenNoOutput:
                    tokenToString = "NoOutput";
                    break;

                case TokenNormalrnd:
                    tokenToString = "Normalrnd";
                    break;

                case TokenNumOfChanges:
                    tokenToString = "NumOfChanges";
                    break;

                case TokenParseTime:
                    tokenToString = "ParseTime";
                    break;

                case TokenPctGood:
                    tokenToString = "PctGood";
                    break;

                case TokenPi:
                    tokenToString = "Pi";
                    break;

                case TokenPoisson:
                    tokenToString = "Poisson";
                    break;

                case TokenPoly:
                    tokenToString = "Poly";
                    break;

                // The function form does not share text with the "^" operator, so looking up "Pow"
                // returns 197 and looking up "^" returns 97.
                case TokenPowFunc:
                    tokenToString = "Pow";
                    break;

                case TokenPrevEvent:
                    tokenToString = "PrevEvent";
                    break;

                case TokenPrevVal:
                    tokenToString = "PrevVal";
                    break;

                case TokenPStDev:
                    tokenToString = "PStDev";
                    break;

                case TokenRand:
                    tokenToString = "Rand";
                    break;

                case TokenRange:
                    tokenToString = "Range";
                    break;

                case TokenRate:
                    tokenToString = "Rate";
                    break;

                case TokenRecordedValues:
                    tokenToString = "RecordedValues";
                    break;

                case TokenRecordedValuesByCount:
                    tokenToString = "RecordedValuesByCount";
                    break;

                case TokenRemainder:
                    tokenToString = "Remainder";
                    break;

                case TokenRight:
                    tokenToString = "Right";
                    break;

                case TokenRound:
                    tokenToString = "Round";
                    break;

                case TokenRoundfrac:
                    tokenToString = "Roundfrac";
                    break;

                case TokenRTrim:
                    tokenToString = "RTrim";
                    break;

                case TokenSec:
                    tokenToString = "Sec";
                    break;

                case TokenSech:
                    tokenToString = "Sech";
                    break;

                case TokenSecond:
                    tokenToString = "Second";
                    break;

                case TokenSecSinceChange:
                    tokenToString = "SecSinceChange";
                    break;

                case TokenSgn:
                    tokenToString = "Sgn";
                    break;

                case TokenSin:
                    tokenToString = "Sin";
                    break;

                case TokenSinh:
                    tokenToString = "Sinh";
                    break;

                case TokenSplit:
                    tokenToString = "Split";
                    break;

                case TokenSqr:
                    tokenToString = "Sqr";
                    break;

                case TokenSStDev:
                    tokenToString = "SStDev";
                    break;

                case TokenStateNo:
                    tokenToString = "StateNo";
                    break;

                case TokenStDev:
                    tokenToString = "StDev";
                    break;

                case TokenSteam_TsatP:
                    tokenToString = "Steam_TsatP";
                    break;

                case TokenSteam_HsatP:
                    tokenToString = "Steam_HsatP";
                    break;

                case TokenSteam_SsatP:
                    tokenToString = "Steam_SsatP";
                    break;

                case TokenSteam_VsatP:
                    tokenToString = "Steam_VsatP";
                    break;

                case TokenSteam_PsatT:
                    tokenToString = "Steam_PsatT";
                    break;

                case TokenSteam_HsatT:
                    tokenToString = "Steam_HsatT";
                    break;

                case TokenSteam_SsatT:
                    tokenToString = "Steam_SsatT";
                    break;

                case TokenSteam_VsatT:
                    tokenToString = "Steam_VsatT";
                    break;

                case TokenSteam_VPT:
                    tokenToString = "Steam_VPT";
                    break;

                case TokenSteam_VPTL:
                    tokenToString = "Steam_VPTL";
                    break;

                case TokenSteam_VPH:
                    tokenToString = "Steam_VPH";
                    break;

                case TokenSteam_VPS:
                    tokenToString = "Steam_VPS";
                    break;

                case TokenSteam_HPT:
                    tokenToString = "Steam_HPT";
                    break;

                case TokenSteam_HPTL:
                    tokenToString = "Steam_HPTL";
                    break;

                case TokenSteam_HPS:
                    tokenToString = "Steam_HPS";
                    break;

                case TokenSteam_SPT:
                    tokenToString = "Steam_SPT";
                    break;

                case TokenSteam_SPTL:
                    tokenToString = "Steam_SPTL";
                    break;

                case TokenSteam_SPH:
                    tokenToString = "Steam_SPH";
                    break;

                case TokenSteam_TPH:
                    tokenToString = "Steam_TPH";
                    break;

                case TokenSteam_TPS:
                    tokenToString = "Steam_TPS";
                    break;

                case TokenSteam_XPH:
                    tokenToString = "Steam_XPH";
                    break;

                case TokenSteam_XPS:
                    tokenToString = "Steam_XPS";
                    break;

                case TokenSteam_HPX:
                    tokenToString = "Steam_HPX";
                    break;

                case TokenSteam_SPX:
                    tokenToString = "Steam_SPX";
                    break;

                case TokenSteam_VPX:
                    tokenToString = "Steam_VPX";
                    break;

                case TokenString:
                    tokenToString = "String";
                    break;

                case TokenTagAvg:
                    tokenToString = "TagAvg";
                    break;

                case TokenTagBad:
                    tokenToString = "TagBad";
                    break;

                case TokenTagDesc:
                    tokenToString = "TagDesc";
                    break;

                case TokenTagEU:
                    tokenToString = "TagEU";
                    break;

                case TokenTagExDesc:
                    tokenToString = "TagExDesc";
                    break;

                case TokenTagMax:
                    tokenToString = "TagMax";
                    break;

                case TokenTagMean:
                    tokenToString = "TagMean";
                    break;

                case TokenTagMin:
                    tokenToString = "TagMin";
                    break;

                case TokenTagName:
                    tokenToString = "TagName";
                    break;

                case TokenTagNum:
                    tokenToString = "TagNum";
                    break;

                case TokenTagSource:
                    tokenToString = "TagSource";
                    break;

                case TokenTagSpan:
                    tokenToString = "TagSpan";
                    break;

                case TokenTagTot:
                    tokenToString = "TagTot";
                    break;

                case TokenTagType:
                    tokenToString = "TagType";
                    break;

                case TokenTagTypVal:
                    tokenToString = "TagTypVal";
                    break;

                case TokenTagVal:
                    tokenToString = "TagVal";
                    break;

                case TokenTagZero:
                    tokenToString = "TagZero";
                    break;

                case TokenTan:
                    tokenToString = "Tan";
                    break;

                case TokenTanh:
                    tokenToString = "Tanh";
                    break;

                case TokenText:
                    tokenToString = "Text";
                    break;

                case TokenTimeEq:
                    tokenToString = "TimeEq";
                    break;

                case TokenTimeGE:
                    tokenToString = "TimeGE";
                    break;

                case TokenTimeGT:
                    tokenToString = "TimeGT";
                    break;

                case TokenTimeLE:
                    tokenToString = "TimeLE";
                    break;

                case TokenTimeLT:
                    tokenToString = "TimeLT";
                    break;

                case TokenTimeNE:
                    tokenToString = "TimeNE";
                    break;

                case TokenTimeStamp:
                    tokenToString = "TimeStamp";
                    break;

                case TokenTimeTrue:
                    tokenToString = "TimeTrue";
                    break;

                case TokenTotal:
                    tokenToString = "Total";
                    break;

                case TokenTrim:
                    tokenToString = "Trim";
                    break;

                case TokenTrunc:
                    tokenToString = "Trunc";
                    break;

                case TokenUCase:
                    tokenToString = "UCase";
                    break;

                case TokenWeekday:
                    tokenToString = "Weekday";
                    break;

                case TokenYear:
                    tokenToString = "Year";
                    break;

                case TokenYearday:
                    tokenToString = "Yearday";
                    break;

                case TokenFuncEnd:
                    tokenToString = "FuncEnd";
                    break;

                case TokenEndMarker:
                    tokenToString = "EndMarker";
                    break;

                // Negative values have no token constant; -2 and -1 get fixed texts for the error
                // and end-of-input cases.
                case -2:
                    tokenToString = "%error";
                    break;

                case -1:
                    tokenToString = "eof";
                    break;

                // Any number without a case lands here, for example 56 or ExprMain's value 0.
                default:
                    tokenToString = "Token Not Found";
                    break;
            }

            // Runs after the switch, so whitespace and unknown tokens display as nothing; the
            // texts their cases assigned are never returned.
            if (q_token == PELexClass.TokenWhiteSpace || q_token == PELexClass.TokenUnknown)
            {
                tokenToString = string.Empty;
            }

            return tokenToString;
        }

        /// <summary>
        /// Compares name case-insensitively with tokenToString of each number in an ascending range
        /// and returns the first match, or TokenUnknown when none matches. With
        /// functionsAndOperatorsOnly the range is 91 to 283, which also includes the operator and
        /// function marker constants. Otherwise it is 57 to 284, which skips the four tokens below
        /// TokenBeginMarker. For example, "abs" returns 115 and "foo" returns 61.
        /// </summary>
        internal static int stringToToken(string name, bool functionsAndOperatorsOnly = false)
        {
            // Min and Max give the right bounds whichever block is numbered first. With the
            // current numbering operators come first, so the bounds are 91 and 284.
            int beginToken = functionsAndOperatorsOnly ? Math.Min(TokenOperatorBegin, TokenFuncBegin) : TokenBeginMarker;
            int endToken = functionsAndOperatorsOnly ? Math.Max(TokenOperatorEnd, TokenFuncEnd) : TokenEndMarker;
            // Each step runs the whole switch, so a lookup costs up to 227 comparisons in the full
            // range or 193 in the narrow one. The upper bound is exclusive.
            for (int i = beginToken; i < endToken; i++)
            {
                if (string.Compare(tokenToString(i), name, true) == 0)
                {
                    return i;
                }
            }
            return TokenUnknown;
        }

        /// <summary>
        /// Builds the names of every function token from 115 to 283 in numeric order, 169 entries
        /// read from tokenToString. A function constant that has no switch case would appear here
        /// as "Token Not Found".
        /// </summary>
        internal static List<string> GetFunctionList()
        {
            List<string> stringList = new List<string>();
            for (int i = PELexClass.TokenAbs; i < PELexClass.TokenFuncEnd; i++)
            {
                stringList.Add(tokenToString(i));
            }
            return stringList;
        }

        /// <summary>
        /// Builds the 21 operator texts from TokenAssign (92) to TokenRangeOp (112) in numeric
        /// order. The list mixes keywords such as If, Then and In with symbols such as ":=" and
        /// "..".
        /// </summary>
        internal static List<string> GetOperatorList()
        {
            List<string> stringList = new List<string>();
            for (int i = PELexClass.TokenAssign; i < PELexClass.TokenOperatorEnd; i++)
            {
                stringList.Add(tokenToString(i));
            }
            return stringList;
        }

        /// <summary>
        /// Base-lexer callback for each recognized lexeme. It classifies the lexeme, checks or
        /// registers a variable name, appends a PEToken and stores that token's list index on the
        /// lexeme. It returns false for whitespace and comment tokens and true otherwise, including
        /// for a null lexeme, which records nothing.
        /// </summary>
        internal override bool complete(SSLexLexeme q_lexeme)
        {
            // Starts as true; only whitespace and comment tokens clear it.
            bool isExprDelimSeen = true;
            if (q_lexeme != null)
            {
                string lexemeStr = q_lexeme.ToString();
                int tokenConst = q_lexeme.token();
                if (tokenConst < PELexClass.TokenBeginMarker)
                {
                    // Trimming makes a run of spaces, tabs or line breaks count as blank, and lets
                    // a comment preceded by spaces still be recognized.
                    string trimmedLexeme = lexemeStr.Trim();
                    if (string.IsNullOrEmpty(trimmedLexeme))
                    {
                        tokenConst = PELexClass.TokenWhiteSpace;
                    }
                    else if (trimmedLexeme.StartsWith("//") || trimmedLexeme.StartsWith("/*"))
                    {
                        tokenConst = PELexClass.TokenComment;
                    }
                }

                // The token keeps the untrimmed text, so its Value may include surrounding
                // whitespace.
                PEToken peToken = new PEToken(lexemeStr, tokenConst);
                // A symbol read before any := for it is marked UnassignedSymbol. In "x := 5" the x
                // token gets this error first and loses it when := arrives. In a later "y := x +
                // 1", x is already an output variable and gets no error.
                if (tokenConst == PELexClass.TokenSymbol)
                {
                    string variableName = q_lexeme.ToString();
                    // The comparison ignores case, so "X" matches a stored "x".
                    if (_outputVariables.FindIndex(delegate(string item) { return Evaluation.PEValue.CompareStringCultureOrdinalIgnoreCase(item, variableName) == 0; }) < 0)
                    {
                        peToken.Error = PEErrorSupport.CreateError(PEError.UnassignedSymbol, AFAnalysisErrorSeverity.Error, peToken.Value);
                        // The tooltip holds the localized text of the same error so an editor can
                        // show it on the token.
                        peToken.ToolTipText = PEErrorSupport.ErrorToLocalizedString(peToken.Error);
                    }
                    else if (_incompletelyAssignedVariables.FindIndex(delegate(string item) { return Evaluation.PEValue.CompareStringCultureOrdinalIgnoreCase(item, variableName) == 0; }) >= 0)
                    {
                        // A name that is already assigned still gets the unassigned error while it
                        // is listed as incompletely assigned.
                        peToken.Error = PEErrorSupport.CreateError(PEError.UnassignedSymbol, AFAnalysisErrorSeverity.Error, peToken.Value);
                        peToken.ToolTipText = PEErrorSupport.ErrorToLocalizedString(peToken.Error);
                    }
                }
                else if (peToken.TokenConstant == PELexClass.TokenWhiteSpace || peToken.TokenConstant == PELexClass.TokenComment)
                {
                    // Whitespace and comments report no delimiter to the base lexer; this is the
                    // only path that returns false.
                    isExprDelimSeen = false;
                }
                else if (peToken.TokenConstant == PELexClass.TokenAssign)
                {
                    // The := token is not appended yet, so the last entry in the list is whatever
                    // came just before it, normally the name being assigned.
                    int lastToken = _tokens.Count - 1;
                    if (lastToken > -1)
                    {
                        PEToken previousToken = _tokens[lastToken];
                        // Direct case: in "x:=" the symbol sits immediately before the operator.
                        if (previousToken.TokenConstant == PELexClass.TokenSymbol)
                        {
                            AddOutputNameIfNotInList(previousToken);
                        }
                        else if (previousToken.TokenConstant == PELexClass.TokenWhiteSpace)
                        {
                            // In "x :=" the previous token is whitespace, so the code steps back
                            // once more. Only one whitespace token is skipped. At index 0 there is
                            // nothing further back, so previousToken stays the whitespace and
                            // fails the symbol check.
                            if (lastToken > 0)
                            {
                                previousToken = _tokens[lastToken - 1];
                            }
                            if (previousToken.TokenConstant == PELexClass.TokenSymbol)
                            {
                                AddOutputNameIfNotInList(previousToken);
                            }
                        }
                    }
                }

                // Appended after the assignment lookback so that lookback sees only earlier
                // tokens.
                _tokens.Add(peToken);
                // The stored index is what the SetErrorToken overloads use to find this token
                // again.
                q_lexeme.m_tokensIndex = _tokens.Count - 1;
            }
            return isExprDelimSeen;
        }

        /// <summary>
        /// Adds the trimmed name when no case-insensitive match exists, and clears the error and
        /// tooltip that complete put on that symbol token. If the name is already listed, the token
        /// keeps whatever error it has.
        /// </summary>
        private void AddOutputNameIfNotInList(PEToken previousToken)
        {
            if (_outputVariables.FindIndex(delegate(string item) { return Evaluation.PEValue.CompareStringCultureOrdinalIgnoreCase(item, previousToken.Value) == 0; }) < 0)
            {
                _outputVariables.Add(previousToken.Value.Trim());
                previousToken.Error = null;
                previousToken.ToolTipText = null;
            }
        }

        /// <summary>
        /// Base-lexer callback for input it cannot match. It records the lexeme through complete,
        /// ignoring the return value, then overwrites the stored token number with the lexeme's
        /// own, which undoes any whitespace or comment reclassification. The error it attaches
        /// depends on the token and on what precedes it. It then flushes the consumer's pending
        /// lexeme and returns true.
        /// </summary>
        internal override bool error(SSLexLexeme lexeme)
        {
            complete(lexeme);
            _tokens[_tokens.Count - 1].TokenConstant = lexeme.token();

            // A delimiter here means the expression ended too early; the message uses the string
            // form of the whole token list.
            if (_tokens[_tokens.Count - 1].TokenConstant == PELexClass.TokenExprDelimiter)
            {
                _tokens[_tokens.Count - 1].Error = PEErrorSupport.CreateError(PEError.UnexpectedEndInExpression, AFAnalysisErrorSeverity.Error, _tokens.ToString());
                _tokens[_tokens.Count - 1].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[_tokens.Count - 1].Error);
            }
            else if (_tokens.Count - 2 >= 0)
            {
                // A preceding token with text makes the message name both tokens. A whitespace
                // token counts here, since its text is not empty.
                if (!string.IsNullOrEmpty(_tokens[_tokens.Count - 2].Value))
                {
                    _tokens[_tokens.Count - 1].Error = PEErrorSupport.CreateError(PEError.UnexpectedExpressionAfter, AFAnalysisErrorSeverity.Error, _tokens[_tokens.Count - 1].Value, _tokens[_tokens.Count - 2].Value);
                    _tokens[_tokens.Count - 1].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[_tokens.Count - 1].Error);
                }
                else
                {
                    // Only a preceding token with null or empty text leads to the generic invalid
                    // expression error.
                    _tokens[_tokens.Count - 1].Error = PEErrorSupport.CreateError(PEError.InvalidExpression, AFAnalysisErrorSeverity.Error, _tokens[_tokens.Count - 1].Value);
                    _tokens[_tokens.Count - 1].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[_tokens.Count - 1].Error);
                }
            }
            else
            {
                // The failing token is the only one recorded, so the error says the expression
                // begins wrongly.
                _tokens[_tokens.Count - 1].Error = PEErrorSupport.CreateError(PEError.InvalidBeginningForExpression, AFAnalysisErrorSeverity.Error, _tokens[_tokens.Count - 1].Value);
                _tokens[_tokens.Count - 1].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[_tokens.Count - 1].Error);
            }

            // Flushing discards the rejected text on the consumer side; the token stays in the
            // list with its error.
            m_consumer.flushLexeme();

            return true;
        }

        /// <summary>
        /// Marks the token recorded for lexeme, found through the index complete stored on it. A
        /// delimiter gets SourceExpressionNotSet and anything else gets InvalidExpression with its
        /// text. An index outside the list falls back to the last token with
        /// UnexpectedEndInExpression.
        /// </summary>
        internal void SetErrorToken(SSLexLexeme lexeme)
        {
            int tokenIndex = lexeme.m_tokensIndex;
            // The index must lie inside the current list; -1 and out-of-range values take the
            // fallback branch.
            if (tokenIndex > -1 && tokenIndex < _tokens.Count)
            {
                if (_tokens[tokenIndex].TokenConstant == PELexClass.TokenExprDelimiter)
                {
                    _tokens[tokenIndex].Error = PEErrorSupport.CreateError(PEError.SourceExpressionNotSet, AFAnalysisErrorSeverity.Error);
                    _tokens[tokenIndex].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[tokenIndex].Error);
                }
                else
                {
                    _tokens[tokenIndex].Error = PEErrorSupport.CreateError(PEError.InvalidExpression, AFAnalysisErrorSeverity.Error, _tokens[tokenIndex].Value);
                    _tokens[tokenIndex].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[tokenIndex].Error);
                }
            }
            else
            {
                _tokens[_tokens.Count - 1].Error = PEErrorSupport.CreateError(PEError.UnexpectedEndInExpression, AFAnalysisErrorSeverity.Error, _tokens.ToString());
                _tokens[_tokens.Count - 1].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[_tokens.Count - 1].Error);
            }
        }

        /// <summary>
        /// Same lookup as the overload above, but the caller chooses the error code and arguments.
        /// The out-of-range fallback applies that same error to the last token instead of an
        /// end-of-input error.
        /// </summary>
        internal void SetErrorToken(SSLexLexeme lexeme, PEError errorCode, params string[] args)
        {
            int tokenIndex = lexeme.m_tokensIndex;
            if (tokenIndex > -1 && tokenIndex < _tokens.Count)
            {
                _tokens[tokenIndex].Error = PEErrorSupport.CreateError(errorCode, AFAnalysisErrorSeverity.Error, args);
                _tokens[tokenIndex].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[tokenIndex].Error);
            }
            else
            {
                _tokens[_tokens.Count - 1].Error = PEErrorSupport.CreateError(errorCode, AFAnalysisErrorSeverity.Error, args);
                _tokens[_tokens.Count - 1].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[_tokens.Count - 1].Error);
            }
        }

        /// <summary>
        /// Same lookup again, with the error built from an exception. Both the located token and
        /// the fallback last token get the same error and its localized tooltip.
        /// </summary>
        internal void SetErrorToken(SSLexLexeme lexeme, Exception ex)
        {
            int tokenIndex = lexeme.m_tokensIndex;
            if (tokenIndex > -1 && tokenIndex < _tokens.Count)
            {
                _tokens[tokenIndex].Error = PEErrorSupport.CreateError(ex, AFAnalysisErrorSeverity.Error);
                _tokens[tokenIndex].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[tokenIndex].Error);
            }
            else
            {
                _tokens[_tokens.Count - 1].Error = PEErrorSupport.CreateError(ex, AFAnalysisErrorSeverity.Error);
                _tokens[_tokens.Count - 1].ToolTipText = PEErrorSupport.ErrorToLocalizedString(_tokens[_tokens.Count - 1].Error);
            }
        }
    }
}
