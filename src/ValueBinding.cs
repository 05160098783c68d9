/*
 * Bundles a context object, an error reporter and change event arguments, and returns each one
 * unchanged through its own getter.
 */
using System;

internal sealed class ValueBinding<T0>
{
	#region Member Variables
	private readonly T0 _contextObject;
	private readonly IErrorReporter _errorReporter;
	private readonly ChangeEventArgs _changeEventArgs;
	#endregion

	#region Constructors
	public ValueBinding(T0 contextObject, IErrorReporter errorReporter, ChangeEventArgs changeEventArgs)
	{
		// The context object and the error reporter must be non-null, but the change event
		// arguments are stored even when they are null.
		if (contextObject == null)
			throw (new ArgumentNullException("contextObject"));
		if (errorReporter == null)
			throw (new ArgumentNullException("randomNumberGenerator"));

		_contextObject = contextObject;
		_errorReporter = errorReporter;
		_changeEventArgs = changeEventArgs;
	}
	#endregion

	#region Methods
	public T0 GetValue()
	{
		return (_contextObject);
	}

	public IErrorReporter GetOwner()
	{
		return (_errorReporter);
	}

	public ChangeEventArgs GetContext()
	{
		return (_changeEventArgs);
	}
	#endregion
}
