/*
 * Generates simulated "DownTime" event frames in an AF database, one per mixer element for each
 * time slot, from a start point up to the current time. Simulate drives the work: it resumes after
 * the newest event frame of the template, loads the elements and builds the template if needed,
 * then creates frames slot by slot. Each frame gets a random reason code and checks in after each
 * slot. The static stop flag and the static template are shared by every instance of the class.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;
using System;

namespace ChocMilkDemo
{
    class EventFrameGenerator
    {
        private const string EventFrameTemplateName = "DownTime";
        /// <summary>
        /// The first run starts three days back in UTC. With a 5-minute frame and a 1-minute gap, a
        /// new slot begins every 6 minutes, so up to 3*24*60/6 = 720 slots per element are
        /// back-filled.
        /// </summary>
        private static DateTime SimulatorStartDateTime = DateTime.UtcNow.Subtract(new TimeSpan(EventFrameStartDateinDays, 0, 0, 0));
        private static TimeSpan EventFrameDuration = new TimeSpan(0, EventFrameDurationinMinutes, 0);
        private static TimeSpan TimeBetweenEventFrames = new TimeSpan(0, TimeBetweenEventFramesinMinutes, 0);
        private const int EventFrameStartDateinDays = 3;
        private const int EventFrameDurationinMinutes = 5;
        private const int TimeBetweenEventFramesinMinutes = 1;
        private AFNamedCollectionList<AFElement> elementList;
        private PISystem mysystem;
        private AFDatabase afdb;
        private static AFElementTemplate EventFrameTemplate = null;


        /// <summary>
        /// Volatile so that a RequestStop call from another thread is seen by the loops in
        /// Simulate; being static, it stops every instance at once.
        /// </summary>
        public static volatile bool _shouldStop;


        public void RequestStop()
        {
            _shouldStop = true;
        }



        //
        // Start simulator
        //
        // If there are already event frames created
        //    Pick up where the last event frame is created

        public void Simulate(object arg)
        {
            // Returns silently when the context or any of its system, database or callback fields
            // is null.
            if (arg == null) { return; }
            MyContext c = arg as MyContext;
            PISystem s = c.sys;
            if (s == null) { return; }
            AFDatabase d = c.db;
            if (d == null) { return; }
            Func<string, bool> action = c.action;
            if (action == null) { return; }
            
            mysystem = s;
            afdb = d;
            
            // Each pass re-reads the latest frame, so progress already checked in is never
            // generated twice after an error.
            while (!_shouldStop)
            {
                try
                {
                    // get last event frame to figure out starting time
                    AFNamedCollection<AFEventFrame> efcol = AFEventFrame.FindEventFrames(afdb, null, "*", 0, 1, AFEventFrameSearchMode.BackwardFromStartTime, "*", "", null, afdb.ElementTemplates[EventFrameTemplateName], false);
                    if (efcol.Count > 0)
                    {
                        // Moves the resume point one full slot past that frame's start. For
                        // example, a newest frame starting at 10:00 gives a next start of 10:06.
                        SimulatorStartDateTime = (DateTime)efcol[0].StartTime;
                        SimulatorStartDateTime = SimulatorStartDateTime.Add(EventFrameDuration).Add(TimeBetweenEventFrames);
                    }

                    // Get Data Structure
                    if (elementList == null)
                    {
                        LoadElements();
                    }

                    if (EventFrameTemplate == null) { CreateTemplates(); } // CreateTemplates
                    

                    // for each existing element 
                    //   create an event frame
                    //   assign it to that element
                    if (SimulatorStartDateTime.Add(EventFrameDuration) > DateTime.UtcNow)
                    {
                        if (action != null) action(string.Format("     No Event Frames Created at {0}. \r\n", DateTime.Now));
                        return;
                    }
                    // create the simulated inital condition
                    long startticks = SimulatorStartDateTime.Ticks;
                    long endticks = 0;
                    Random r = new Random();
                    do
                    {
                        foreach (AFElement elem in elementList)
                        {
                            // Factor 0 makes the end the start plus the duration, which is 5
                            // minutes here.
                            SetSimulatedTimes(startticks, EventFrameDuration.Ticks, 0, out endticks);

                            AFEventFrame ef = CreateEventFrame(elem, new DateTime(startticks, DateTimeKind.Utc), new DateTime(endticks, DateTimeKind.Utc));

                            if (action != null) action(String.Format("     Created {0}. \r\n", ef.Name));

                            if (_shouldStop) { break; }
                        }
                        // Commits all frames of one slot together. An exception before this point
                        // leaves them to the undo in the catch block.
                        afdb.CheckIn();

                        SimulatorStartDateTime = SimulatorStartDateTime.Add(EventFrameDuration).Add(TimeBetweenEventFrames);
                        startticks = SimulatorStartDateTime.Ticks;
                    } while ((SimulatorStartDateTime.Add(EventFrameDuration) < DateTime.UtcNow) 
                        && !_shouldStop);
                }
                catch (Exception e)
                {
                    // Frames created in this pass but not yet checked in are discarded first.
                    try { afdb.UndoCheckOut(true); } catch (Exception) { }
                    if (action != null) action(String.Format("    Error : {0}. \r\n", e.Message));
                }
            }
        }




        /// <summary>
        /// Finds or creates the category, the five-value enumeration set and the event frame
        /// template by the same name, then caches the template in the static field.
        /// </summary>
        private void CreateTemplates()
        {

            AFCategory dtcat = afdb.ElementCategories[EventFrameTemplateName];
            if (dtcat == null)
            {
                dtcat = afdb.ElementCategories.Add(EventFrameTemplateName);
            }

            AFEnumerationSet asset = afdb.EnumerationSets[EventFrameTemplateName];
            if (asset == null)
            {
                asset = afdb.EnumerationSets.Add(EventFrameTemplateName);
                asset.Add("Electrical", 1);
                asset.Add("Unknown", 2);
                asset.Add("Mechanical", 3);
                asset.Add("Maintenance", 4);
                asset.Add("Scheduled Downtime", 5);
            }
            // Checks in the category and the enumeration set before the template is built, since
            // the template's reason code refers to that set.
            afdb.CheckIn();
            
            AFElementTemplate template = afdb.ElementTemplates[EventFrameTemplateName];
            if (template == null)
            {
                template = new AFElementTemplate(EventFrameTemplateName);

                template.InstanceType = typeof(AFEventFrame);

                // Creating Reason Code AF Attribute
                AFAttributeTemplate rctemplate = template.AttributeTemplates.Add("Reason Code");
                rctemplate.Type = typeof(AFEnumerationValue);
                // Indexing the reason code lets event frame searches filter on it.
                rctemplate.IsIndexed = true;
                rctemplate.TypeQualifier = asset;

                // Creating Comment Attrbute
                AFAttributeTemplate commentTemplate = template.AttributeTemplates.Add("Comment");
                commentTemplate.Type = typeof(string);

                // Creating StartingVolume Attrbute
                AFAttributeTemplate startingVolumeTemplate = template.AttributeTemplates.Add("Starting Volume");
                startingVolumeTemplate.DefaultUOM = afdb.PISystem.UOMDatabase.UOMs["US gal"];
                startingVolumeTemplate.DataReferencePlugIn = afdb.PISystem.DataReferencePlugIns["PI Point"];
                // The relative path reads the Volume attribute of the frame's referenced element.
                // TimeRangeMethod=StartTime takes its value at the frame's start.
                startingVolumeTemplate.ConfigString = ".\\Elements[.]|Volume;TimeRangeMethod=StartTime";

                // Creating Ending Volume Attrbute
                AFAttributeTemplate endingVolumeTemplate = template.AttributeTemplates.Add("Ending Volume");
                endingVolumeTemplate.DefaultUOM = afdb.PISystem.UOMDatabase.UOMs["US gal"];
                endingVolumeTemplate.DataReferencePlugIn = afdb.PISystem.DataReferencePlugIns["PI Point"];
                // With no TimeRangeMethod, this uses the data reference's default time for the
                // frame.
                endingVolumeTemplate.ConfigString = ".\\Elements[.]|Volume";

                // Creating Delta Volume Attrbute
                AFAttributeTemplate deltaVolumeTemplate = template.AttributeTemplates.Add("Volume Difference");
                deltaVolumeTemplate.DefaultUOM = afdb.PISystem.UOMDatabase.UOMs["US gal"];
                deltaVolumeTemplate.DataReferencePlugIn = afdb.PISystem.DataReferencePlugIns["PI Point"];
                // Delta gives the change in Volume between the frame's start and end.
                deltaVolumeTemplate.ConfigString = ".\\Elements[.]|Volume;TimeRangeMethod=Delta";

                // Adding Element Template
                afdb.ElementTemplates.Add(template);
                afdb.CheckIn();
            }

            EventFrameTemplate = template;
        }


        private void LoadElements()
        {
            // Searches the whole hierarchy for elements whose template matches "Mixer" and sorts
            // them by name, so frames in a slot are created in name order.
            elementList = AFElement.FindElements(afdb, null, "Mixer", AFSearchField.Template, true, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
        }



        //
        // Set the simulation times based on simulation factor
        //    where 0 = realtime, eg same time as what would be created externally
        //
        private void SetSimulatedTimes(long starttime, long duration, int simulationfactor, out long endtime)
        {
            // A nonzero factor gives duration*factor-factor. For example, a factor of 2 on a
            // duration of 10 ticks gives 18.
            long simdur = (simulationfactor != 0) ? duration * simulationfactor - simulationfactor : duration;

            endtime = starttime + simdur;
        }



        // Create Event Frame : setting name, start/end, template, attributes - all in sequence

        private AFEventFrame CreateEventFrame(AFElement referencedElement, DateTime starttime, DateTime endtime)
        {
            // Embeds the local start time, so each element gets a distinct name per slot.
            String name = referencedElement.Name + " Downtime " + starttime.ToLocalTime().ToString();

            AFEventFrame ef = new AFEventFrame(afdb, name, EventFrameTemplate);

            ef.SetStartTime(starttime);
            ef.SetEndTime(endtime);
            ef.ReferencedElements.Add(referencedElement);

            SetEventFrameAttributes(ef);

            return ef;
        }


        private void SetEventFrameAttributes(AFEventFrame eventframe)
        {
            // A new Random is seeded from the clock on each call. Calls close together can pick
            // the same reason code.
            Random rnd = new Random();

            if (eventframe.Attributes["Reason Code"] != null)
            {
                // The index is taken by position within the set. Next(0, 4) yields 0 to 3, so the
                // pick is among the first four values in the order they were added.
                eventframe.Attributes["Reason Code"].SetValue(afdb.EnumerationSets[EventFrameTemplateName][rnd.Next(0, 4)], null);
            }

        }

    }
}
