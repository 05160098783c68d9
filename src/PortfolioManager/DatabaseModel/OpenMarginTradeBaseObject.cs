using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel {
	/// <summary>
	/// An open trade using margin.
	/// </summary>
	[NonPersistent]
	public abstract class OpenMarginTradeBaseObject : OpenTradeBaseObject {
	    protected OpenMarginTradeBaseObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<OpenMarginTradeBaseObject> database_typeSafeOpenMarginTradeBaseObjectID;
		private bool isFixedMargin;
		private decimal leverageOrMarginPerContract;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<OpenMarginTradeBaseObject> TypeSafeOpenMarginTradeBaseObjectID {
			get {
				// The id is built on first read from this object. The object cast bypasses a
				// custom == operator.
				if ((object)this.database_typeSafeOpenMarginTradeBaseObjectID == null) {
					this.database_typeSafeOpenMarginTradeBaseObjectID = (ModelKey<OpenMarginTradeBaseObject>)this;
				}
				return this.database_typeSafeOpenMarginTradeBaseObjectID;
			}
		}

		/// <summary>
		/// True, if the margin is fixed and does not depend on the leverage.
		/// </summary>
		public bool IsFixedMargin {
			get {
				return this.isFixedMargin;
			}
			set {
				base.SetPropertyValue("IsFixedMargin", ref this.isFixedMargin, value);
			}
		}

		/// <summary>
		/// The leverage factor if the margin is not fixed. (E.g. 20.0, so need of the 20th part of the total price, that means 0.05 * total price).
		/// Or the required margin deposit, if the margin is fixed.
		/// </summary>
		[DbType("decimal(18, 6)")]
		public decimal LeverageOrMarginPerContract {
			get {
				return this.leverageOrMarginPerContract;
			}
			set {
				base.SetPropertyValue("LeverageOrMarginPerContract", ref this.leverageOrMarginPerContract, value);
			}
		}

		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
