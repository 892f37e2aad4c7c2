/*
 * Wraps caller-supplied HTTP delegates for POST, PUT, GET, stream GET and DELETE so that each
 * request is retried under a RetryStrategy. An Execute method makes the first call on a worker
 * task and hands the resulting task to RetryMessageAsync. RetryMessageAsync inspects the outcome
 * and, for retryable failures, calls RetryAttempt; the two recurse with a falling attempt count
 * until a call succeeds, a failure is judged not retryable, or the count reaches zero. The
 * provider delegates and Strategy are the shared state and must be set before any Execute call.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Security.Authentication;
using System.IO;

namespace OSIsoft.Tau.RetryHandler
{
  public class RESTRetryPolicy
  {
    /// <summary>
    /// Each provider performs one request and is called again with the same url (and body, for POST
    /// and PUT) on every retry.
    /// </summary>
    private Func<String, HttpContent, Task<HttpResponseMessage>> _postProvider;
    private Func<String, HttpContent, Task<HttpResponseMessage>> _putProvider;
    private Func<String, Task<HttpResponseMessage>> _deleteProvider;
    private Func<String, Task<HttpResponseMessage>> _getProvider;
    private Func<String, Task<Stream>> _getStreamProvider;
    private RetryStrategy _strategy;

    public RESTRetryPolicy()
    {
      // Default Retry Behavior
      this.Strategy = RetryStrategy.FixedInterval(5);
    }

    public RESTRetryPolicy(RetryStrategy strategy)
    {
      // The strategy is stored without a null check, so a null strategy only fails later, when an
      // Execute method reads Strategy.RetryCount.
      this.Strategy = strategy;
    }

    public RetryStrategy Strategy
    {
      get { return _strategy; }
      set { _strategy = value; }
    }

    public Func<String, HttpContent, Task<HttpResponseMessage>> PostProvider
    {
      get { return _postProvider; }
      set { _postProvider = value; }
    }

    public Func<String, HttpContent, Task<HttpResponseMessage>> PutProvider
    {
      get { return _putProvider; }
      set { _putProvider = value; }
    }

    public Func<String, Task<HttpResponseMessage>> DeleteProvider
    {
      get { return _deleteProvider; }
      set { _deleteProvider = value; }
    }

    public Func<String, Task<HttpResponseMessage>> GetProvider
    {
      get { return _getProvider; }
      set { _getProvider = value; }
    }

    public Func<String, Task<Stream>> GetStreamProvider
    {
      get { return _getStreamProvider; }
      set { _getStreamProvider = value; }
    }

    // Begin: Retry Logic for Executing an Async method
    public Task<HttpResponseMessage> ExecutePost(String url, HttpContent body)
    {
      return Task.Factory.StartNew<HttpResponseMessage>(() =>
      {
        var actionTask = _postProvider(url, body);
        // RetryCount and a single delay, taken from ShouldRetry(0), are read once here, so every
        // later attempt waits that same delay. Because the worker blocks on task.Result, a final
        // failure reaches the caller wrapped in an AggregateException.
        var task = RetryMessageAsync(actionTask, _postProvider, url, body, Strategy.RetryCount, Strategy.ShouldRetry(0).Delay);
        return task.Result;
      });
    }

    public Task<HttpResponseMessage> ExecutePut(String url, HttpContent body)
    {
      return Task.Factory.StartNew<HttpResponseMessage>(() =>
      {
        var actionTask = PutProvider(url, body);
        var task = RetryMessageAsync(actionTask, PutProvider, url, body, Strategy.RetryCount, Strategy.ShouldRetry(0).Delay);
        return task.Result;
      });
    }

    public Task<HttpResponseMessage> ExecuteGet(String url)
    {
      return Task.Factory.StartNew<HttpResponseMessage>(() =>
      {
        var actionTask = GetProvider(url);
        var task = RetryMessageAsync(actionTask, GetProvider, url, Strategy.RetryCount, Strategy.ShouldRetry(0).Delay);
        return task.Result;
      });
    }

    public Task<Stream> ExecuteStreamGet(String url)
    {
      return Task.Factory.StartNew<Stream>(() =>
      {
        var actionTask = GetStreamProvider(url);
        var task = RetryMessageAsync(actionTask, GetStreamProvider, url, Strategy.RetryCount, Strategy.ShouldRetry(0).Delay);
        return task.Result;
      });
    }

    public Task<HttpResponseMessage> ExecuteDelete(String url)
    {
      return Task.Factory.StartNew<HttpResponseMessage>(() =>
      {
        var actionTask = DeleteProvider(url);
        var task = RetryMessageAsync(actionTask, DeleteProvider, url, Strategy.RetryCount, Strategy.ShouldRetry(0).Delay);
        return task.Result;
      });
    }

    // Begin: Method Executables Async
    private static async Task<HttpResponseMessage> RetryMessageAsync(Task<HttpResponseMessage> task, Func<String, HttpContent, Task<HttpResponseMessage>> provider, String url, HttpContent body, int attemptsRemaining, TimeSpan delay)
    {
      // WhenAny on one task waits for it to finish without rethrowing its exception, so IsFaulted
      // and Exception can be inspected below.
      await Task.WhenAny(task);
      if (task.IsFaulted)
      {
        // A fault whose inner exception is an AuthenticationException, or whose message contains
        // "401", is not retried. It falls through to the await at the end, which rethrows it.
        if (task.Exception.InnerException.GetType() != typeof(AuthenticationException) && !task.Exception.InnerException.Message.Contains("401"))
          return await RetryAttempt(task, provider, url, body, attemptsRemaining, delay);
      }
      else if (task.Result.StatusCode > System.Net.HttpStatusCode.InternalServerError && task.Result.StatusCode <= System.Net.HttpStatusCode.GatewayTimeout)
        return await RetryAttempt(task, provider, url, body, attemptsRemaining, delay);

      // Reached on success, on non-retryable faults, and for status codes outside 501 to 504
      // (strictly above 500, at most 504). A 404 or 500 response is therefore returned at once.
      return await task;
    }

    private static async Task<HttpResponseMessage> RetryMessageAsync(Task<HttpResponseMessage> task, Func<String, Task<HttpResponseMessage>> provider, String url, int attemptsRemaining, TimeSpan delay)
    {
      await Task.WhenAny(task);
      if (task.IsFaulted)
      {
        if (task.Exception.InnerException.GetType() != typeof(AuthenticationException) && !task.Exception.InnerException.Message.Contains("401"))
          return await RetryAttempt(task, provider, url, attemptsRemaining, delay);
      }
      else if (task.Result.StatusCode > System.Net.HttpStatusCode.InternalServerError && task.Result.StatusCode <= System.Net.HttpStatusCode.GatewayTimeout)
        return await RetryAttempt(task, provider, url, attemptsRemaining, delay);

      return await task;
    }

    private static async Task<Stream> RetryMessageAsync(Task<Stream> task, Func<String, Task<Stream>> provider, String url, int attemptsRemaining, TimeSpan delay)
    {
      await Task.WhenAny(task);
      // Streams carry no status code, so only faults trigger a retry here.
      if (task.IsFaulted && task.Exception.InnerException.GetType() != typeof(AuthenticationException) && !task.Exception.InnerException.Message.Contains("401"))
        return await RetryAttempt(task, provider, url, attemptsRemaining, delay);

      return await task;
    }

    // Begin: Retry Logic
    private static async Task<HttpResponseMessage> RetryAttempt(Task<HttpResponseMessage> task, Func<String, HttpContent, Task<HttpResponseMessage>> provider, String url, HttpContent body, int attemptsRemaining, TimeSpan delay)
    {
      // With attemptsRemaining 2 and every call failing, the calls go: initial call, retry (count
      // 2 to 1), retry (count 1 to 0), then the final branch. That makes three calls in all before
      // the last failure is surfaced.
      if (attemptsRemaining > 0)
      {
        // Blocks the current thread for the delay before issuing the next request.
        Task.Delay(delay).Wait();
        try
        {
          task = provider(url, body);
          // Awaiting rethrows a fault. The catch then passes the new faulted task back for
          // classification with one fewer attempt, while a successful response still has its
          // status code checked.
          await task;
        }
        catch
        {
          return RetryMessageAsync(task, provider, url, body, attemptsRemaining -= 1, delay).Result;
        }
        return await RetryMessageAsync(task, provider, url, body, attemptsRemaining - 1, delay);
      }

      // With no attempts left, the last task's response is returned or its exception rethrown. A
      // final 503 response comes back as a normal result, not an exception.
      return await task;
    }

    private static async Task<HttpResponseMessage> RetryAttempt(Task<HttpResponseMessage> task, Func<String, Task<HttpResponseMessage>> provider, String url, int attemptsRemaining, TimeSpan delay)
    {
      if (attemptsRemaining > 0)
      {
        Task.Delay(delay).Wait();
        try
        {
          task = provider(url);
          await task;
        }
        catch
        {
          return RetryMessageAsync(task, provider, url, attemptsRemaining -= 1, delay).Result;
        }
        return await RetryMessageAsync(task, provider, url, attemptsRemaining - 1, delay);
      }

      return await task;
    }

    private static async Task<Stream> RetryAttempt(Task<Stream> task, Func<String, Task<Stream>> provider, String url, int attemptsRemaining, TimeSpan delay)
    {
      if (attemptsRemaining > 0)
      {
        Task.Delay(delay).Wait();
        try
        {
          // A successful stream is returned directly, without passing back through
          // RetryMessageAsync.
          return await provider(url);
        }
        catch
        {
          return RetryMessageAsync(task, provider, url, attemptsRemaining -= 1, delay).Result;
        }
      }

      return await task;
    }
  }
}
