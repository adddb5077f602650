/*
 * Implements a one-shot delay timer. Start waits interval milliseconds on a background task, then
 * raises TimerEvent once. Calling Start again or calling Stop cancels any pending firing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CCube.Core.Common;

namespace Grocery.Common
{
	public class TaskTimer : IDisposable
	{
		private int _interval;
		private CancellationTokenSource _timerCancellationToken = null;
		/// <summary>
		/// Starts as an empty delegate, so raising the event needs no null check, and removing real
		/// handlers leaves that empty delegate in place.
		/// </summary>
		private EventHandler __myEvent = delegate {  };
		
		public event EventHandler TimerEvent
		{
			add 
			{
				EventHandler oldHandler ;
				EventHandler __curHandler = __myEvent;
				
				do {
					oldHandler = __curHandler;
					EventHandler __newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
					__curHandler = System.Threading.Interlocked.CompareExchange(ref __myEvent,__newHandler, oldHandler);
				} while (__curHandler!=oldHandler);
				
			}
			remove 
			{
				EventHandler oldHandler ;
				EventHandler __curHandler = __myEvent;
				
				do {
					oldHandler = __curHandler;
					EventHandler __newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
					__curHandler = System.Threading.Interlocked.CompareExchange(ref __myEvent,__newHandler, oldHandler);
				} while (__curHandler!=oldHandler);
			}
		}
		
		public TaskTimer(int interval)
		{
			_interval = interval;
		}
		
		public void Start()
		{
			// Cancelling the previous token first means a restart replaces the pending firing
			// instead of adding a second one.
			CancelToken();
			_timerCancellationToken = new CancellationTokenSource();
			// Thread.Sleep is not interrupted by cancellation, but the continuation runs only if
			// the token is still live and the task completed. Outside console mode it is scheduled
			// on the caller's synchronization context, and
			// TaskScheduler.FromCurrentSynchronizationContext throws if the calling thread has
			// none.
			Task.Factory.StartNew(() => {Thread.Sleep(_interval);}, _timerCancellationToken.Token,TaskCreationOptions.None, TaskScheduler.Default)    
				.ContinueWith(t => {this.__myEvent(null, EventArgs.Empty);}, _timerCancellationToken.Token,  TaskContinuationOptions.OnlyOnRanToCompletion, Constants.IsConsoleApp ? TaskScheduler.Default : TaskScheduler.FromCurrentSynchronizationContext());
		}
		
		public void Stop()
		{
			CancelToken();
		}
		
		private void CancelToken ()
		{
			if (_timerCancellationToken != null) {
				_timerCancellationToken.Cancel ();
				_timerCancellationToken = null;
			}
		}
		
		public void Dispose()
		{
			// Releases the current token source without cancelling it first.
			if (_timerCancellationToken != null)
			{
				_timerCancellationToken.Dispose();
				_timerCancellationToken = null;
			}
		}
	}
}
