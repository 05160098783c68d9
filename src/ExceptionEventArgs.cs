using System;
using System.IO;

public sealed class ExceptionEventArgs : EventArgs
{
	private BaseApplicationException exception;

	public ExceptionEventArgs(BaseApplicationException exception)
	{
		this.Initialize(exception);
	}

	public BaseApplicationException Exception
	{
		get { return this.exception; }
	}

	private void Initialize(BaseApplicationException exception)
	{
		object[] arguments = new object[] { this, exception };
		IlInterpreter engine = ManifestResourceProvider.GetEngine();
		Stream resource = ManifestResourceProvider.GetResourceStream();
		// Initialization is done by the resource engine, which receives this instance and the
		// exception as arguments.
		engine.Execute(resource, "e]!c=OcYci", arguments);
	}
}
