/*
 * Wraps one buffer health issue for a server item so the UI can bind two commands to it: one
 * silences the issue and the other opens a modal list of buffered points in error. The parent item
 * passed in at construction sets the scope of both actions, which can be global, a collective, a
 * collective member or a single server. Silencing and fetching both call the static buffer API
 * directly. On failure, each logs the message with a numeric code, shows an error box and changes
 * nothing else.
 */
using OSIsoft.PI.Net;
using OSIsoft.PI.Net.BufferHealth;
using OSIsoft.SMT.Buffering.PointErrors;
using OSIsoft.SMT.Buffering.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace OSIsoft.SMT.Buffering
{
    public class PointsInErrorViewModel
    {
        /// <summary>
        /// The item the issue was reported for; its runtime type, Name and Parent decide the
        /// silencing scope and which point errors are listed.
        /// </summary>
        private IServerItem _parent;

        public PointsInErrorViewModel(IServerItem parent, BufferHealthIssue issue)
        {
            _parent = parent;
            this.Issue = issue;
        }

        public BufferHealthIssue Issue { get; set; }

        public ICommand ViewPointsInErrorCommand
        {
            get
            {
                // A new command object is built on each get and can always execute; it reads
                // _parent when run, not when created.
                return new DelegateCommand(x =>
                    {
                        this.GetPointErrors(_parent);
                    },
                    y => { return true; });
            }
        }

        public ICommand ClearIssueCommand
        {
            get
            {
                // The two type checks below are independent; a parent that is neither a
                // BufferingManagerView nor a ServerView makes this command do nothing.
                return new DelegateCommand(x =>
                    {
                        if (_parent is BufferingManagerView)
                        {
                            // Message codes in this command come in pairs per branch: the even
                            // code logs the attempt and the next odd code logs its failure.
                            Globals.WriteMessage(string.Format(CultureInfo.CurrentCulture, Resources.Silencing_global_issue_ID___0___, (int)this.Issue.ID), 198, false);
                            try
                            {
                                // No server name is given, so the issue is silenced without naming
                                // a server.
                                OSIsoft.PI.Net.Buffer.SilenceHealthIssues(new BufferHealthIssueID[] { this.Issue.ID });
                            }
                            catch (Exception ex1)
                            {
                                string msg = string.Format(CultureInfo.CurrentCulture, Resources.Unable_to_silence_global_issue_ID___0______1_, (int)Issue.ID, ex1.Message);
                                Globals.WriteMessage(msg, 199, true);
                                MessageBox.Show(msg, NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                        if (_parent is ServerView)
                        {
                            ServerView view = (ServerView)_parent;
                            // Three ServerView cases follow. A collective with its Servers list
                            // set is silenced on itself by name. A collective entry without a
                            // Servers list is treated as a member of Parent. Anything else is
                            // treated as a logical server.
                            if (view.IsCollective)
                            {
                                if (view.Servers != null)
                                {
                                    //send to collective only
                                    Globals.WriteMessage(string.Format(CultureInfo.CurrentCulture, Resources.Silencing_issue_ID___0___on_collective___1___, (int)this.Issue.ID, _parent.Name), 200, false);
                                    try
                                    {
                                        OSIsoft.PI.Net.Buffer.SilenceHealthIssues(new BufferHealthIssueID[] { this.Issue.ID }, _parent.Name);
                                    }
                                    catch (Exception ex2)
                                    {
                                        string msg = string.Format(CultureInfo.CurrentCulture, Resources.Unable_to_silence_issue_ID___0___on_collective___1______2_, (int)this.Issue.ID, _parent.Name, ex2.Message);
                                        Globals.WriteMessage(msg, 201, true);
                                        MessageBox.Show(msg, Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                                    }
                                }
                                else
                                {
                                    //send to member then collective
                                    Globals.WriteMessage(string.Format(CultureInfo.CurrentCulture, Resources.Silencing_issue_ID___0___on_member___1___on_collective___2___, (int)this.Issue.ID, _parent.Name, _parent.Parent.Name), 202, false);
                                    try
                                    {
                                        // The member name comes first and the collective name
                                        // second, so this branch relies on Parent being set.
                                        OSIsoft.PI.Net.Buffer.SilenceHealthIssues(new BufferHealthIssueID[] { this.Issue.ID }, _parent.Name, _parent.Parent.Name);
                                    }
                                    catch (Exception ex3)
                                    {
                                        string msg = string.Format(CultureInfo.CurrentCulture, Resources.Unable_to_silence_issue_ID___0___on_member___1___on_collective___2______3_, (int)this.Issue.ID, _parent.Name, _parent.Parent.Name, ex3.Message);
                                        Globals.WriteMessage(msg, 203, true);
                                        MessageBox.Show(msg, Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                                    }
                                }
                            }
                            else
                            {
                                //send to logical server
                                Globals.WriteMessage(string.Format(CultureInfo.CurrentCulture, Resources.Silencing_issue_ID___0___on_server___1___, (int)this.Issue.ID, _parent.Name), 204, false);
                                try
                                {
                                    OSIsoft.PI.Net.Buffer.SilenceHealthIssues(new BufferHealthIssueID[] { this.Issue.ID }, _parent.Name);
                                }
                                catch (Exception ex4)
                                {
                                    string msg = string.Format(CultureInfo.CurrentCulture, Resources.Unable_to_silence_issue_ID___0___on_server___1______2_, (int)this.Issue.ID, _parent.Name, ex4.Message);
                                    Globals.WriteMessage(msg, 205, true);
                                    MessageBox.Show(msg, Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                            }
                        }
                    },
                    y => { return true; });
            }
        }

        public void GetPointErrors(IServerItem parent)
        {
            // Maps each logical server name to its per-physical-server point errors; stays null if
            // the lookup throws.
            System.Collections.Generic.IReadOnlyDictionary<string, PI.Net.BufferPointError.LogicalServerPointError> header = null;
            try
            {
                header = OSIsoft.PI.Net.Buffer.GetPointErrors(CultureInfo.CurrentCulture.LCID);
            }
            catch (Exception ex1)
            {
                string msg = string.Format(CultureInfo.CurrentCulture, Resources.There_was_an_error_retrieving_buffered_point_error_information____0_, ex1.Message);
                Globals.WriteMessage(msg, 197, true);
                MessageBox.Show(msg, NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                // Returning here means no window is created and no further message is shown.
                return;
            }

            PointErrorsWindow window = new PointErrorsWindow();
            // The model is attached to the window, but the window is only shown once the model
            // holds at least one error.
            PointErrorModel Model = new PointErrorModel(window);

            if (header != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, PI.Net.BufferPointError.LogicalServerPointError> logicalServer in header)
                {
                    // Picks the logical entry. A server with a Parent is looked up under the
                    // parent's name, and otherwise under its own. For example, member "M1" of
                    // collective "C" matches logical key "C", while a standalone server "S"
                    // matches key "S".
                    if (parent.Parent != null)
                    {
                        if (!string.Equals(logicalServer.Key, parent.Parent.Name))
                            continue;
                    }
                    else
                    {
                        if (!string.Equals(logicalServer.Key, parent.Name))
                            continue;
                    }
                    foreach (System.Collections.Generic.KeyValuePair<string, PI.Net.BufferPointError.PhysicalServerPointError> physicalServer in logicalServer.Value.PhysicalServersPointErrors)
                    {
                        // Only the physical entry with the item's own name is kept, so "M1" under
                        // "C" yields just M1's errors, and "S" needs a physical entry also keyed
                        // "S". The comparison is ordinal and case sensitive.
                        if (string.Equals(physicalServer.Key, parent.Name))
                        {
                            foreach (System.Collections.Generic.KeyValuePair<string, PI.Net.BufferPointError.PointErrorCollection> errors in physicalServer.Value.PointErrors)
                            {
                                // Each point becomes one row holding the physical server name, the
                                // point key, the PIStatus as text, the update time converted to
                                // local time, and the occurrence count converted through int to
                                // uint.
                                Model.PointErrors.Add(new PointErrors.PointError(physicalServer.Key, errors.Key, ((PIStatus)errors.Value.Get(PhysicalServerBufferPointError.PIStatus).Value).ToString(), ((DateTime)errors.Value.Get(PhysicalServerBufferPointError.UpdateTime).Value).ToLocalTime(), (uint)Convert.ToInt32(errors.Value.Get(PhysicalServerBufferPointError.Occurrences).Value)));
                            }
                        }
                    }
                }
            }

            // A null lookup result, no matching key, or matching servers with no points all end
            // here, with an information box instead of an empty window.
            if (Model == null || Model.PointErrors == null || Model.PointErrors.Count == 0)
            {
                MessageBox.Show(Resources.There_are_no_buffered_points_in_error_for_this_server_, Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            window.DataContext = Model;
            // The call blocks until the point errors window is closed.
            window.ShowDialog();
        }
    }
}
