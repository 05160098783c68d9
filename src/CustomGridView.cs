/*
 * Builds a grid view over a CustomGridObject source. The source's unit-of-work provider and
 * selected item go to the base constructor, and a change log writer is then created for the grid's
 * object and columns.
 */
using PortfolioManager.DatabaseModel;

public sealed class CustomGridView : CustomGridViewModel<GridOwner> {
  private readonly IModelObjectSource<CustomGridObject> source;
  private readonly ChangeLogWriter<CustomGridObject> changeLog;

  public CustomGridView(GridOwner owner, ViewContext2 context, IModelObjectSource<CustomGridObject> source) :
    base(
      owner,
      context,
      source.GetUnitOfWorkProvider(),
      source.SelectedItem()
    ) {
      this.source = source;

      // The base constructor has already run here, so Session, CustomGridObject and the column
      // manager are available. The cast of the source to IObjectEvents throws InvalidCastException
      // if the source does not implement that interface.
      this.changeLog = CustomGridViewController.CreateChangeLogWriter(
        this.Session.UserObject,
        (IObjectEvents<CustomGridObject>) this.source,
        this.CustomGridObject,
        this.GetColumnManager().GetColumns()
      );
    }

  public override string Title {
    get {
      // The title is resolved on every read and is not cached.
      return StringResolver.GetString(-997539796);
    }
  }
}
