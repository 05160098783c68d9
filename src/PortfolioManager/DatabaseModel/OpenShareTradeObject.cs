using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel {
	/// <summary>
	/// An open share trade without margin.
	/// </summary>
	public sealed class OpenShareTradeObject : OpenTradeBaseObject {
	    public OpenShareTradeObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<OpenShareTradeObject> database_typeSafeOpenShareTradeObjectID;
		private IncomeBaseObject incomeBaseObject;
		private OpenShareTradeTransactionType transactionType;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<OpenShareTradeObject> TypeSafeOpenShareTradeObjectID {
			get {
				// The id is cached after the first read and built from this object. The object
				// cast skips an overloaded ==.
				if ((object)this.database_typeSafeOpenShareTradeObjectID == null) {
					this.database_typeSafeOpenShareTradeObjectID = (ModelKey<OpenShareTradeObject>)this;
				}
				return this.database_typeSafeOpenShareTradeObjectID;
			}
		}

		/// <summary>
		/// The income object for automatic calculations of this income network.
		/// </summary>
		[Association("IncomeBaseObject-OpenShareTradeObjects")]
		public IncomeBaseObject IncomeBaseObject {
			get {
				return this.incomeBaseObject;
			}
			set {
				base.SetPropertyValue("IncomeBaseObject", ref this.incomeBaseObject, value);
			}
		}

		/// <summary>
		/// The transaction type of this trade.
		/// </summary>
		public OpenShareTradeTransactionType TransactionType {
			get {
				return this.transactionType;
			}
			set {
				// Stored like any other property, so a change is persisted on save.
				base.SetPropertyValue("TransactionType", ref this.transactionType, value);
			}
		}

		/// <summary>
		/// The instrument type of this trade.
		/// </summary>
		public override InstrumentType InstrumentType {
			get {
				// The type is fixed by the class; this is the share trade without margin.
				return InstrumentType.Share;
			}
		}

		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
