/*
 * Client channel that hands every operation to an inner IServiceAction instead of managing a
 * connection of its own: Connected and Connect report true and Disconnect has nothing to release.
 * Both Invoke overloads resolve a method entity from the client method table by operation key,
 * pack the handle's parameters into a byte stream, send it through the inner channel, unpack the
 * reply back into the same parameters and write the returned code into the caller's status. They
 * differ only in how the request is sent: by operation context or by operation number.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net.Interop;

namespace OSIsoft.PI.Net
{
    internal class ProxyConnection : ClientChannel
    {
        private MethodTable _clientTable;
        private IServiceAction _channel;
        private TimeSpan _openTimeout;
        private TimeSpan _operationTimeout;

        public override bool Connected
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return true;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Connect()
        {            
            return true;
        }

        public override void Disconnect()
        {
        }

        public override int InvokeOperation(int operationID, byte[] input, out byte[] output)
        {
            return this._channel.InvokeOperation(operationID, input, out output);
        }

        public override int InvokeOperationContext(ActionContext context, byte[] input, out byte[] output)
        {
            return this._channel.InvokeOperationContext(context, input, out output);
        }

        public override TimeSpan OpenTimeout
        {
            get
            {
                return this._openTimeout;
            }
            set
            {
                this._openTimeout = value;
            }
        }

        public override TimeSpan OperationTimeout
        {
            get
            {
                return this._operationTimeout;
            }
            set
            {
                this._operationTimeout = value;
            }
        }

        /// <summary>
        /// Use the PI Interface to invoke the backend service with the appropriate method associated with the action context
        /// </summary>
        /// <param name="result"></param>
        /// <param name="operationContext"></param>
        /// <param name="handle"></param>
        internal override unsafe PIstatus* Invoke(PIstatus* result, OperationContext operationContext, OperationHandle handle)
        {
            PIMethodEntity operationMethodEntity = null;     
            int api_result;
            MemoryStream stream;
            byte[] output = null;

            // A key missing from the method table ends the call here with a fixed negative status,
            // before anything is packed or sent.
            if (!this._clientTable.Methods.TryGetValue(operationContext.Key, out operationMethodEntity))
            {
                *(int*)result = -10727;
                return result;
            }

            stream = OperationContext.Pack(operationMethodEntity, handle.Parameters, true);

            // GetBuffer passes the stream's underlying array to the inner channel without copying
            // it.
            api_result = (int)this.InvokeOperationContext(operationContext, stream.GetBuffer(), out output);

            // Unpacking writes output values into handle.Parameters, so the caller reads results
            // from the same handle it passed in.
            OperationContext.Unpack(new MemoryStream(output), operationMethodEntity, handle.Parameters, true);

            *(int*)result = api_result;
            // The status goes into the first int of the PIstatus and the same pointer is returned,
            // so the call can be used inside an expression.
            return result;
        }

        /// <summary>
        /// Use the PI Interface to invoke the backend service with the appropriate method associated with the operation name
        /// </summary>
        /// <param name="result"></param>
        /// <param name="operationName"></param>
        /// <param name="handle"></param>
        internal override unsafe PIstatus* Invoke(PIstatus* result, OperationName operationName, OperationHandle handle)
        {
            PIMethodEntity operationMethodEntity = null; 
            int api_result;
            MemoryStream stream;
            OperationContext operationContext;            
            byte[] output = null;

            // The context here serves only to find the table key; the request itself goes out by
            // the numeric operation name.
            operationContext = OperationContext.Get(operationName);
            if (!this._clientTable.Methods.TryGetValue(operationContext.Key, out operationMethodEntity))
            {
                *(int*)result = -10727;
                return result;
            }

            stream = OperationContext.Pack(operationMethodEntity, handle.Parameters, true);

            api_result = (int)this.InvokeOperation((int)operationName, stream.GetBuffer(), out output);

            OperationContext.Unpack(new MemoryStream(output), operationMethodEntity, handle.Parameters, true);

            *(int*)result = api_result;
            return result;
        }
    }
}
