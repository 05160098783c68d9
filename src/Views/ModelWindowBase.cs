/*
 * A base window that gives derived windows a LazyDataContext session and the ViewContext2 they
 * were opened with, and runs a RunCore hook once the window has closed. Either constructor builds
 * the session from the state's user key and then hooks Closed. If RunCore throws, the exception is
 * logged and shown in an ErrorDialog instead of escaping the Closed event.
 */
using System;

namespace Views
{
    public abstract class ModelWindowBase : LoggingWindowBase
    {
        private readonly ViewContext2 _state;
        private readonly LazyDataContext _session;

        protected ModelWindowBase(ViewContext2 state, IUnitOfWorkProvider unitOfWork)
        {
            _session = new LazyDataContext(state.GetUserKey(), unitOfWork, false);
            _state = state;
            AttachClosedHandler();
        }

        protected ModelWindowBase(ViewContext2 state, bool trackModifications = false)
        {
            _session = new LazyDataContext(state.GetUserKey(), false, trackModifications);
            _state = state;
            AttachClosedHandler();
        }

        public ViewContext2 PortfolioManagerState => _state;

        public LazyDataContext Session => _session;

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
                GetLogger().LogError(StringResolver.GetString(-997616930), ex, StringResolver.GetString(-997616969), StringResolver.GetString(-997528989), 48);

                ErrorDialog dialog = new ErrorDialog(StringResolver.GetString(-997616831), ex, null);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Does nothing by default; override it to do work after the window closes.
        /// </summary>
        protected virtual void RunCore()
        {
        }
    }
}
