using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using CCube.Core.ActionVOs;
using CCube.Core.Connector;
using CCube.Core.DataCmdResponseVOs;

namespace CCube.Core.Controller
{
	/// <summary>
	/// Runs the actions: each is sent in the background through the ConnectorManager, and its callback
	/// is called with the <see cref="ActionResponse"/> on the main thread (UIApplication's main loop).
	/// </summary>
	public class Controller
	{
		private static readonly Controller instance = new Controller();

		private readonly Dictionary<int, ActionRequest> pending = new Dictionary<int, ActionRequest>();
		private readonly NSObject mainThread = new NSObject();
		private int lastRequestId;

		private Controller()
		{
		}

		public static Controller Instance()
		{
			return instance;
		}

		/// <summary>
		/// The number of requests sent and not yet answered (their callbacks not yet run), cancelled ones aside.
		/// </summary>
		public static int PendingRequests
		{
			get
			{
				lock (instance.pending)
				{
					return instance.pending.Count;
				}
			}
		}

		/// <summary>
		/// Sends the action; returns its request id.
		/// </summary>
		public int ExecuteCommand(ActionRequest request)
		{
			int requestId = Interlocked.Increment(ref lastRequestId);
			lock (pending)
			{
				pending[requestId] = request;
			}

			// The request goes on after the current touch, as the app's background work.
			int backgroundTask = UIApplication.SharedApplication.BeginBackgroundTask(null);
			Task.Run(() =>
			{
				DataResponse responseVO = ConnectorManager.Instance().Execute(request);
				ActionResponse response = new ActionResponse(request.ActionName, requestId, request.ParamVO, responseVO);
				mainThread.BeginInvokeOnMainThread(() => Answer(response));
				UIApplication.SharedApplication.EndBackgroundTask(backgroundTask);
			});

			return requestId;
		}

		/// <summary>
		/// Drops the request's callback: it will not be called.
		/// </summary>
		public void CancelCommand(int requestId)
		{
			lock (pending)
			{
				pending.Remove(requestId);
			}
		}

		public void CancelAllCommands()
		{
			lock (pending)
			{
				pending.Clear();
			}
		}

		private void Answer(ActionResponse response)
		{
			ActionRequest request;
			lock (pending)
			{
				if (!pending.TryGetValue(response.RequestId, out request))
				{
					return;
				}
			}

			try
			{
				if (request.Callback != null)
				{
					request.Callback(response);
				}
			}
			finally
			{
				lock (pending)
				{
					pending.Remove(response.RequestId);
				}
			}
		}
	}
}
