/*
 * Gives a retry delay that ignores the retry number: with a 2 s interval, GetDelay returns 2 s for
 * the first, second and every later retry.
 */
using System;

namespace OSIsoft.Tau.RetryHandler
{
  /// <summary>
  /// Retries the same interval apart every time.
  /// </summary>
  public class FixedIntervalRetryStrategy : RetryStrategy
  {
    private readonly TimeSpan _retryInterval;

    public FixedIntervalRetryStrategy(TimeSpan retryInterval, int retryCount)
      : base(retryCount)
    {
      // A zero interval is allowed and retries at once; only negative spans are rejected.
      if (retryInterval < TimeSpan.Zero)
        throw new ArgumentOutOfRangeException("retryInterval");
      _retryInterval = retryInterval;
    }

    protected override TimeSpan GetDelay(int currentRetryCount)
    {
      return _retryInterval;
    }
  }
}
