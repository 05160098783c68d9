/// <summary>
/// Base for ticker records with a settable description; subclasses supply copying and updating, and
/// CopyDescriptionFrom overwrites the target's description only when the source's is not null,
/// empty or whitespace.
/// </summary>
public abstract class TickerInfoBase : IDescribedRecord, IDescribedTicker
{
    private string _description;


    #region IDescribedTicker
    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }
    #endregion


    public abstract IDescribedRecord CreateTickerInfoDataCopy();


    public abstract void Update(IDescribedTicker stockInfo);



    public static void CopyDescriptionFrom(IDescribedRecord self, IDescribedTicker stockInfo)
    {
        if (!string.IsNullOrWhiteSpace(stockInfo.Description))
        {
            self.Description = stockInfo.Description;    
        }
    }

}
