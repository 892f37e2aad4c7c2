using System;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace HeatExchangerDemo
{
    /// <summary>
    /// Generates downtime event frames for every "Heat Exchanger" element, one round per start
    /// time, each start six minutes after the one before, until the next frame would end after the
    /// present time. The elements and the template are kept after the first pass.
    /// </summary>
    class EventFrameGenerator
    {
        #region Program Constants

        /// Name of a ElementTemplate and EventFrameTemplate and EnumerationSet that will be created by the program.
        private const string EventFrameTemplateName = "DownTime";

        /// How many days ago the event frames start.
        private const int EventFrameStartDateinDays = 3;

        /// How long the event frames last, in minutes.
        private const int EventFrameDurationinMinutes = 5;

        /// How long after an event frame ends to start the following event frame, in minutes.
        private const int TimeBetweenEventFramesinMinutes = 1;

        /// Start the event frames 3 days ago.
        private static DateTime SimulatorStartDateTime = DateTime.UtcNow.Subtract(new TimeSpan(3, 0, 0, 0));

        /// How long the event frames last.
        private static TimeSpan EventFrameDuration = new TimeSpan(0, 0, 5, 0);

        /// How long after an event frame ends to start the following event frame.
        private static TimeSpan TimeBetweenEventFrames = new TimeSpan(0, 1, 0);

        #endregion

        #region Program Members

        /// Holds a list of AFElement objects on which to create EventFrames.
        private AFNamedCollectionList<AFElement> elementList;

        /// Represents the target PISystem that the program conenects and creates data on.
        private PISystem mysystem;

        /// Represents the target AFDatabase that the program connects and creates data on.
        private AFDatabase afdb;

        /// A shared AFElementTemplate shared by all AFElements the program creates.
        private static AFElementTemplate EventFrameTemplate;

        /// Flag to allow simulation to stop
        public static volatile bool _shouldStop;

        #endregion

        /// <summary>
        /// Called to cause the Simulator to stop. This method is called from a different thread than the thread calling Simulate, so it sets an external variable to true.
        /// That variable, _shouldStop, is checked at determined points in the Simulate method and if it is true, the method stops exectuting.
        /// This method should be the only point of communication between the UI thread and the simulator thread.
        /// </summary>
        public void RequestStop()
        {
            // The field is volatile, so the simulator thread sees the change without other
            // synchronization.
            _shouldStop = true;
        }

        #region Program Methods

        /// <summary>
        /// Runs asynchronously and generates AFEventFrame data. This action boils down to three steps:
        /// 
        ///    1) Continue after the last heat exchanger event frame found in the database, if any.
        ///    2) Make sure all the resources exist that we need to create data. If not, create them:
        ///       AFCategory
        ///       AFEnumerationSet
        ///       AFElementTemplate for the event frames
        ///    3) For each "Heat Exchanger" AFElement, create a downtime AFEventFrame, then advance the start time,
        ///       until the next event frame would end after "now".
        ///      
        /// If no event frame can be created yet, the method reports this and returns.
        /// </summary>
        /// <param name="arg">Argument to perform the work, a MyContext instance.</param>
        public void Simulate(object arg)
        {
            // Each missing or wrong-typed input ends the method silently, because there is no
            // action yet to report through.
            if (arg == null)
                return;

            MyContext myContext = arg as MyContext;

            if (myContext == null)
                return;

            PISystem sys = myContext.sys;

            if (sys == null)
                return;

            AFDatabase db = myContext.db;

            if (db == null)
                return;

            var act = myContext.action;
            if (act == null)
                return;

            // Each pass searches the database again for the latest frame. Frames checked in by an
            // earlier pass therefore move the start time forward, and a pass that failed starts
            // again from the last saved frame.
            while (!_shouldStop)
            {
                mysystem = sys;
                afdb = db;

                try
                {

                    // Look for last event frame created
                    AFNamedCollection<AFEventFrame> lastEventFrames = AFEventFrame.FindEventFrames(afdb,
                                                                                             null,
                                                                                             "*",
                                                                                             0,
                                                                                             1,
                                                                                             AFEventFrameSearchMode.BackwardFromStartTime,
                                                                                             "HeatExchanger*",
                                                                                             "",
                                                                                             null,
                                                                                             null,
                                                                                             false);

                    if (lastEventFrames.Count > 0)
                    {
                        // Resumes after the newest matching frame: its start plus the 5-minute
                        // duration plus the 1-minute gap. For example, a last start of 10:00 gives
                        // a next start of 10:06, so frames never overlap.
                        SimulatorStartDateTime = (DateTime)(lastEventFrames[0].StartTime);
                        SimulatorStartDateTime = SimulatorStartDateTime.Add(EventFrameDuration).Add(TimeBetweenEventFrames);
                    }

                    // Load all of the elements in the specified database statically on the first pass.
                    if (elementList == null)
                    {
                        LoadElements();
                    }

                    // Find or create the event frame template on the first pass.
                    if (EventFrameTemplate == null)
                    {
                        CreateTemplates();
                    }

                    // Stops when the next frame would end after now. This return leaves the outer
                    // while loop as well, so the simulation ends here rather than waiting for time
                    // to pass.
                    if (SimulatorStartDateTime.Add(EventFrameDuration) > DateTime.UtcNow)
                    {
                        act(String.Format("     No Event Frames Created at {0}. \r\n", System.DateTime.Now));
                        return;
                    }

                    long lastupdatetime = SimulatorStartDateTime.Ticks;
                    long newupdatetime = 0;
                    Random r = new Random();

                    do
                    {
                        foreach (AFElement element in elementList)
                        {

                            // With a factor of 0 the end is simply start plus duration. For
                            // example, 5 minutes is 3,000,000,000 ticks, so a 10:06 start ends at
                            // 10:11.
                            SetSimulatedTimes(lastupdatetime, EventFrameDuration.Ticks, 0, ref newupdatetime);

                            // The ticks come from a UTC value, so they are marked as UTC.
                            // Otherwise the kind would be unspecified and ToLocalTime in
                            // CreateEventFrame would treat the value as local.
                            AFEventFrame eventframe = CreateEventFrame(element, new DateTime(lastupdatetime, DateTimeKind.Utc),
                                                                                new DateTime(newupdatetime, DateTimeKind.Utc));

                            act(String.Format("     Created {0}. \r\n", eventframe.Name));
                            // This break leaves only the foreach. The CheckIn below still saves
                            // the frames created so far, and the loop condition then ends the
                            // round.
                            if (_shouldStop)
                                break;

                        }

                        // Save the child event frames created to the AFDatabase
                        db.CheckIn();

                        // Every element in a round shares the same start time. The next round
                        // begins one duration plus one gap later.
                        SimulatorStartDateTime = SimulatorStartDateTime.Add(EventFrameDuration).Add(TimeBetweenEventFrames);

                        lastupdatetime = SimulatorStartDateTime.Ticks;

                    } while (SimulatorStartDateTime.Add(EventFrameDuration) < DateTime.UtcNow && !_shouldStop);
                }
                catch (Exception ex)
                {
                    // The error is reported and the while loop tries again. A condition that keeps
                    // failing repeats this message on each pass until a stop is requested.
                    // Frames created in this pass but not yet checked in are discarded first.
                    try
                    {
                        db.UndoCheckOut(true);
                    }
                    catch (Exception)
                    {
                    }
                    var d = myContext.action;
                    if (d != null)
                    {
                        d(String.Format("    Error : {0}. \r\n", ex.Message));
                    }
                }
            }
        }

        /// <summary>
        /// A helper method for the Simulate method which creates an element template if one does not already exist for the
        /// specified element template name.
        /// </summary>
        private void CreateTemplates()
        {

            // Check if category already exists
            AFCategory cat = afdb.ElementCategories[EventFrameTemplateName];
            // Reuses an existing category of the same name rather than adding a duplicate.
            if (cat == null)
            {
                cat = afdb.ElementCategories.Add(EventFrameTemplateName);
            }

            // Check for enumeration set already exists
            AFEnumerationSet reasoncodes = afdb.EnumerationSets[EventFrameTemplateName];
            if (reasoncodes == null)
            {
                // Values are added only when the set is new. An existing set keeps whatever values
                // it already has.
                reasoncodes = afdb.EnumerationSets.Add(EventFrameTemplateName);

                // Add Enumeration Values to the Enum Reason Codes Sets
                reasoncodes.Add("Electrical", 1);
                reasoncodes.Add("Unknown", 2);
                reasoncodes.Add("Mechanical", 3);
                reasoncodes.Add("Maintenance", 4);
                reasoncodes.Add("Scheduled Downtime", 5);
            }

            // Saves the category and the enumeration set before the template that refers to the
            // set is built.
            afdb.CheckIn();

            // AFAttribute(s)
            AFElementTemplate eventFrameTemplate = afdb.ElementTemplates[EventFrameTemplateName];
            if (eventFrameTemplate == null)
            {

                eventFrameTemplate = new AFElementTemplate(EventFrameTemplateName);
                // This makes the template apply to event frames instead of elements.
                eventFrameTemplate.InstanceType = typeof(AFEventFrame);

                // Create the element template. Add an attribute template to the ReasonCode attribute.
                AFAttributeTemplate enumAttTemp01 = eventFrameTemplate.AttributeTemplates.Add("Reason Code");
                enumAttTemp01.Type = typeof(AFEnumerationValue);
                // Indexing lets event frames be searched by reason code.
                enumAttTemp01.IsIndexed = true;
                // Limits this attribute's values to the reason-code enumeration set.
                enumAttTemp01.TypeQualifier = reasoncodes;

                // Comment
                AFAttributeTemplate commentTemplate = eventFrameTemplate.AttributeTemplates.Add("Comment");
                commentTemplate.Type = typeof(string);

                // Cold Side Temperature Difference
                AFAttributeTemplate analysisAttTemp01 = eventFrameTemplate.AttributeTemplates.Add("Cold Side Temperature Difference");
                analysisAttTemp01.DefaultUOM = afdb.PISystem.UOMDatabase.UOMs["delta °F"];
                analysisAttTemp01.DataReferencePlugIn = afdb.PISystem.DataReferencePlugIns["Formula"];
                // Reads the attribute of the same name from the frame's referenced element, in
                // delta °F.
                analysisAttTemp01.ConfigString = @"A=.\Elements[.]|Cold Side Temperature Difference;UOM=delta °F;[A];UOM=delta °F";

                // Maximum Shell Side Outlet Temperature
                AFAttributeTemplate analysisAttTemp02 = eventFrameTemplate.AttributeTemplates.Add("Maximum Shell Side Outlet Temperature");
                analysisAttTemp02.DefaultUOM = afdb.PISystem.UOMDatabase.UOMs["°F"];
                analysisAttTemp02.DataReferencePlugIn = afdb.PISystem.DataReferencePlugIns["PI Point"];
                // Takes the maximum of the element's attribute over the event frame's time range.
                analysisAttTemp02.ConfigString = @".\Elements[.]|Shell Side Outlet Temperature;TimeRangeMethod=Maximum";

                // Maximum Tube Side Inlet Temperature
                AFAttributeTemplate analysisAttTemp03 = eventFrameTemplate.AttributeTemplates.Add("Maximum Tube Side Inlet Temperature");
                analysisAttTemp03.DefaultUOM = afdb.PISystem.UOMDatabase.UOMs["°F"];
                analysisAttTemp03.DataReferencePlugIn = afdb.PISystem.DataReferencePlugIns["PI Point"];
                analysisAttTemp03.ConfigString = @".\Elements[.]|Tube Side Inlet Temperature;TimeRangeMethod=Maximum";
                // The template is added to the database only after all its attribute templates are
                // configured.
                afdb.ElementTemplates.Add(eventFrameTemplate);

                afdb.CheckIn();

            }

            // Assign the shared element template to the class instance.
            EventFrameTemplate = eventFrameTemplate;

        }

        /// <summary>
        /// Loads all elements based on the "Heat Exchanger" template.
        /// </summary>
        private void LoadElements()
        {
            // Searches the whole hierarchy, sorted by name, with no practical limit on results.
            // The list is loaded only once, so elements added later are not picked up until the
            // program restarts.
            elementList = AFElement.FindElements(afdb, null, "Heat Exchanger", AFSearchField.TemplateName, true, AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue);
        }

        /// <summary>
        /// Create a set of start and end times using a simulated time factor. This method is used to simulate
        /// a historic time period. If the simulationFactor is set to zero, the simulated time is set to be the same as the real time.
        /// </summary>
        /// <param name="starttime">The time at which to start the simulation.</param>
        /// <param name="duration">The duration of the simulation, in ticks.</param>
        /// <param name="simulationfactor">A scaling factor for the time. Multiplies the elapsed time by this factor.</param>
        /// <param name="endtime">The time at which to end the simulation.</param>
        private void SetSimulatedTimes(long starttime, long duration, int simulationfactor, ref long endtime)
        {
            long simulatedtimeinterval = simulationfactor != 0 ? (duration * simulationfactor) - simulationfactor : duration;
            endtime = starttime + simulatedtimeinterval;
        }

        /// <summary>
        /// Creates a downtime event frame referencing the given element and captures its values.
        /// </summary>
        /// <param name="referencedElement">The AFElement object.</param>
        /// <param name="starttime">The start time of the event frame.</param>
        /// <param name="endtime">The end time of the event frame.</param>
        /// <returns>The created AFEventFrame object.</returns>
        private AFEventFrame CreateEventFrame(AFElement referencedElement, DateTime starttime, DateTime endtime)
        {
            // Create AFEventFrame
            string eventFrameName = referencedElement.Name.ToString() + " Downtime " + starttime.ToLocalTime().ToString();
            // The name joins the element name with the local start time. Two frames for the same
            // element and start time get the same name.
            AFEventFrame eventframe = new AFEventFrame(afdb, eventFrameName, EventFrameTemplate);
            eventframe.SetStartTime(starttime);
            eventframe.SetEndTime(endtime);
            eventframe.ReferencedElements.Add(referencedElement);
            SetEventFrameAttributes(eventframe);
            // Stores the attribute values for the frame's time range on the frame itself. This
            // needs the start time, end time and referenced element set first.
            eventframe.CaptureValues();
            return eventframe;
        }

        /// <summary>
        /// A helper method to create values for specific attributes on the AFEventFrame.
        /// </summary>
        /// <param name="eventframe">The eventframe to set attribute values to.</param>
        private void SetEventFrameAttributes(AFEventFrame eventframe)
        {

            Random r = new Random();

            // Skips the reason code when the template has no attribute of that name.
            if (eventframe.Attributes["Reason Code"] != null)
            {
                eventframe.Attributes["Reason Code"].SetValue(afdb.EnumerationSets[EventFrameTemplateName][r.Next(0, 4)], null);
            }
        }

        #endregion

    }
}
