/*
 * Persistent entry for a ticker symbol on a watch list. It is tied to a market through a second
 * association and keyed for lookups by its indexed symbol text. Both associations keep the related
 * objects' collections in step when they are set.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace PortfolioManager.DatabaseModel
{    
    public class SymbolObject : ModelObjectBase
    {
        public SymbolObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Typed key, created on first access from this object through an implicit conversion and
        /// then cached; it is not persisted.
        /// </summary>
        [NonPersistent]
        public ModelKey<SymbolObject> TypeSafeSymbolObjectID
        {
            get
            {
                if (_typeSafeSymbolObjectID == null)
                    _typeSafeSymbolObjectID = this;

                return _typeSafeSymbolObjectID;
            }
        }      

        /// <summary>
        /// Setting this adds the symbol to the watch list's SymbolObjects collection and removes it
        /// from any previous watch list's collection.
        /// </summary>
        [Association("WatchListObject-SymbolObjects")]
        public WatchListObject WatchListObject
        {
            get
            {
                return _watchListObject;
            }
            set
            {
                SetPropertyValue(nameof(WatchListObject), ref _watchListObject, value);
            }
        }

        [Association("MarketObject-SymbolObjects")]
        public MarketObject MarketObject
        {
            get
            {
                return _marketObject;
            }
            set
            {
                SetPropertyValue(nameof(MarketObject), ref _marketObject, value);
            }
        }

        /// <summary>
        /// The index is not declared unique, so the same symbol can appear on several rows, for
        /// example on different watch lists or markets. Text is capped at 32 characters.
        /// </summary>
        [Indexed]

        [Size(32)]
        public string TickerSymbol
        {
            get
            {
                return _tickerSymbol;
            }
            set
            {
                SetPropertyValue(nameof(TickerSymbol), ref _tickerSymbol, value);
            }
        }

        #region Private variables...
        private ModelKey<SymbolObject> _typeSafeSymbolObjectID;

        private WatchListObject _watchListObject;
        private MarketObject _marketObject;
        private string _tickerSymbol;
        #endregion Private variables...
    }
}
