/*
 * Defines a persisted formula parameter whose values are lists of trade groups, built on the XPO
 * object model. Each parameter owns its saved values through an aggregated one-to-many
 * association, and the other side of that association is declared on TradeGroupsSavedValueObject.
 * The default value is always an empty array of typed trade-group keys, which is handed to
 * base-class code untyped through DefaultValueAsObject.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;
using System.Collections.Generic;
using System.ComponentModel;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class TradeGroupsParameterObject : ParameterObject
    {
        public TradeGroupsParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key for this object, filled in on first read and reused afterwards.
        /// </summary>
        private ModelKey<TradeGroupsParameterObject> _TypeSafeTradeGroupsParameterObjectID;

        [NonPersistent()]
        public ModelKey<TradeGroupsParameterObject> TypeSafeTradeGroupsParameterObjectID
        {
            get
            {
                if (this._TypeSafeTradeGroupsParameterObjectID == null)
                {
                    this._TypeSafeTradeGroupsParameterObjectID = (ModelKey<TradeGroupsParameterObject>)this;
                }

                return this._TypeSafeTradeGroupsParameterObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Aggregated makes the saved values part of this parameter, so XPO deletes them when the
        /// parameter is deleted.
        /// </summary>
        [Association("TradeGroupsParameterObject-TradeGroupsSavedValueObjects"), Aggregated]
        public IList<TradeGroupsSavedValueObject> TradeGroupsSavedValueObjects
        {
            get
            {
                // The name passed to GetList has to match the property name for XPO to resolve the
                // association collection.
                return GetList<TradeGroupsSavedValueObject>("TradeGroupsSavedValueObjects");
            }
        }

        public override object DefaultValueAsObject
        {
            get { return this.DefaultValue; }
        }

        /// <summary>
        /// One shared zero-length array, so reading DefaultValue never allocates.
        /// </summary>
        private static readonly ModelKey<TradeGroupObject>[] EMPTY_ARRAY = new ModelKey<TradeGroupObject>[0];

        [NonPersistent()]
        public ModelKey<TradeGroupObject>[] DefaultValue
        {
            get
            {
                return EMPTY_ARRAY;
            }
        }
    }
}
