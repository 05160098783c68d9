/*
 * Holds one bindable flag, ShowOnlyApplicable, for an upcoming-dividends grid, and builds a new
 * DividendFilterState from the model in MakeWorkingCopy.
 */
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Dividend
{
    public class UpcomingDividendsGridViewPanelModel 
        : SimpleBindableObject
    {
        public DividendFilterState MakeWorkingCopy()
        {
            return new DividendFilterState(this);
        }

        /// <summary>
        /// No constructor sets this, so a new model starts with false.
        /// </summary>
        private bool _mShowOnlyApplicable;
        public bool ShowOnlyApplicable
        {
            get { return _mShowOnlyApplicable; }
            set
            {
                SetProperty(ref _mShowOnlyApplicable, value , () => GetPropertyName(()=> ShowOnlyApplicable), new { ShowOnlyApplicable });
            }
        }
  }
}
