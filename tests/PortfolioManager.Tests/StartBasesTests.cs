using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using PortfolioManager.Presenter.License;
using Xunit;

namespace PortfolioManager.Tests
{
    // The window bases, small controls and the licence windows (EvaluationWindow,
    // InstallAuthenticatedLicenseView) are WPF types: Mono has no PresentationFramework or
    // PresentationCore, so neither they nor a test view implementing IDispatcherHost (SetCursor takes
    // a Cursor) load here. The evaluation presenter stops as it is built, at the settings folder
    // (AppSettingsStore builds it from hidden strings) and then at the licence monitor (ModuleHost,
    // run by the refusing interpreter); a monitor (LicenseBase) can't be made at all, so the trial
    // day counts with a monitor don't run. The install-licence presenter needs such a view, and its
    // provider (ResourceLicenseProvider) runs the interpreter as its type loads. What runs: the
    // evaluation rules for the case the refused licence code leaves (no monitor), and the command
    // runner bases on a connection the test provides.
    public class StartBasesTests
    {
        [Fact]
        public void Evaluation_without_a_licence_monitor_cannot_continue_and_reads_as_expired()
        {
            var settings = new TrialSettings { EvaluationPeriod = 30 };

            Assert.Equal(0, EvaluationPresenter.getDaysInUse(null));
            Assert.False(EvaluationPresenter.getIsContinueButtonEnabled(null, settings, 0));
            Assert.False(EvaluationPresenter.getIsExtendedTrialOrInvalid(null, settings, 0));
            Assert.Equal("Your Evaluation Copy has expired.", EvaluationPresenter.getEvaluationMessage(null, settings, 0));
        }

        [Fact]
        public void Connection_command_counts_between_begin_and_end_and_ends_when_the_count_fails()
        {
            var connection = new FakeConnection { ScalarResult = 42L };
            var command = new LoggingCommand(connection);

            Assert.Equal(42L, command.ExecuteCount());
            Assert.Equal(new[] { "begin", "select", "end" }, connection.Log);

            connection.Log.Clear();
            connection.ScalarResult = new InvalidOperationException("count failed");
            Assert.Throws<InvalidOperationException>(() => command.ExecuteCount());
            Assert.Equal(new[] { "begin", "select", "end" }, connection.Log);

            // The connection is lent out with the operation begun; giving it back ends it. The count
            // without a transaction skips both.
            connection.Log.Clear();
            connection.ScalarResult = 7L;
            Assert.Same(connection, command.AcquireConnection());
            Assert.Equal(new[] { "begin" }, connection.Log);
            command.ReleaseConnection();
            Assert.Equal(7L, command.ExecuteCountNoTransaction());
            Assert.Equal(new[] { "begin", "end", "select" }, connection.Log);
        }

        [Fact]
        public void Database_operation_opens_a_working_and_a_returned_connection_and_closes_both()
        {
            var made = new List<FakeConnection>();
            var operation = new LoggingOperation(() =>
            {
                var connection = new FakeConnection(ConnectionState.Closed) { ScalarResult = 5L };
                made.Add(connection);
                return connection;
            });

            // A count outside the operation uses a connection of its own, opened and disposed.
            Assert.Equal(5L, operation.ExecuteScalar());
            Assert.Single(made);
            Assert.Equal(new[] { "open", "select", "dispose" }, made[0].Log);

            DbConnection returned = operation.OpenConnection();
            Assert.Equal(3, made.Count);
            Assert.Same(made[2], returned);
            Assert.All(made.GetRange(1, 2), c => Assert.Equal(ConnectionState.Open, c.State));
            Assert.Equal(new[] { "opened with 2 open" }, operation.Log);

            operation.CloseConnection();
            Assert.Equal(new[] { "opened with 2 open", "closing with 2 open" }, operation.Log);
            Assert.All(made.GetRange(1, 2), c => Assert.Contains("dispose", c.Log));
        }

        private sealed class LoggingCommand : ConnectionCommand
        {
            private readonly FakeConnection connection;

            public LoggingCommand(FakeConnection connection) : base(connection)
            {
                this.connection = connection;
            }

            protected override void BeginOperation() => connection.Log.Add("begin");

            protected override void EndOperation() => connection.Log.Add("end");

            protected override string BuildSelectQuery() => "select";

            protected override string BuildInsertSql() => "insert";

            protected override string BuildDeleteSql() => "delete";
        }

        private sealed class LoggingOperation : DatabaseOperationBase
        {
            public readonly List<string> Log = new List<string>();

            public LoggingOperation(Func<DbConnection> factory) : base(factory)
            {
            }

            protected override void OnConnectionOpened() => Log.Add("opened with " + OpenCount() + " open");

            protected override void OnConnectionClosing() => Log.Add("closing with " + OpenCount() + " open");

            protected override string BuildSelectQuery() => "select";

            private int OpenCount()
            {
                int open = 0;
                foreach (DbConnection c in new[] { GetConnection(), GetMetaConnection() })
                {
                    if (c != null && c.State == ConnectionState.Open)
                    {
                        open++;
                    }
                }
                return open;
            }
        }

        /// <summary>
        /// A connection that logs what is done with it; a scalar command logs its text and answers
        /// ScalarResult (or throws it, when it is an exception).
        /// </summary>
        private sealed class FakeConnection : DbConnection
        {
            public readonly List<string> Log = new List<string>();
            public object ScalarResult;
            private ConnectionState state;

            public FakeConnection(ConnectionState initialState = ConnectionState.Open)
            {
                state = initialState;
            }

            public override ConnectionState State => state;
            public override string ConnectionString { get; set; }
            public override string Database => "fake";
            public override string DataSource => "fake";
            public override string ServerVersion => "1";
            public override void ChangeDatabase(string databaseName) { }
            public override void Close() => state = ConnectionState.Closed;
            public override void Open() { Log.Add("open"); state = ConnectionState.Open; }
            protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
            protected override DbCommand CreateDbCommand() => new FakeCommand(this);

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    Log.Add("dispose");
                }
                base.Dispose(disposing);
            }
        }

        private sealed class FakeCommand : DbCommand
        {
            private readonly FakeConnection connection;

            public FakeCommand(FakeConnection connection)
            {
                this.connection = connection;
            }

            public override string CommandText { get; set; }
            public override int CommandTimeout { get; set; }
            public override CommandType CommandType { get; set; }
            public override bool DesignTimeVisible { get; set; }
            public override UpdateRowSource UpdatedRowSource { get; set; }
            protected override DbConnection DbConnection { get => connection; set { } }
            protected override DbParameterCollection DbParameterCollection { get; } = new System.Data.SqlClient.SqlCommand().Parameters;
            protected override DbTransaction DbTransaction { get; set; }
            public override void Cancel() { }
            public override void Prepare() { }
            protected override DbParameter CreateDbParameter() => throw new NotSupportedException();
            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw new NotSupportedException();

            public override int ExecuteNonQuery()
            {
                connection.Log.Add(CommandText);
                return 0;
            }

            public override object ExecuteScalar()
            {
                connection.Log.Add(CommandText);
                if (connection.ScalarResult is Exception exception)
                {
                    throw exception;
                }
                return connection.ScalarResult;
            }
        }
    }
}
