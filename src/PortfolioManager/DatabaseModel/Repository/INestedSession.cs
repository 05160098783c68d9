using DevExpress.Xpo;

/// <summary>
/// A unit-of-work provider working in a nested unit of work of another one.
/// </summary>
public interface INestedSession : IUnitOfWorkProvider
{
    NestedUnitOfWork CurrentUnitOfWork { get; }
}
