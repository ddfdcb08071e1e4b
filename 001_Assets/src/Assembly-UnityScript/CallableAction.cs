/*
 * Wraps a parameterless Action as a Boo ICallable that ignores its arguments and always returns
 * null.
 */
using System;

public class CallableAction : Boo.Lang.ICallable
{
	private readonly Action action;

	public CallableAction(Action action)
	{
		this.action = action;
	}

	public object Call(object[] args)
	{
		action();
		return null;
	}
}
