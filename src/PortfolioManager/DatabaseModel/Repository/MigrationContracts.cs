/// <summary>
/// Direction a schema migration runs in: 0 runs it up, any other value down.
/// </summary>
public enum ChangeEventArgs
{
    Up,
    Down,
}

/// <summary>
/// Receives each statement a migration runs.
/// </summary>
public interface IErrorReporter
{
    void OnMessage(string message);
}
