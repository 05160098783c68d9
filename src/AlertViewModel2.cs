/*
 * Represents one alert for a presenter: the base gets the repository's unit-of-work provider and a
 * new alert from that repository, and a change-log writer is built for the session's user.
 */
using System;
using PortfolioManager.DatabaseModel;

public sealed class AlertViewModel2 : AlertViewModelBase<IAlertPresenter> {
    private readonly IObjectRepository<AlertObject> alerts;
    private readonly ChangeLogWriter<AlertObject> changeLog;

    public AlertViewModel2(IAlertPresenter presenter, ViewContext2 context, IObjectRepository<AlertObject> alerts)
        : base(presenter, context, alerts.GetUnitOfWorkProvider(), CreateAlert(alerts)) {
        this.alerts = alerts;
        changeLog = AlertSource.CreateChangeLogWriter(Session.UserObject, this.alerts);
    }

    public override string Title {
        get { return StringResolver.GetString(-997544140); }
    }

    private static AlertObject CreateAlert(IObjectRepository<AlertObject> alerts) {
        return alerts.CreateObject<AlertObject>(Array.Empty<object>());
    }
}
