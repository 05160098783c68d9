/*
 * Persists a named formula definition for a kind of instrument, and owns its output-field formulas
 * as aggregated children. Users can select a formula as their default for shares, share margin,
 * futures or forex through four separate associations. IsDefaultForCurrentUser checks all four
 * associations in one database criteria expression. That flag has no setter, so code that changes
 * a user's defaults has to call OnIsDefaultForCurrentUserChanged before bound views can see the
 * new value.
 */
using System;
using System.Collections.Generic;

using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class InstrumentFormulaObject : ModelObjectBase
    {
        public InstrumentFormulaObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();

            // New formulas start with an empty name, and Name has a unique index, so the name must
            // be replaced before a second unnamed formula is saved.
            Name = string.Empty;
        }

        #region NonPersisted Properties
        [NonPersistent]
        public ModelKey<InstrumentFormulaObject> TypeSafeInstrumentFormulaObjectID => _typeSafeInstrumentFormulaObjectID ?? (_typeSafeInstrumentFormulaObjectID = (ModelKey<InstrumentFormulaObject>)this);
        private ModelKey<InstrumentFormulaObject> _typeSafeInstrumentFormulaObjectID;
        #endregion

        #region Persisted Properties
        /// <summary>
        /// Each of these four collections lists the users who selected this formula as their
        /// default for one instrument kind.
        /// </summary>
        [Association("DefaultShareInstrumentFormulaObject-DefaultShareInstrumentFormulaUserObjects")]
        public IList<UserObject> DefaultShareInstrumentFormulaUserObjects => GetList<UserObject>(nameof(DefaultShareInstrumentFormulaUserObjects));

        [Association("DefaultShareMarginInstrumentFormulaObject-DefaultShareMarginInstrumentFormulaUserObjects")]
        public IList<UserObject> DefaultShareMarginInstrumentFormulaUserObjects => GetList<UserObject>(nameof(DefaultShareMarginInstrumentFormulaUserObjects));

        [Association("DefaultFuturesInstrumentFormulaObject-DefaultFuturesInstrumentFormulaUserObjects")]
        public IList<UserObject> DefaultFuturesInstrumentFormulaUserObjects => GetList<UserObject>(nameof(DefaultFuturesInstrumentFormulaUserObjects));

        [Association("DefaultForexInstrumentFormulaObject-DefaultForexInstrumentFormulaUserObjects")]
        public IList<UserObject> DefaultForexInstrumentFormulaUserObjects => GetList<UserObject>(nameof(DefaultForexInstrumentFormulaUserObjects));

        [Association("InstrumentFormulaObject-OutputFieldFormulaObjects")]
        [Aggregated]
        public IList<OutputFieldFormulaObject> OutputFieldFormulaObjects => GetList<OutputFieldFormulaObject>(nameof(OutputFieldFormulaObjects));

        /// <summary>
        /// Filters each collection to the user whose Oid equals CurrentUserObjectId() and tests for
        /// a match. The result is true if any of the four collections contains that user.
        /// Convert.ToBoolean turns a null evaluation result into false.
        /// </summary>
        [PersistentAlias(@"(DefaultShareInstrumentFormulaUserObjects[Oid = CurrentUserObjectId()].Single() is not null) or 
            (DefaultShareMarginInstrumentFormulaUserObjects[Oid = CurrentUserObjectId()].Single() is not null) or
            (DefaultFuturesInstrumentFormulaUserObjects[Oid = CurrentUserObjectId()].Single() is not null) or 
            (DefaultForexInstrumentFormulaUserObjects[Oid = CurrentUserObjectId()].Single() is not null)")]
        public bool IsDefaultForCurrentUser => Convert.ToBoolean(EvaluateAlias(nameof(IsDefaultForCurrentUser)));

        public void OnIsDefaultForCurrentUserChanged() => OnChanged(nameof(IsDefaultForCurrentUser));
        #endregion

        #region Persisted Properties
        [Size(64)]
        [Indexed(Unique = true)]
        public string Name
        {
            get => _name;
            set => SetPropertyValue(nameof(Name), ref _name, value);
        }
        private string _name;

        [Size(2048)]
        public string Description
        {
            get => _description;
            set => SetPropertyValue(nameof(Description), ref _description, value);
        }
        private string _description;

        public InstrumentType InstrumentType
        {
            get => _instrumentType;
            set => SetPropertyValue(nameof(InstrumentType), ref _instrumentType, value);
        }
        private InstrumentType _instrumentType;
        #endregion
    }
}
