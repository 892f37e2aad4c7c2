/*
 * Instance wrapper that exposes the static shared current and history logs as properties, so they
 * can be reached through an object.
 */
using System.Windows;
using System.Resources;

namespace OSIsoft.PISymbols.LogManager
{
    public sealed class LogHelper
    {
        public Log CurrentLog 
        {
            get
            {
                return Log.CurrentLog;
            }
        }

        public Log HistoryLog 
        { 
            get
            {
                return Log.HistoryLog;
            }
        }
    }
}
