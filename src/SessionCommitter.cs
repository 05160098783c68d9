using DevExpress.Xpo;

public sealed class SessionCommitter : PersistentModelBase
{
	public override bool IsLoaded()
	{
		return false;
	}

	private static UnitOfWork CreateUnitOfWork(bool trackModifications)
	{
		UnitOfWork val = new UnitOfWork();
		val.TrackPropertiesModifications = trackModifications;
		return val;
	}

	public override void Reload()
	{
		ThrowIfDisposed();
		// Commits only when a transaction is open, purging deleted objects first so they are
		// removed rather than kept marked.
		if (GetSession().InTransaction)
		{
			GetSession().PurgeDeletedObjects();
			GetSession().CommitChanges();
		}
	}
}
