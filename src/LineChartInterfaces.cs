/// <summary>
/// The units a date axis can be scaled to, finest first.
/// </summary>
public enum TimeUnit {
	Millisecond,
	Second,
	Minute,
	Hour,
	Day,
	Week,
	Month,
	Quarter,
	Year
}

/// <summary>
/// Sets the unit of a chart's date axis.
/// </summary>
public interface ITimeUnitHandler {
	void SetDateTimeScale(TimeUnit timeUnit);
}

/// <summary>
/// Prints a chart, with a preview owned by the given window.
/// </summary>
public interface IWindowInitializer {
	void PrintChart(System.Windows.Window owner);
}
