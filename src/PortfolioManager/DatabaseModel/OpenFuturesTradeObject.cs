using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel {
	/// <summary>
	/// An open futures trade.
	/// </summary>
	public sealed class OpenFuturesTradeObject : OpenMarginTradeBaseObject {
	    public OpenFuturesTradeObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<OpenFuturesTradeObject> database_typeSafeOpenFuturesTradeObjectID;
		private decimal tickValue;
		private decimal tickSize;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<OpenFuturesTradeObject> TypeSafeOpenFuturesTradeObjectID {
			get {
				// The id is lazily built from this object and cached. The object cast avoids an
				// overloaded ==.
				if ((object)this.database_typeSafeOpenFuturesTradeObjectID == null) {
					this.database_typeSafeOpenFuturesTradeObjectID = (ModelKey<OpenFuturesTradeObject>)this;
				}
				return this.database_typeSafeOpenFuturesTradeObjectID;
			}
		}

		/// <summary>
		/// The value of one tick.
		/// </summary>
		[DbType("decimal(18, 6)")]
		public decimal TickValue {
			get {
				return this.tickValue;
			}
			set {
				base.SetPropertyValue("TickValue", ref this.tickValue, value);
			}
		}

		/// <summary>
		/// The step of a tick.
		/// </summary>
		[DbType("decimal(18, 10)")]
		public decimal TickSize {
			get {
				return this.tickSize;
			}
			set {
				base.SetPropertyValue("TickSize", ref this.tickSize, value);
			}
		}

		/// <summary>
		/// The type of this instrument.
		/// </summary>
		public override InstrumentType InstrumentType {
			get {
				// The type is given by the class, not by stored data.
				return InstrumentType.Futures;
			}
		}

		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
