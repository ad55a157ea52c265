/*
 * Queues actions to run just before this camera renders and lets callers await them. AddTask wraps
 * each action so that its Task completes once the action has run. OnPreRender drains the queue in
 * order, removing each item under the lock but running it outside, so an action can queue more
 * work that still runs in the same pass.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DeferredRenderTask : MonoBehaviour
{
	private object _lock = new object();

	private IList<Action> _deferredRenderActions = new List<Action>();

	private Camera _camera;

	private static DeferredRenderTask _instance;

	public static Task AddTask(Action deferredAction)
	{
		TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
		Action action = delegate
		{
			deferredAction();
			tcs.SetResult(result: true);
		};
		_instance.AddDeferredRenderAction(action);
		return tcs.Task;
	}

	private void Awake()
	{
		_instance = this;
		_camera = GetComponent<Camera>();
	}

	private void OnPreRender()
	{
		while (true)
		{
			Action action = null;
			lock (_lock)
			{
				if (_deferredRenderActions.Count > 0)
				{
					action = _deferredRenderActions[0];
					_deferredRenderActions.RemoveAt(0);
				}
			}
			if (action == null)
			{
				break;
			}
			action();
		}
	}

	private void AddDeferredRenderAction(Action action)
	{
		lock (_lock)
		{
			_deferredRenderActions.Add(action);
		}
	}
}
