/*
 * Keeps the date window and show-all flag that filter a custom trust distribution grid, as
 * bindable properties whose setters all go through the inherited SetProperty. A new model starts
 * with show-all on and a window ending now. MakeWorkingCopy passes the model to a new
 * TrustDistributionFilter.
 */
using System;
using System.Drawing.Imaging;
using DevExpress.Xpo;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Custom
{
    public class CustomTrustDistributionGridViewPanelModel 
        : SimpleBindableObject
    {
        #region Constructor
        public CustomTrustDistributionGridViewPanelModel()
        {
            // This is assigned through its setter, unlike the date fields below, which skip
            // SetProperty.
            ShowAll = true;
            // The default window ends at the current local time and reaches back by
            // DefaultPeriod.
            _mBeginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            _mEndDateTime = DateTime.Now;
        }
        #endregion

        #region Make Working Copy

        public TrustDistributionFilter MakeWorkingCopy()
        {
            // A fresh TrustDistributionFilter is built from this model on each call.
            return new TrustDistributionFilter(this);
        }
        #endregion

        #region Properties

        private DateTime _mBeginDateTime;
        public DateTime BeginDateTime
        {
            get { return _mBeginDateTime; }
            set
            {
                // The anonymous object is built before the call, so it carries the old
                // BeginDateTime. On the first edit through this setter, that is the constructor's
                // default.
                SetProperty(ref _mBeginDateTime, value, () => GetPropertyName(() => BeginDateTime), new { BeginDateTime });
            }
        }

        private DateTime _mEndDateTime;
        public DateTime EndDateTime
        {
            get { return _mEndDateTime; }
            set
            {
                SetProperty(ref _mEndDateTime, value, () => GetPropertyName(() => EndDateTime), new { EndDateTime });
            }
        }

        private bool _mShowAll;
        public bool ShowAll
        {
            get { return _mShowAll; }
            set
            {
                SetProperty(ref _mShowAll, value, () => GetPropertyName(() => ShowAll), new { ShowAll });
            }
        }
        #endregion

    }
}
