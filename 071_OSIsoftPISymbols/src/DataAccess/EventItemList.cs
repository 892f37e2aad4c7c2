using System;
using System.Collections.Generic;
using System.ComponentModel;
#if WPF_BUILD
using System.Windows;
#endif

namespace OSIsoft.PISymbols.DataAccess
{
    public class EventItemList
    {
        protected Queue<EventItem> EventList { get; set; }

        internal EventItemList()
        {
            this.EventList = new Queue<EventItem>();
        }

        internal void AddEventItem(object source, string propertyName, PropertyChangedEventHandler PropertyEventHandler)
        {
            var eventItemData = new EventItem(source, propertyName, PropertyEventHandler);

            lock(this.EventList)
                this.EventList.Enqueue(eventItemData);
        }

        internal void AddEventItem(object source, EventHandler handler)
        {
            var eventItemData = new EventItem(source, handler);

            lock (this.EventList)
                this.EventList.Enqueue(eventItemData);
        }

        internal void AddEventItem(Action action)
        {
            var eventItemData = new EventTask(action);

            lock (this.EventList)
                this.EventList.Enqueue(eventItemData);
        }

        internal static void AddEventItem(IResultShaper shaper, Action action)
        {
            if (action != null)
            {
                if (shaper != null && !shaper.IsValidThread())
                    shaper.EventList.AddEventItem(action);
                else
                    action();
            }
        }

        internal virtual void FireEvents()
        {
            lock (this.EventList)
            {
                while (this.EventList.Count > 0)
                {
                    var item = this.EventList.Dequeue();
                    item.FireEvent();
                }
            }
        }

        internal int Count { get => EventList.Count; }
    }

    public class EventItem
    {
        protected EventItem() { }

        internal EventItem(object source, string propertyname, PropertyChangedEventHandler propertyEventHandler)
        {
            this.Source = source;
            this.PropertyName = propertyname;
            this.PropertyEventHandler = propertyEventHandler;
        }

        internal EventItem(object source, EventHandler updateComplete)
        {
            this.Source = source;
            this.UpdateCompleteEvent = updateComplete;
        }

        internal virtual void FireEvent()
        {
            if (this.PropertyEventHandler != null)
                this.PropertyEventHandler(this.Source, new PropertyChangedEventArgs(PropertyName));

            if (this.UpdateCompleteEvent != null)
                this.UpdateCompleteEvent(this.Source, null);
        }

        protected object Source { get; set; }

        protected string PropertyName { get; set; }

        protected PropertyChangedEventHandler PropertyEventHandler { get; set; }

        protected EventHandler UpdateCompleteEvent { get; set; }
    }

 	public class EventTask : EventItem
    {
        Action Action;

        public EventTask(Action action)
        {
            Action = action;
        }

        internal override void FireEvent()
        {
            if (this.Action != null)
                this.Action();
        }
    }
}
