/*
 * Wraps an existing trace context, passing its Type and Key through while supplying its own
 * producer name and consumer id.
 */
namespace OSIsoft.PI.Diagnostics
{
    unsafe internal class UpdateTraceContext : ITraceContext
    {
        private ITraceContext _context;
        private string _producer;
        /// <summary>
        /// When set, this pointer is dereferenced on each ConsumerId read, so later writes to it
        /// are seen and the memory must stay valid while the context is in use.
        /// </summary>
        private uint* _consumerIdPtr;
        private uint? _consumerId;

        unsafe public UpdateTraceContext(ITraceContext context, string producer, uint* consumerIdPtr)
        {
            this._context = context;
            this._producer = producer;
            this._consumerIdPtr = consumerIdPtr;
            this._consumerId = null;
        }

        public UpdateTraceContext(ITraceContext context, string producer, uint consumerId)
        {
            this._context = context;
            this._producer = producer;
            this._consumerId = consumerId;
            this._consumerIdPtr = null;
        }

        #region ITraceContext Members

        public string Producer { get { return this._producer; } }

        /// <summary>
        /// A stored id takes precedence; otherwise the value is read through the pointer.
        /// </summary>
        public uint ConsumerId { get { return (_consumerId != null) ? _consumerId.GetValueOrDefault() : *(_consumerIdPtr); } }
        public OSIsoft.PI.Diagnostics.OperationType Type { get { return _context.Type; } }
        public string Key { get { return _context.Key; } }
        #endregion

    }
}
