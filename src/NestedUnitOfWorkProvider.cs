using System;
using DevExpress.Xpo;

public sealed class NestedUnitOfWorkProvider
    : PersistentModelBase, INestedSession, IUnitOfWorkProvider, IDisposable
{
    /// <summary>
    /// Always reports loaded, so nothing is fetched lazily for this model.
    /// </summary>
    public NestedUnitOfWorkProvider(PersistentModelBase parent)
        : base(CreateNestedUnitOfWork(parent.GetUnitOfWork()))
    {
    }

    public override bool IsLoaded
    {
        get { return true; }
    }

    private static NestedUnitOfWork
        CreateNestedUnitOfWork
            (UnitOfWork unitOfWork)
    {
        // The nested unit copies the parent's property-tracking setting so changes are recorded
        // the same way in both.
        NestedUnitOfWork nested
            = unitOfWork.BeginNestedUnitOfWork();

        nested.TrackPropertiesModifications
            = unitOfWork.TrackPropertiesModifications;

        return nested;
    }

    /// <summary>
    /// Commits the nested unit's changes into its parent.
    /// </summary>
    public override void CommitChanges()
    {
        this.ThrowIfDisposed();

        GetUnitOfWork()
            .CommitChanges();
    }

    public NestedUnitOfWork CurrentUnitOfWork
    {
        get
        {
            // Access after disposal throws instead of handing out a dead unit of work.
            this.ThrowIfDisposed();

            return
                (NestedUnitOfWork)
                GetUnitOfWork();
        }
    }
}
