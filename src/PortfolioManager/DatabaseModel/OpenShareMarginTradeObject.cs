using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel {
	/// <summary>
	/// An open trade for shares with margin.
	/// </summary>
	public sealed class OpenShareMarginTradeObject : OpenMarginTradeBaseObject {
	    public OpenShareMarginTradeObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<OpenShareMarginTradeObject> database_typeSafeOpenShareMarginTradeObjectID;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<OpenShareMarginTradeObject> TypeSafeOpenShareMarginTradeObjectID {
			get {
				// The id is created lazily from this object. The object cast avoids a custom
				// equality operator.
				if ((object)this.database_typeSafeOpenShareMarginTradeObjectID == null) {
					this.database_typeSafeOpenShareMarginTradeObjectID = (ModelKey<OpenShareMarginTradeObject>)this;
				}
				return this.database_typeSafeOpenShareMarginTradeObjectID;
			}
		}

		/// <summary>
		/// The instrumnet type of this trade.
		/// </summary>
		public override InstrumentType InstrumentType {
			get {
				// Shares with margin share the margin base class with forex and futures, but have
				// no extra fields.
				return InstrumentType.ShareMargin;
			}
		}

		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
