/// <summary>
/// Holds a program name given at construction and exposes it read-only.
/// </summary>
public sealed class ProgramInfo
{
    private readonly string _programname;
    public ProgramInfo(string programname)
    {
        _programname = programname;
    }

    public string ProgramName
    {
        get { return _programname; }
    }
}
