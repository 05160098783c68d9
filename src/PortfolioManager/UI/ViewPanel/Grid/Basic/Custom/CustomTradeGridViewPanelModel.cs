/*
 * Holds the filter settings for a custom trade grid as bindable properties: a ticker quote type, a
 * begin and end date window, and a show-all flag. The constructor turns show-all on and sets a
 * window that reaches back from now. MakeWorkingCopy hands the whole model to a new
 * CustomTradeGridState. Every setter routes through the inherited SetProperty.
 */
using DevExpress.Xpo;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;
using System;
using PortfolioManager.TickerDataUtil;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Custom
{
    public class CustomTradeGridViewPanelModel
        : SimpleBindableObject
    {
        #region Constructor

        public CustomTradeGridViewPanelModel()
        {
            // This is set through the property, so SetProperty runs for it. The two dates below
            // are written straight to their fields and bypass SetProperty.
            ShowAll = true;
            // Both ends read DateTime.Now separately, so the range length equals
            // DefaultPeriod only to within the moment between the two reads.
            _mBeginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            _mEndDateTime = DateTime.Now;
        }
        #endregion

        #region Make Working Copy
        public CustomTradeGridState MakeWorkingCopy()
        {
            // Each call builds a new CustomTradeGridState from this model, so callers get a
            // separate object every time.
            return new CustomTradeGridState(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// The constructor never sets this, so a new model starts with the type's default value.
        /// </summary>
        private TickerQuotesType _TickerQuotesType;
        public TickerQuotesType TickerQuotesType
        {
            get { return _TickerQuotesType; }
            set
            {
                // C# evaluates the arguments before SetProperty runs, so the anonymous object
                // holds the value the property had before this assignment, not the new one.
                SetProperty(ref _TickerQuotesType, value, () => GetPropertyName(() => TickerQuotesType), new { TickerQuotesType });
            }
        }

        private DateTime _mBeginDateTime;
        public DateTime BeginDateTime
        {
            get { return _mBeginDateTime; }
            set
            {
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
