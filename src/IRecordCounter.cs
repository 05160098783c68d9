/// <summary>
/// The header of a local end-of-day data file that tells how many records follow it.
/// </summary>
public interface IRecordCounter {
	int GetRecordCount();
}
