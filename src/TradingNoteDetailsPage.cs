/*
 * Shows a trading note for editing: the base editor receives a note newly created from the
 * repository, and the title text comes from StringResolver.
 */
using PortfolioManager.DatabaseModel.TradingNote;

public sealed class TradingNoteDetailsPage : TradingNoteEditor2<PageContext>
{
	private readonly IObjectRepository<PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject> repository;

	private readonly ChangeLogWriter<PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject> changeLog;

	/// <summary>
	/// Resolved on each access; StringResolver may return a cached string after the first lookup.
	/// </summary>
	public override string Title => StringResolver.GetString(-997538694);

	public TradingNoteDetailsPage(PageContext context, ViewContext2 viewContext, IObjectRepository<PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject> objectRepository)
		: base(context, viewContext, objectRepository.GetUnitOfWorkProvider(), CreateNote(objectRepository))
	{
		repository = objectRepository;
		// A change log writer is made only when TradingNoteObject.TradingNoteOwnerType is None;
		// otherwise changeLog stays null.
		if (TradingNoteObject.TradingNoteOwnerType == TradingNoteOwnerType.None)
		{
			changeLog = TradingNoteListProvider.CreateChangeLogWriter(Session.UserObject, repository);
		}
	}

	/// <summary>
	/// Called in the base initializer, before the repository field is set, so it uses only its
	/// argument.
	/// </summary>
	private static TradingNoteObject CreateNote(IObjectRepository<PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject> objectRepository)
	{
		return objectRepository.CreateObject<TradingNoteObject>();
	}
}
