using System.IO;

public sealed class PayloadDispatcher {
    internal byte[] payload;

    /// <summary>
    /// Construction is private; the instance is filled in by Initialize rather than by the
    /// constructor body.
    /// </summary>
    private PayloadDispatcher(byte[] bytes) {
        Initialize(bytes);
    }

    private void Initialize(byte[] bytes) {
        object[] arguments = new object[2];
        arguments[0] = this;
        arguments[1] = bytes;
        IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
        Stream stream = ManifestResourceProvider.GetResourceStream();
        // The interpreter receives this instance and the bytes as its argument array, in that
        // order.
        interpreter.ntg(stream, "OaiX^OcYci", arguments);
    }
}
