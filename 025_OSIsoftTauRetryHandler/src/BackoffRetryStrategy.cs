using System;

namespace OSIsoft.Tau.RetryHandler
{
  /// <summary>
  /// Doubles the delay with each attempt: interval, 2 x interval, 4 x interval ...
  /// </summary>
  public class BackoffRetryStrategy : RetryStrategy
  {
    private readonly TimeSpan _retryInterval;

    public BackoffRetryStrategy(TimeSpan retryInterval, int retryCount)
      : base(retryCount)
    {
      if (retryInterval < TimeSpan.Zero)
        throw new ArgumentOutOfRangeException("retryInterval");
      _retryInterval = retryInterval;
    }

    protected override TimeSpan GetDelay(int currentRetryCount)
    {
      return TimeSpan.FromTicks(_retryInterval.Ticks * (1L << Math.Min(currentRetryCount, 30)));
    }
  }
}
