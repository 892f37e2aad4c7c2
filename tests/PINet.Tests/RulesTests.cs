using System;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using Xunit;

namespace PINet.Tests
{
    public class RulesTests
    {
        [Fact]
        public void RetryDecisionFollowsTheKindOfError()
        {
            Assert.True(new PITimeoutException("timed out").IsRetryable());
            Assert.True(new PIConnectionException("lost").IsRetryable());
            Assert.False(new PISecurityException("denied").IsRetryable());
            Assert.False(new ArgumentException("bad").IsRetryable());
            Assert.Null(new PIException("other").IsRetryable());

            Assert.True(new AggregateException(new PITimeoutException("a"), new PIConnectionException("b")).IsRetryable());
            Assert.False(new AggregateException(new PITimeoutException("a"), new PIException("b")).IsRetryable());
        }

        [Fact]
        public void TimeoutsBelowTheMinimumAreRefusedWithTheMinimumInTheMessage()
        {
            var binding = new ConnectionBinding();

            var error = Assert.Throws<ArgumentOutOfRangeException>(() => binding.OpenTimeout = TimeSpan.FromMilliseconds(500));

            Assert.Equal("value", error.ParamName);
            Assert.Contains(ConnectionBinding.MinOpenTimeout.ToString(), error.Message);
            Assert.Throws<ArgumentOutOfRangeException>(() => binding.OperationTimeout = TimeSpan.Zero);
        }

        [Fact]
        public void ServerSecondsAndTicksConvertBothWays()
        {
            long ticks = new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc).Ticks;

            Assert.Equal(1.5, Modify.ToUTC(ticks));
            Assert.Equal(ticks, Modify.FromUTC(1.5));
        }
    }
}
