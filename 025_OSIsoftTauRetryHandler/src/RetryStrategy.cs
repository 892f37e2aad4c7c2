using System;

namespace OSIsoft.Tau.RetryHandler
{
  /// <summary>
  /// How often and after which delay RESTRetryPolicy repeats a failed request.
  /// </summary>
  public abstract class RetryStrategy
  {
    /// <summary>
    /// Delay between attempts when a strategy is made without one.
    /// </summary>
    public static readonly TimeSpan DefaultRetryInterval = TimeSpan.FromSeconds(1);

    private readonly int _retryCount;

    protected RetryStrategy(int retryCount)
    {
      if (retryCount < 0)
        throw new ArgumentOutOfRangeException("retryCount");
      _retryCount = retryCount;
    }

    /// <summary>
    /// A fixed interval strategy of retryCount attempts, one second apart.
    /// </summary>
    public static RetryStrategy FixedInterval(int retryCount)
    {
      return new FixedIntervalRetryStrategy(DefaultRetryInterval, retryCount);
    }

    public int RetryCount
    {
      get { return _retryCount; }
    }

    /// <summary>
    /// Whether attempt number currentRetryCount (0 = first retry) may be made, and after which delay.
    /// </summary>
    public RetryCondition ShouldRetry(int currentRetryCount)
    {
      if (currentRetryCount < 0 || currentRetryCount >= _retryCount)
        return new RetryCondition(false, TimeSpan.Zero);
      return new RetryCondition(true, GetDelay(currentRetryCount));
    }

    protected abstract TimeSpan GetDelay(int currentRetryCount);
  }

  public struct RetryCondition
  {
    private readonly bool _retryAllowed;
    private readonly TimeSpan _delay;

    public RetryCondition(bool retryAllowed, TimeSpan delay)
    {
      _retryAllowed = retryAllowed;
      _delay = delay;
    }

    public bool RetryAllowed
    {
      get { return _retryAllowed; }
    }

    public TimeSpan Delay
    {
      get { return _delay; }
    }
  }
}
