/*
 * Wraps a new XPO UnitOfWork, with property modification tracking optional, and commits it only
 * while a transaction is open, purging deleted objects first.
 */
using DevExpress.Xpo;

public sealed class SessionCommitter : PersistentModelBase
{
	public SessionCommitter(bool trackModifications) : base(CreateUnitOfWork(trackModifications))
	{
	}

	public override bool IsLoaded => false;

	private static UnitOfWork CreateUnitOfWork(bool trackModifications)
	{
		UnitOfWork val = new UnitOfWork();
		val.TrackPropertiesModifications = trackModifications;
		return val;
	}

	public override void CommitChanges()
	{
		ThrowIfDisposed();
		// Outside a transaction the call does nothing.
		if (GetUnitOfWork().InTransaction)
		{
			GetUnitOfWork().PurgeDeletedObjects();
			GetUnitOfWork().CommitChanges();
		}
	}
}
