/*
 * Sets up the same session, state and close hook as ModelWindowBase, and adds click handlers that
 * open manager dialogs. Each handler creates a separate LazyDataContext for the same user, builds
 * the dialog over data from that separate context and shows it owned by this window. It then calls
 * OnRelevantChange on the matching repository of this window's own Session.
 */
using System;
using System.Windows;

namespace Views
{
    public abstract class SessionWindowBase : LoggingWindowBase
    {
        private readonly LazyDataContext _session;
        private readonly ViewContext2 _state;

        protected SessionWindowBase(ViewContext2 state, IUnitOfWorkProvider unitOfWork)
        {
            _session = new LazyDataContext(state.GetUserKey(), unitOfWork, false);
            _state = state;
            AttachClosedHandler();
        }

        protected SessionWindowBase(ViewContext2 state, bool trackModifications = false)
        {
            _session = new LazyDataContext(state.GetUserKey(), false, trackModifications);
            _state = state;
            AttachClosedHandler();
        }

        /// <summary>
        /// Leaves Session and PortfolioManagerState null and only hooks Closed; the click handlers
        /// below read Session, so they need a window built through one of the other constructors.
        /// </summary>
        protected SessionWindowBase()
        {
            AttachClosedHandler();
        }

        public LazyDataContext Session => _session;

        public ViewContext2 PortfolioManagerState => _state;

        private void AttachClosedHandler()
        {
            Closed += new EventHandler(OnWindowClosed);
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            try
            {
                RunCore();
            }
            catch (Exception ex)
            {
                GetLogger().LogError(StringResolver.GetString(-997618418), ex, StringResolver.GetString(-997618204), StringResolver.GetString(-997528989), 57);

                ErrorDialog dialog = new ErrorDialog(StringResolver.GetString(-997617036), ex, null);
                dialog.ShowDialog();
            }
        }

        protected virtual void RunCore()
        {
        }

        // Button events
        protected void OnOpenManagerClick(object sender, RoutedEventArgs e)
        {
            // The dialog gets its data from a new context for the same user rather than from
            // Session; the Func lets DialogHelper construct the window itself.
            LazyDataContext session = new LazyDataContext(Session.UserObject.TypeSafeUserObjectID, false, false);

            Func<Window> func = () => new NewFormulaWindow(PortfolioManagerState, session.GetFormulaRepository().GetFormulaObjectSet());

            DialogHelper.ShowOwnedDialog(func, this);

            // The dialog did not use Session's formula repository, so that repository is told of
            // the change here.
            Session.GetFormulaRepository().OnRelevantChange();
        }

        protected void OnNewCurrencyClick(object sender, RoutedEventArgs e)
        {
            LazyDataContext session = new LazyDataContext(Session.UserObject.TypeSafeUserObjectID, false, false);

            Func<Window> func = () => new NewCurrencyWindow(session.GetCurrencySource().GetCurrencyObjectSet());

            DialogHelper.ShowOwnedDialog(func, this);

            Session.GetCurrencySource().OnRelevantChange();
        }

        protected void OnOpenParameterClick(object sender, RoutedEventArgs e)
        {
            LazyDataContext session = new LazyDataContext(Session.UserObject.TypeSafeUserObjectID, false, false);

            Func<Window> func = () => new MarketObjectWindow(PortfolioManagerState, session.GetMarketObjectCache().GetAllMarkets());

            DialogHelper.ShowOwnedDialog(func, this);

            Session.GetMarketObjectCache().OnRelevantChange();
        }
    }
}
