/*
 * Names editor actions and the gestures that triggered them.
 */
namespace OSIsoft.AN.PerformanceEquation.WPF
{
    /// <summary>
    /// In both enums zero is Unknown, so an unset value reads as Unknown; the other members number
    /// upward in declaration order, so inserting or reordering members shifts their values.
    /// </summary>
    internal enum PETraceAction
    {
        Unknown = 0,
        PEEditor_Insert_Function,
        PEEditor_Insert_Operator,
        PEEditor_Insert_Input,
        PEEditor_Insert_Output,
        PEEditor_Insert_Attribute,
        PEEditor_Evaluate_Click,
        PEEditor_MoveExpressionUp,
        PEEditor_MoveExpressionDown,
        PEEditor_AssignVariable
    }

    internal enum PETraceActionMethod
    {
        Unknown = 0,
        AutoComplete_MouseDoubleClick,
        AutoComplete_Enter,
        AutoComplete_Tab,
        AutoComplete_SingleQuote,
        AutoComplete_OpenParens,
        InsertTool_ButtonClick,
        InsertTool_ItemDoubleClick,
        InsertTool_EnterKey,
        ConfigurationUI_Button,
        ConfigurationUI_Key,
        ConfigurationUI_ContextMenu
    }
}
