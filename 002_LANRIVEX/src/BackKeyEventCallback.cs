/*
 * Registers a back-key callback with UIBackKeyEventExecutor on construction and removes it on
 * Dispose; OnCallback returns false when no callback was given.
 */
using System;

public class BackKeyEventCallback : IDisposable
{
	private Func<bool> onCallback;

	public BackKeyEventCallback(Func<bool> onCallback)
	{
		this.onCallback = onCallback;
		UIBackKeyEventExecutor.AddEvent(this);
	}

	public void Dispose()
	{
		UIBackKeyEventExecutor.RemoveEvent(this);
	}

	public bool OnCallback()
	{
		return this.onCallback != null && this.onCallback();
	}
}
