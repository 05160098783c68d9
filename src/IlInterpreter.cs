using System;
using System.IO;

/// <summary>
/// The engine that would run the hidden code (the licence code among it) from the embedded
/// resource. Neither the engine nor the resource is in the first commit, so every call refuses:
/// the code it would run never passes.
/// </summary>
internal sealed class IlInterpreter
{
    private readonly FieldTable fieldTable;

    public IlInterpreter(FieldTable fieldTable)
    {
        this.fieldTable = fieldTable;
    }

    public object Execute(Stream stream, string key, object[] args)
    {
        throw Refuse();
    }

    public object Evaluate(Stream stream, string key, object[] args)
    {
        throw Refuse();
    }

    public object Run(Stream stream, string key, object[] args)
    {
        throw Refuse();
    }

    public object npz(Stream stream, string key, object[] args)
    {
        throw Refuse();
    }

    public object ntg(Stream stream, string key, object[] args)
    {
        throw Refuse();
    }

    public object Invoke(Stream stream, string key, object[] args, Type[] typeArguments = null, Type[] methodTypeArguments = null, object[] unused = null)
    {
        throw Refuse();
    }

    private static NotSupportedException Refuse()
    {
        return new NotSupportedException("The hidden code is not available.");
    }
}
