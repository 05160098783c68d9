/// <summary>
/// Stores an enabled flag and a numeric threshold behind plain getters and setters; a new instance
/// starts enabled with threshold 0.0.
/// </summary>
public sealed class Preferences
{
    private bool _isEnabled;
    private double _threshold;

    public Preferences()
    {
        SetThreshold(0.0);
        SetEnabled(true);
    }

    public bool IsEnabled()
    {
        return _isEnabled;
    }
    public void SetEnabled(bool flag)
    {
        _isEnabled = flag;
    }

    public double GetThreshold()
    {
        return _threshold;
    }
    public void SetThreshold(double value)
    {
        _threshold = value;
    }
}
