/*
 * Trace context that delegates Type and Key to a wrapped ITraceContext and adds a label built from
 * an update registration. ToString joins its parts with '|'. It starts with the producer name if
 * non-empty, then adds the consumer key if the registration used a GUID and the key is not
 * default(Guid), and always ends with ConsumerId. For example, producer name Archive with no GUID
 * gives 'Archive|' followed by the consumer id.
 */
using System;
using System.Text;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// UpdateSignup specific trace context may contain optional producer type name and
    /// batch information, e.g. 'Archive' and GUID.
    /// </summary>
    internal class UpdateTraceContext : ITraceContext
    {
        private readonly ITraceContext _context;
        private readonly UpdateRegistration _registration;
        private readonly string _producerName;

        /// <summary>
        /// Omits the producer name, so ToString starts with the key or the id.
        /// </summary>
        public UpdateTraceContext(ITraceContext context, UpdateRegistration registration) : this(context, null, registration)
        { }

        public UpdateTraceContext(ITraceContext context, string producerName, UpdateRegistration registration)
        {
            _context = context;
            _registration = registration;
            _producerName = producerName;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            if (!String.IsNullOrEmpty(_producerName))
            {
                sb.Append(_producerName + "|");
            }
            if (_registration.RegisteredWithGUID)
            {
                var id = _registration.ConsumerKey;
                if (id != default(Guid))
                {
                    sb.Append($"{id}|");
                }
            }
            sb.Append(_registration.ConsumerId);
            return sb.ToString();
        }

        public OperationType Type => _context.Type;

        public String Key => _context.Key;
    }
}
