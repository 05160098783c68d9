using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel {
	/// <summary>
	/// An open forex trade.
	/// </summary>
	public sealed class OpenForexTradeObject : OpenMarginTradeBaseObject {
	    public OpenForexTradeObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<OpenForexTradeObject> database_typeSafeOpenForexTradeObjectID;
		private decimal lotSize;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<OpenForexTradeObject> TypeSafeOpenForexTradeObjectID {
			get {
				// The id is created once from this object. The cast to object bypasses any ==
				// overload.
				if ((object)this.database_typeSafeOpenForexTradeObjectID == null) {
					this.database_typeSafeOpenForexTradeObjectID = (ModelKey<OpenForexTradeObject>)this;
				}
				return this.database_typeSafeOpenForexTradeObjectID;
			}
		}

		/// <summary>
		/// The size of one lot.
		/// This is the asset size of one contract, because for forex one contract is always one lot.
		/// </summary>
		[DbType("decimal(18, 6)")]
		public decimal LotSize {
			get {
				return this.lotSize;
			}
			set {
				base.SetPropertyValue("LotSize", ref this.lotSize, value);
			}
		}

		/// <summary>
		/// The instrument type of this trade.
		/// </summary>
		public override InstrumentType InstrumentType {
			get {
				// Fixed per class, so the instrument type follows the stored class rather than a
				// column.
				return InstrumentType.Forex;
			}
		}

		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
