/*
 * WriteEntry packs this instance, the key and the value into one array and hands it, with a
 * resource stream and a fixed member string, to the engine's ntg.
 */
using System.IO;

internal sealed class EntryWriter : IStringPairSink
{
    public void WriteEntry(string key, string value)
    {
        object[] array = new object[]
        {
            this,
            key,
            value
        };
        IlInterpreter engine = ManifestResourceProvider.GetEngine();
        Stream stream = ManifestResourceProvider.GetResourceStream();
        string member = "Hp<p_OcYci";
        object[] args = array;
        engine.ntg(stream, member, args);
    }
}
