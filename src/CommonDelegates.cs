/// <summary>
/// Two delegates: one maps a ticker key and an index to an ITimeValidator, and one builds model
/// objects inside a UnitOfWork.
/// </summary>
public delegate ITimeValidator TickerMatchHandler(ModelKey<PortfolioManager.DatabaseModel.TickerBaseObject> tickerKey, int index);

public delegate T ModelObjectFactory<T>(DevExpress.Xpo.UnitOfWork unitOfWork, params object[] args) where T : PortfolioManager.DatabaseModel.ModelObjectBase;
