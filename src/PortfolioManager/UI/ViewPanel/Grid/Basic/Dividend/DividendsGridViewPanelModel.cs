/*
 * Holds the filter for a dividends grid: a begin and end date window and a show-all flag. Each is
 * a bindable property set through the inherited SetProperty. New models start with show-all on and
 * the default window, and MakeWorkingCopy builds a DividendGridFilter from the model.
 */
using System;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Dividend
{
    public class DividendsGridViewPanelModel 
        : SimpleBindableObject
    {
        #region Constructor
        public  DividendsGridViewPanelModel()
        {
            // This goes through the setter, whereas both date fields are set directly and skip
            // SetProperty.
            ShowAll = true;
            // The window starts DefaultPeriod before now and ends now, in local time.
            _mBeginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            _mEndDateTime = DateTime.Now;
        }
        #endregion

        #region Make Working Copy
        public DividendGridFilter MakeWorkingCopy()
        {
            // Returns a new DividendGridFilter on every call.
            return new DividendGridFilter(this);
        }
        #endregion       

        #region Properties
        private DateTime _mBeginDateTime;
        public DateTime BeginDateTime
        {
            get { return _mBeginDateTime; }
            set
            {
                SetProperty(ref _mBeginDateTime, value , () => GetPropertyName(()=> BeginDateTime), new { BeginDateTime });
            }
        }

        private DateTime _mEndDateTime;
        public DateTime EndDateTime
        {
            get { return _mEndDateTime; }
            set
            {
                SetProperty(ref _mEndDateTime, value , () => GetPropertyName(()=> EndDateTime), new { EndDateTime });
            }
        }
        
        private bool _mShowAll;
        public bool ShowAll
        {
            get { return _mShowAll; }
            set
            {                                
                // As with the date setters, the anonymous object captures ShowAll before the new
                // value is stored.
                SetProperty(ref _mShowAll, value , () => GetPropertyName(()=> ShowAll), new { ShowAll });
            }
        }
        #endregion
    }
}
