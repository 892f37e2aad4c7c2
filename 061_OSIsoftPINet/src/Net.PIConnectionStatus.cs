/*
 * Turns a connection status into an exception. Security errors and unsupported operations become
 * authentication exceptions that carry the per-security-mode connection results. Every other type
 * becomes a connection exception, and both kinds carry the status code.
 */
using System;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.Windows;

using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;


namespace OSIsoft.PI.Net
{
	internal partial class PIConnectionStatus : PIStatus
	{
		/// <summary>
		/// Maps a numeric mode value to a security mode: 2 gives Http and 1 gives Https. Other
		/// values have no entry.
		/// </summary>
		static readonly IDictionary<ushort, PISecurityMode> _securityModeMapping = 
            new Dictionary<ushort, PISecurityMode>()
        {
            { (ushort)2, PISecurityMode.Http},
            { (ushort)1, PISecurityMode.Https} ,
        };

        /// <summary>
        /// Connection results keyed by security mode, passed unchanged as the authentication
        /// exception's Reason.
        /// </summary>
        IDictionary<PISecurityMode, ConnectionResult> _protoResult;
		public override PIException ToException()
		{
            PIException exception;
            PIAuthenticationException authenticationException;
            switch (Type)
            {
                case PIStatusType.NotSupported:
                case PIStatusType.SecurityError:
                    authenticationException = new PIAuthenticationException(ToString());
                    authenticationException.Reason = _protoResult;
                    exception = authenticationException;
                    break;

                default:
                    exception = new PIConnectionException(ToString());

                    break;
            }

            // Set after the switch so both branches keep the original code.
            exception.StatusCode = Code;
            return exception;
		}
	}
}
