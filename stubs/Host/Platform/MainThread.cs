// Stand-in for the Android head (no Android here): the app's one main thread. It runs posted work and
// timers in order until Stop; awaits in work posted here come back to it.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	public sealed class MainThread : SynchronizationContext
	{
		private readonly object gate = new object();
		private readonly Queue<Action> work = new Queue<Action>();
		private readonly List<(DateTime Due, long Order, Action Action)> timers = new List<(DateTime, long, Action)>();
		private readonly TaskCompletionSource<int> exited = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
		private readonly Thread thread;
		private long timerOrder;
		private bool stopped;

		public MainThread()
		{
			thread = new Thread(Loop) { Name = "main", IsBackground = true };
			thread.Start();
		}

		/// <summary>Gets an exception that posted work did not catch; by default it is written to stderr and the loop goes on.</summary>
		public event Action<Exception> UnhandledException = e => Console.Error.WriteLine($"Unhandled exception on the main thread: {e}");

		public bool IsCurrent => Thread.CurrentThread == thread;

		public bool HasExited => exited.Task.IsCompleted;

		/// <summary>Completes with the exit code when the loop ends.</summary>
		public Task<int> Exited => exited.Task;

		public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

		public override void Send(SendOrPostCallback d, object state)
		{
			if (IsCurrent)
				d(state);
			else
				InvokeAsync(() => { d(state); return Task.CompletedTask; }).GetAwaiter().GetResult();
		}

		public override SynchronizationContext CreateCopy() => this;

		public void Post(Action action)
		{
			lock (gate)
			{
				if (stopped)
					return;
				work.Enqueue(action);
				Monitor.Pulse(gate);
			}
		}

		/// <summary>Runs callback on the main thread after each interval while it returns true.</summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			lock (gate)
			{
				timers.Add((DateTime.UtcNow + interval, timerOrder++, () =>
				{
					if (callback())
						StartTimer(interval, callback);
				}));
				Monitor.Pulse(gate);
			}
		}

		/// <summary>Runs func on the main thread; the task ends when func's task does.</summary>
		public Task<T> InvokeAsync<T>(Func<Task<T>> func)
		{
			var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			if (HasExited)
				result.SetException(new InvalidOperationException("The main thread has ended."));
			else
				Post(async () =>
				{
					try
					{
						result.SetResult(await func());
					}
					catch (Exception e)
					{
						result.SetException(e);
					}
				});
			return result.Task;
		}

		public Task InvokeAsync(Func<Task> func) => InvokeAsync(async () => { await func(); return true; });

		/// <summary>Runs func on the main thread and waits for it from another thread.</summary>
		public void Run(Func<Task> func) => InvokeAsync(func).GetAwaiter().GetResult();

		/// <summary>Ends the loop; work still queued is dropped.</summary>
		public void Stop(int exitCode = 0)
		{
			lock (gate)
			{
				stopped = true;
				Monitor.Pulse(gate);
			}
			exited.TrySetResult(exitCode);
		}

		public int WaitForExit() => exited.Task.GetAwaiter().GetResult();

		private void Loop()
		{
			SetSynchronizationContext(this);
			while (true)
			{
				Action next;
				lock (gate)
				{
					while (true)
					{
						if (stopped)
							return;
						if (work.Count > 0)
						{
							next = work.Dequeue();
							break;
						}
						var now = DateTime.UtcNow;
						var first = EarliestTimer();
						if (first >= 0 && timers[first].Due <= now)
						{
							next = timers[first].Action;
							timers.RemoveAt(first);
							break;
						}
						if (first < 0)
							Monitor.Wait(gate);
						else
							Monitor.Wait(gate, timers[first].Due - now);
					}
				}

				try
				{
					next();
				}
				catch (Exception e)
				{
					UnhandledException?.Invoke(e);
				}
			}
		}

		private int EarliestTimer()
		{
			var first = -1;
			for (var i = 0; i < timers.Count; i++)
				if (first < 0 || timers[i].Due < timers[first].Due || (timers[i].Due == timers[first].Due && timers[i].Order < timers[first].Order))
					first = i;
			return first;
		}
	}
}
