// Stand-in for the COM client library (PISDK): the event pipe of a server's module database. It
// reports the modules created or changed since the pipe was made (or last taken from), found by
// comparing the modules kept in the stand-in's archive (Archive.cs) with what the pipe saw before,
// so changes made by any client show up. Only the members its callers use do work.
namespace PISDK
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;
    using PISDKCommon;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ModuleEventPipe : IEventPipe2
    {
        private readonly ServerObject _server;
        private readonly Queue<PIEventObject> _events = new Queue<PIEventObject>();
        private Dictionary<string, string> _seen;

        internal ModuleEventPipe(ServerObject server)
        {
            _server = server;
            _seen = Modules();
            MaxCount = 1000;
            MaxNotifyFrequency = 15;
            PollInterval = 15;
        }

        public int Count
        {
            get
            {
                Poll();
                return _events.Count;
            }
        }

        public int MaxCount { get; set; }

        public int NotifyThreshold { get; set; }

        public int MaxNotifyFrequency { get; set; }

        public bool SuppressOutOfOrder { get; set; }

        public int PollInterval { get; set; }

        public bool Collecting { get; set; }

        public EventPipeTypeConstants PipeType
        {
            get { return default(EventPipeTypeConstants); }
        }

        public NamedValues RetrievalAttributes { get; set; }

        public PITimeServer.PITime LastRetrievalTime { get; private set; }

        public PIEventObject Take()
        {
            Poll();
            if (_events.Count == 0)
                throw Archive.NotFound("An event in the pipe");
            LastRetrievalTime = Times.Time(Times.Now);
            return _events.Dequeue();
        }

        public PIEventObject Peek(int Index = 1)
        {
            Poll();
            if (Index < 1 || Index > _events.Count)
                throw Archive.NotFound("Event " + Index);
            return _events.ElementAt(Index - 1);
        }

        public Array TakeAll()
        {
            Poll();
            PIEventObject[] all = _events.ToArray();
            _events.Clear();
            return all;
        }

        public EventPipeEvents Events
        {
            get { throw new NotSupportedException("The PISDK stand-in raises no pipe events; poll Count"); }
        }

        public void Put(ref int Count, ref Array piEvents)
        {
            throw new NotSupportedException("The PISDK stand-in's module pipe takes no events");
        }

        public void SetFilter(NamedValues pFilter)
        {
            throw new NotSupportedException("The PISDK stand-in's module pipe has no filter");
        }

        public void ListSignUps(out Array vtPrimary, out Array vtSecondary)
        {
            throw new NotSupportedException("The PISDK stand-in's module pipe has no sign-ups");
        }

        public void AddSignUp(object vtPrimary, object vtSecondary)
        {
            throw new NotSupportedException("The PISDK stand-in's module pipe has no sign-ups");
        }

        public void RemoveSignUp(object vtPrimary, object vtSecondary)
        {
            throw new NotSupportedException("The PISDK stand-in's module pipe has no sign-ups");
        }

        public void PreventPipeOverflow(bool bPreventOverflow)
        {
        }

        /// <summary>Queues an event for each module that is new or changed since the last look.</summary>
        private void Poll()
        {
            Dictionary<string, string> now = Modules();
            foreach (KeyValuePair<string, string> module in now)
            {
                string before;
                if ((!_seen.TryGetValue(module.Key, out before) || before != module.Value) && _events.Count < MaxCount)
                    _events.Enqueue(new EventObject(new ModuleObject(_server, module.Key)));
            }
            _seen = now;
        }

        /// <summary>Each module by its id, with what it holds itself (not its child modules).</summary>
        private Dictionary<string, string> Modules()
        {
            return _server.Read().Element("modules").Descendants("module").ToDictionary(m => (string)m.Attribute("id"),
                m => string.Concat(m.Attributes().Select(a => a.ToString())) + string.Concat(m.Elements().Where(e => e.Name != "module").Select(e => e.ToString(SaveOptions.DisableFormatting))));
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class EventObject : PIEventObject
    {
        internal EventObject(object data)
        {
            EventData = data;
        }

        public object EventData { get; private set; }
    }
}
