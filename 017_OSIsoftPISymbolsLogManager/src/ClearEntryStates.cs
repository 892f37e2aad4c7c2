/*
 * Bit flags for an entry's clear state. Each value is a distinct power of two, so states combine
 * with | and are tested with &.
 */
using System.ComponentModel;

namespace OSIsoft.PISymbols.LogManager
{
    public static class ClearEntryStates
    {
        [Description("Can be cleared on Refresh")]
        public const int ClearOnRefresh = 2;

        [Description("Can be cleared on update")]
        public const int ClearOnUpdate = 4;

        [Description("Can be cleared on request")]
        public const int ClearOnRequest = 8;
    }
}
