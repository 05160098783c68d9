public sealed class Preferences
{
    private bool _isAccordingToSelectedProducts;
    private double _sliderValueForTradeGroupGraph;

    /// <summary>
    /// Defaults: threshold 0.0 and enabled.
    /// </summary>
    public Preferences()
    {
        SetThreshold(0.0);
        SetEnabled(true);
    }

    /// <summary>
    /// Returns the flag set by SetEnabled; true until changed.
    /// </summary>
    public bool IsEnabled()
    {
        return _isAccordingToSelectedProducts;
    }
    public void SetEnabled(bool flag)
    {
        _isAccordingToSelectedProducts = flag;
    }

    public double GetThreshold()
    {
        return _sliderValueForTradeGroupGraph;
    }
    public void SetThreshold(double value)
    {
        _sliderValueForTradeGroupGraph = value;
    }
}
