/*
 * Editor for one trading note, taken from the source's selected item. After the base class is set
 * up, the editor text is seeded from the note's stored text.
 */
using PortfolioManager.DatabaseModel.TradingNote;

public sealed class TradingNoteEditor : TradingNoteEditor2<IRenamable>
{
	private readonly IModelObjectSource<TradingNoteObject> source;

	private readonly ChangeLogWriter<TradingNoteObject> changeLog;

	public TradingNoteEditor(IRenamable renamable, ViewContext2 context, IModelObjectSource<TradingNoteObject> source) : base(renamable, context, source.GetUnitOfWorkProvider(), source.SelectedItem())
	{
		this.source = source;
		// Only notes with owner type None get a change-log writer; for the others, changeLog stays
		// null.
		if (TradingNoteObject.TradingNoteOwnerType == TradingNoteOwnerType.None)
		{
			changeLog = TradingNoteListProvider.CreateChangeLogWriter(Session.UserObject, this.source);
		}
		GetModel().SetEditorText(TradingNoteObject.Text);
	}

	public override string Title
	{
		get { return StringResolver.GetString(-997537902); }
	}
}
