using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The base of the exceptions this library throws for a status the server or the native layer
    /// returns; <see cref="StatusCode"/> keeps that status.
    /// </summary>
    [Serializable]
    public class PIException : Exception
    {
        internal PIException()
        {
        }

        internal PIException(string message)
            : base(message)
        {
        }

        internal PIException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }

        protected PIException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            StatusCode = info.GetInt32("statusCode");
        }

        /// <summary>
        /// The status code the exception stands for; 0 when it was raised by the client itself.
        /// </summary>
        public int StatusCode { get; internal set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("statusCode", StatusCode);
        }
    }

    /// <summary>
    /// The server is older than the operation needs.
    /// </summary>
    [Serializable]
    public class PIVersionNotSupportedException : PIException
    {
        internal PIVersionNotSupportedException(string message, Version minimumSupportedVersion)
            : base(message)
        {
            MinimumSupportedVersion = minimumSupportedVersion;
        }

        protected PIVersionNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            MinimumSupportedVersion = (Version)info.GetValue("minimumSupportedVersion", typeof(Version));
        }

        /// <summary>
        /// The lowest server version that supports the operation.
        /// </summary>
        public Version MinimumSupportedVersion { get; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("minimumSupportedVersion", MinimumSupportedVersion, typeof(Version));
        }
    }

    /// <summary>
    /// The connection configuration (directory entries, binding, collective members) is wrong or missing.
    /// </summary>
    [Serializable]
    public class PIConfigurationException : PIException
    {
        internal PIConfigurationException(string message)
            : base(message)
        {
        }

        internal PIConfigurationException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }

        protected PIConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The server has no object of the kind and name asked for.
    /// </summary>
    [Serializable]
    public class PIObjectNotFoundException : PIException
    {
        internal PIObjectNotFoundException(string message, PIObjectType objectType)
            : base(message)
        {
            ObjectType = objectType;
        }

        internal PIObjectNotFoundException(string message, Exception innerEx)
            : base(message, innerEx)
        {
            ObjectType = PIObjectType.Unknown;
        }

        protected PIObjectNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ObjectType = (PIObjectType)info.GetInt32("objectType");
        }

        public PIObjectType ObjectType { get; internal set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("objectType", (int)ObjectType);
        }
    }

    /// <summary>
    /// The server did not answer within the operation timeout.
    /// </summary>
    [Serializable]
    public class PITimeoutException : PIException
    {
        internal PITimeoutException(string message)
            : base(message)
        {
        }

        protected PITimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            OperationName = info.GetString("operationName");
        }

        /// <summary>
        /// The key of the operation that timed out.
        /// </summary>
        public string OperationName { get; internal set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("operationName", OperationName);
        }
    }

    /// <summary>
    /// The local buffer subsystem rejected the data or the request.
    /// </summary>
    [Serializable]
    public class PIBufferException : PIException
    {
        internal PIBufferException(string message)
            : base(message)
        {
        }

        protected PIBufferException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The local buffer subsystem is not running or cannot be reached.
    /// </summary>
    [Serializable]
    public class PIBufferOfflineException : PIBufferException
    {
        internal PIBufferOfflineException(string message)
            : base(message)
        {
        }

        protected PIBufferOfflineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The server refused the operation to the connected identity.
    /// </summary>
    [Serializable]
    public class PISecurityException : PIException
    {
        internal PISecurityException(string message)
            : base(message)
        {
        }

        protected PISecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Identity = info.GetString("identity");
        }

        /// <summary>
        /// The identity the connection runs under.
        /// </summary>
        public string Identity { get; internal set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("identity", Identity);
        }
    }

    /// <summary>
    /// The server lacks the memory or another resource to carry out the operation.
    /// </summary>
    [Serializable]
    public class PIOutOfMemoryException : PIException
    {
        internal PIOutOfMemoryException(string message, PIObjectType objectType)
            : base(message)
        {
            ObjectType = objectType;
        }

        protected PIOutOfMemoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PIObjectType ObjectType { get; internal set; }
    }

    /// <summary>
    /// Reprocessing one archive file failed; <see cref="Path"/> names the file.
    /// </summary>
    [Serializable]
    public class PIArchiveReprocessException : PIException
    {
        internal PIArchiveReprocessException(string message, string path, PIStatus status)
            : base(message)
        {
            Path = path;
            Status = status;
            StatusCode = status?.Code ?? 0;
        }

        protected PIArchiveReprocessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Path = info.GetString("path");
        }

        public string Path { get; }

        public PIStatus Status { get; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("path", Path);
        }
    }
}
