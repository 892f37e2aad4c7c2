/*
 * Names two retry timing choices as an enum: a backoff interval or a fixed interval.
 */
using System.Collections.Concurrent;
using System.Net.Http;
using OSIsoft.Tau.LogService.Contracts;
using OSIsoft.Tau.LogService.LogServiceClient.Rules;


namespace OSIsoft.Tau.LogService.LogServiceClient
{
    public enum AsyncRetryStrategy { BackoffInterval, FixedInterval };
}
