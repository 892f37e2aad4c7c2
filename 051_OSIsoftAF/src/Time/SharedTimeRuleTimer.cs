/*
 * Keeps a shared list of registered time rules and polls them once per second on a
 * System.Timers.Timer, calling CheckForEvents on each so that rules with subscribers raise
 * EventsGenerated. AddTimeRule creates and starts the timer when the first rule is added, and
 * RemoveTimeRule stops and drops it once the list is empty. Every access to the list locks on the
 * list itself. Each tick stops the timer, works on a copy of the list, then restarts the timer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Time
{
    internal sealed class SharedTimeRuleTimer : IDisposable
    {
        private List<AFTimeRule> _rootTimeRules;
        private System.Timers.Timer _timer;

        public SharedTimeRuleTimer()
        {
            _rootTimeRules = new List<AFTimeRule>();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        ~SharedTimeRuleTimer()
        {
            Dispose(false);
        }
        
        private void Dispose(bool disposing)
        {
            if (disposing && _timer != null)
            {
                _timer.Close();
                _timer = null;
            }
        }

        #endregion

        public void AddTimeRule(AFTimeRule rootTimeRule)
        {
            lock (_rootTimeRules)
            {
            bool needToAdd = false;
            // Contains goes by the list's equality check. For a rule whose ID is still Guid.Empty,
            // a reference scan decides instead, so a separate instance that merely compares equal
            // is still added. A rule with an ID that compares equal is skipped.
            if (_rootTimeRules.Contains(rootTimeRule))
            {
                // check to see whether this object is in storage
                if (rootTimeRule.ID == Guid.Empty)
                {
                    needToAdd = true;
                    foreach (AFTimeRule timeRule in _rootTimeRules)
                    {
                        if (Object.ReferenceEquals(timeRule, rootTimeRule))
                        {
                            needToAdd = false;
                        }
                    }
                }
                else
                {
                    needToAdd = false;
                }
            }
            else
            {
                needToAdd = true;
            }

            if (needToAdd)
            {
                _rootTimeRules.Add(rootTimeRule);

                if (_timer == null)
                {
                    // The interval is 1000 ms. The timer is created only here, so it exists only
                    // while at least one rule is registered.
                    _timer = new System.Timers.Timer(1000d);
                    _timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerElapsed);
                    _timer.Enabled = true;
                }
            }
            }
        }

        public void RemoveTimeRule(AFTimeRule rootTimeRule)
        {
            lock (_rootTimeRules)
            {
            if (_rootTimeRules.Contains(rootTimeRule))
            {
                // check to see whether this object is in storage
                if (rootTimeRule.ID == Guid.Empty)
                {
                    // A rule with an empty ID is removed by reference, since Remove would take the
                    // first entry that only compares equal.
                    for (int i = 0; i < _rootTimeRules.Count; i++)
                    {
                        if (Object.ReferenceEquals(rootTimeRule, _rootTimeRules[i]))
                        {
                            _rootTimeRules.RemoveAt(i);
                            break;
                        }
                    }
                }
                else
                {
                    _rootTimeRules.Remove(rootTimeRule);
                }

                // Nulling the timer after the last removal makes the next AddTimeRule build a new
                // one.
                if (_rootTimeRules.Count == 0)
                {
                    _timer.Stop();
                    _timer = null;
                }
            }
            }
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Stopping first keeps ticks from overlapping while rules are checked. The
                // separate try around Start resumes polling even if this pass threw.
                _timer.Stop();

                // Run through each item in the list and see if there are any
                // events that are signalled.  
                List<AFTimeRule> rules;
                lock (_rootTimeRules)
                {
                    // The copy lets the lock be released before CheckForEvents runs subscriber
                    // handlers.
                    rules = new List<AFTimeRule>(_rootTimeRules);
                }
                foreach (AFTimeRule timeRule in rules)
                {
                    timeRule.CheckForEvents();
                }
            }
            catch (Exception ex)
            {
                AFTrace.TraceEvent(ex);
            }

            try
            {
                _timer.Start();
            }
            catch (Exception ex)
            {
                AFTrace.TraceEvent(ex);
            }
        }
    }
}
