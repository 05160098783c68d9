/*
 * Persists a named brokerage formula that owns open trades and trade expense formulas and can be
 * set as the default for users. Whether it is the default for the current user is computed from an
 * XPO criteria alias rather than stored. A caller that changes the default links must therefore
 * raise the change notification itself through OnIsDefaultForCurrentUserChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class BrokerageFormulaObject : ModelObjectBase
    {
        public BrokerageFormulaObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<BrokerageFormulaObject> _typeSafeBrokerageFormulaObjectId;
        private string _name;
        private string _description;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // New formulas start with an empty name instead of null.
            Name = string.Empty;
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<BrokerageFormulaObject> TypeSafeBrokerageFormulaObjectID
        {
            get
            {
                if (_typeSafeBrokerageFormulaObjectId == null)
                    _typeSafeBrokerageFormulaObjectId = this;

                return _typeSafeBrokerageFormulaObjectId;
            }
        }

        #endregion Clones System

        /// <summary>
        /// In DevExpress collections are called Lists
        /// </summary>
        [Association("DefaultBrokerageFormulaObject-DefaultBrokerageFormulaUserObjects")]
        public IList<UserObject> DefaultBrokerageFormulaUserObjects
        {
            get { return GetList<UserObject>("DefaultBrokerageFormulaUserObjects"); }
        }

        /// <summary>
        /// The alias is true when DefaultBrokerageFormulaUserObjects holds a user whose Oid equals
        /// CurrentUserObjectId(). EvaluateAlias evaluates that expression on this object, and
        /// Convert.ToBoolean turns the result into a bool.
        /// </summary>
        [PersistentAlias("DefaultBrokerageFormulaUserObjects[Oid = CurrentUserObjectId()].Single() is not null")]
        public bool IsDefaultForCurrentUser
        {
            get { return Convert.ToBoolean(EvaluateAlias("IsDefaultForCurrentUser")); }
        }

        /// <summary>
        /// Call this after the default links change: the alias has no setter, so XPO raises no
        /// change event for it and bound views would keep the old value.
        /// </summary>
        public void OnIsDefaultForCurrentUserChanged()
        {
            OnChanged("IsDefaultForCurrentUser");
        }

        /// <summary>
        /// Aggregated, so deleting the formula also deletes its open trades; the same holds for the
        /// expense formulas below.
        /// </summary>
        [Aggregated, Association("BrokerageFormulaObject-OpenTradeBaseObjects")]
        public IList<OpenTradeBaseObject> OpenTradeBaseObjects
        {
            get { return GetList<OpenTradeBaseObject>("OpenTradeBaseObjects"); }
        }

        [Aggregated, Association("BrokerageFormulaObject-TradeExpenseFormulaObjects")]
        public IList<TradeExpenseFormulaObject> TradeExpenseFormulaObjects
        {
            get { return GetList<TradeExpenseFormulaObject>("TradeExpenseFormulaObjects"); }
        }

        /// <summary>
        /// The unique index covers Name alone, unlike AlertObject, where names are only unique per
        /// user; two formulas with the same name cannot both be saved.
        /// </summary>
        [Size(64), Indexed(Unique = true)]
        public string Name
        {
            get { return _name; }
            set { SetPropertyValue("Name", ref _name, value); }
        }

        [Size(2048)]
        public string Description
        {
            get { return _description; }
            set { SetPropertyValue("Description", ref _description, value); }
        }
    }
}
