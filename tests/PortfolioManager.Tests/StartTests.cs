using System;
using System.IO;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using PortfolioManager.DatabaseModel;
using Xunit;

namespace PortfolioManager.Tests
{
    // The start beneath WPF. Where the program's own path stops here:
    // - StartupTasks.Initialize and InitializeDefaultSettings: AppSettingsStore builds its settings
    //   folder from hidden strings, so the settings files are never read or written;
    //   UpdateDatasets: DataLayerFactory's connection string is hidden.
    // - TickerRepository.PurgeMarkedTickers: the ticker repository (DatabaseModelStore) listens
    //   through WeakEventManager, which Mono lacks.
    // - The crash report: ErrorReportModel reads the log size from AppSettingsStore and formats
    //   the log through a hidden string, so no report model (and so no save or mail) is built.
    // - The restore: FileBackupRotator names its backup slots with a hidden format, so no rotator
    //   (and so no rotation, restore or backup list) is built.
    // - The user list (UsersPresenter): a view the test implements cannot load, since
    //   IDispatcherHost.SetCursor takes a Cursor from PresentationCore, which Mono lacks; beneath
    //   it the user repository is a DatabaseModelStore (Mono), and the edit, delete, default and
    //   switch commands first check the selection with ValidationHelper, whose texts are hidden.
    public class StartTests
    {
        [Fact]
        public void StartupStepsOnTheDatabaseUpperCaseCurrencyCodesAndPurgeMarkedLayoutsAndMarkets()
        {
            // The database the start works on, once UpdateDatasets has made it the default data
            // layer: the in-memory store under a path in a temporary folder.
            string database = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid(), "Core.db");
            XpoDefault.DataLayer = new SimpleDataLayer(XpoDefault.GetConnectionProvider(database, AutoCreateOption.DatabaseAndSchema));
            using (var unitOfWork = new UnitOfWork())
            {
                new CurrencyObject(unitOfWork) { Name = "US Dollar", Code = "usd" };
                new CurrencyObject(unitOfWork) { Name = "Euro", Code = "EUR" };
                var kept = new LayoutCategoryObject(unitOfWork);
                kept.LayoutObjects.Add(new LayoutObject(unitOfWork) { Name = "Kept" });
                kept.LayoutObjects.Add(new LayoutObject(unitOfWork) { Name = "Dropped", MarkedForDeletion = true });
                var dropped = new LayoutCategoryObject(unitOfWork) { MarkedForDeletion = true };
                dropped.LayoutObjects.Add(new LayoutObject(unitOfWork) { Name = "InDroppedCategory" });
                new MarketObject(unitOfWork) { Name = "ASX" };
                new MarketObject(unitOfWork) { Name = "OLD", MarkedForDeletion = true };
                unitOfWork.CommitChanges();
            }

            // In InitializeApplication's order.
            StartupTasks.UpdateUserCurrencyCashSymbols();
            LayoutStore.CommitDeletions();
            MarketObjectCache.DeleteMarkedMarkets();

            using (var unitOfWork = new UnitOfWork())
            {
                Assert.Equal(new[] { "EUR", "USD" }, new XPQuery<CurrencyObject>(unitOfWork).Select(c => c.Code).ToList().OrderBy(c => c));
                Assert.Equal("Kept", Assert.Single(new XPQuery<LayoutObject>(unitOfWork).ToList()).Name);
                Assert.False(Assert.Single(new XPQuery<LayoutCategoryObject>(unitOfWork).ToList()).MarkedForDeletion);
                Assert.Equal("ASX", Assert.Single(new XPQuery<MarketObject>(unitOfWork).ToList()).Name);
            }
        }

        [Fact]
        public void TheLicenceCheckRefusedHereYieldsNoLicenceAndLogsTheRefusal()
        {
            // The program's own check (ReportPrinter2 over ModuleHost) runs in the built-in
            // interpreter, which refuses: the start gets no licence and ends there.
            var log = new RecordingLog();

            Assert.Null(LicenseCheck.Run(log));

            var refusal = Assert.Single(log.Errors);
            Assert.IsType<NotSupportedException>(refusal.InnerException ?? refusal);
        }

        [Fact]
        public void AHiddenStringReadWithTheResourceResolverRegisteredFailsInsteadOfRecursing()
        {
            // InitializeApplication registers the resolver before the first hidden string; that
            // string's missing resource asks the resolver, whose map is itself a hidden string.
            ResourceAssemblyResolver.RegisterResolver();
            try
            {
                Assert.ThrowsAny<Exception>(() => StringResolver.GetString(-997649451));
            }
            finally
            {
                AppDomain.CurrentDomain.ResourceResolve -= (ResolveEventHandler)Delegate.CreateDelegate(typeof(ResolveEventHandler),
                    typeof(ResourceAssemblyResolver).GetMethod("OnResourceResolve", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
            }
        }

        private sealed class RecordingLog : ILogWriter
        {
            public readonly System.Collections.Generic.List<Exception> Errors = new System.Collections.Generic.List<Exception>();

            public void LogInfo(string message, string memberName, string filePath, int lineNumber)
            {
            }

            public void LogWarning(string message, string memberName, string filePath, int lineNumber)
            {
            }

            public void LogError(string message, string memberName, string filePath, int lineNumber)
            {
            }

            public void LogError(string message, Exception exception, string memberName, string filePath, int lineNumber) => Errors.Add(exception);
        }
    }
}
