/*
 * Runs alert scans in the background whenever the message bus reports that alerts, formulas,
 * accounts, trade groups, trades, incomes, tickers or related data were reloaded. Each reload
 * message queues a task under one key per scheduler instance. The task walks every active alert,
 * collects the entities matching its type, and evaluates the alert's condition formula against
 * each entity's exported fields. When the condition is true, it records an alert result carrying
 * the message formula's text. Evaluation problems are reported as error status messages and stop
 * that alert's remaining entities, and the unit of work is committed once per alert.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Threading;
using Views;

public sealed class AlertScheduler
{
	/// <summary>
	/// Created once per instance from a new GUID and passed with every AddTask call, so all scans
	/// queued by this scheduler share the same task key.
	/// </summary>
	private readonly StringKey backgroundTaskId;
	private readonly ViewContext2 executionContext;
	private readonly WeakEventHandler<MessageEventArgs> reloadMessageHandler;

	/// <summary>
	/// Subscribes the one handler to eleven reload request types, and any of them leads to
	/// ScheduleAlertScan. The handler is kept in a field, so this instance holds a reference to it
	/// for its own lifetime.
	/// </summary>
	public AlertScheduler(ViewContext2 executionContext)
	{
		backgroundTaskId = new StringKey(Guid.NewGuid().ToString());
		this.executionContext = executionContext;

		reloadMessageHandler = new WeakEventHandler<MessageEventArgs>(OnReloadMessage);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadAlerts, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadFormulas, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadAccounts, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadTradeGroups, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadTrustDistributions, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadIncomes, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadAccountTransactions, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadTickers, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadTicker, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadOpenTrades, reloadMessageHandler, true);
		MessageBus.GetInstance().Subscribe(ReloadRequestType.ReloadCloseTrades, reloadMessageHandler, true);
	}

	private void OnReloadMessage(object sender, MessageEventArgs args)
	{
		ScheduleAlertScan();
	}

	/// <summary>
	/// The delay is read from developer settings at each call, so a changed setting applies to the
	/// next scan queued. The lambda captures the context field, so the scan runs against the
	/// context given to the constructor.
	/// </summary>
	public void ScheduleAlertScan()
	{
		BackgroundTaskQueue backgroundTaskQueue = executionContext.BackgroundTaskQueue;
		backgroundTaskQueue.AddTask(backgroundTaskId, "Alerts Evaluation", AppSettingsStore.Instance.DeveloperGeneralSettings.AlertScanTaskDelayInSeconds, () => DoRunAlertsScan(executionContext));
	}

	private void DoRunAlertsScan(ViewContext2 executionContext)
	{
		// One LazyDataContext for the current user key serves the whole scan: it supplies the
		// alerts and is used for result writing, status messages and commits.
		LazyDataContext operationContext = new LazyDataContext(executionContext.GetUserKey(), false, false);

		foreach (AlertObject alertObject in operationContext.GetAlertSource().ActiveAlertObjects)
		{
			switch (alertObject.AlertType)
			{
				case AlertType.Trade:
					TradeAlert(executionContext, operationContext, alertObject);
					break;
				case AlertType.TradeGroup:
					TradeGroupAlert(executionContext, operationContext, alertObject);
					break;
				case AlertType.Account:
					AccountAlert(executionContext, operationContext, alertObject);
					break;
				// An unrecognised alert type throws, which ends the scan and leaves any later
				// alerts in this run unevaluated.
				default:
					throw new InvalidEnumException(alertObject.AlertType, "Unknown alert type specified so cannot evaluate alert.");
			}
		}
	}

	private void TradeAlert(ViewContext2 executionContext, LazyDataContext operationContext, AlertObject alertObject)
	{
		// The business context and both formula runners are built once per alert and reused for
		// every trade; only the evaluation dictionary is rebuilt per trade.
		BusinessModelContext businessModelContext = new BusinessModelContext(executionContext, operationContext.GetSessionProvider());
		businessModelContext.TradeFilterList.AddFilter(SourceDescriptor.FromFilterMode(TradeFilterModeType.CurrentlyOpen));
		TradesList activeTrades = new TradesList(businessModelContext, businessModelContext.Session.UserObject.CurrencyObject);

		FormulaRunner evalConditionProcessor = new FormulaRunner(businessModelContext, alertObject.ConditionFormulaObject);
		FormulaRunner evalMessageProcessor = new FormulaRunner(businessModelContext, alertObject.MessageFormulaObject);

		evalConditionProcessor.ApplyAlertFormula(alertObject, ValidationIssueKind.Condition);
		evalMessageProcessor.ApplyAlertFormula(alertObject, ValidationIssueKind.Message);

		foreach (TradeBase tradeBase in activeTrades.BusinessModels)
		{
			Dictionary<string, object> evaluationContext = new Dictionary<string, object>();
			TradeExportMapper.AddTradeFields(tradeBase, ChartSeriesFactory.Yield(evaluationContext));

			// A false return means a problem was already reported, so the remaining trades for
			// this alert are skipped. A true return covers both a false condition and a created
			// result.
			if (!EvaluateAlert(operationContext, alertObject, evalConditionProcessor, evalMessageProcessor, evaluationContext))
				break;
		}

		// Runs once per alert after the loop, whether the loop finished or stopped early.
		operationContext.GetSessionProvider().GetUnitOfWork().CommitChanges();
	}

	private void TradeGroupAlert(ViewContext2 executionContext, LazyDataContext operationContext, AlertObject alertObject)
	{
		// Same sequence as TradeAlert, but over the trade groups the selector yields, with no
		// trade filter added.
		BusinessModelContext businessModelContext = new BusinessModelContext(executionContext, operationContext.GetSessionProvider());
		TradeGroupSelector tradeGroups = new TradeGroupSelector(businessModelContext);

		FormulaRunner evalConditionProcessor = new FormulaRunner(businessModelContext, alertObject.ConditionFormulaObject);
		FormulaRunner evalMessageProcessor = new FormulaRunner(businessModelContext, alertObject.MessageFormulaObject);

		evalConditionProcessor.ApplyAlertFormula(alertObject, ValidationIssueKind.Condition);
		evalMessageProcessor.ApplyAlertFormula(alertObject, ValidationIssueKind.Message);

		foreach (TradeGroup tradeGroup in tradeGroups.BusinessModels)
		{
			Dictionary<string, object> evaluationContext = new Dictionary<string, object>();
			TradeGroupExporter.FillTradeRows(tradeGroup, ChartSeriesFactory.Yield(evaluationContext));

			if (!EvaluateAlert(operationContext, alertObject, evalConditionProcessor, evalMessageProcessor, evaluationContext))
				break;
		}

		operationContext.GetSessionProvider().GetUnitOfWork().CommitChanges();
	}

	private void AccountAlert(ViewContext2 executionContext, LazyDataContext operationContext, AlertObject alertObject)
	{
		BusinessModelContext businessModelContext = new BusinessModelContext(executionContext, operationContext.GetSessionProvider());
		AccountFilter accounts = new AccountFilter(businessModelContext);

		FormulaRunner evalConditionProcessor = new FormulaRunner(businessModelContext, alertObject.ConditionFormulaObject);
		FormulaRunner evalMessageProcessor = new FormulaRunner(businessModelContext, alertObject.MessageFormulaObject);

		evalConditionProcessor.ApplyAlertFormula(alertObject, ValidationIssueKind.Condition);
		evalMessageProcessor.ApplyAlertFormula(alertObject, ValidationIssueKind.Message);

		foreach (Account account in accounts.BusinessModels)
		{
			Dictionary<string, object> evaluationContext = new Dictionary<string, object>();
			AccountExporter.FillAccountRows(account, ChartSeriesFactory.Yield(evaluationContext));

			if (!EvaluateAlert(operationContext, alertObject, evalConditionProcessor, evalMessageProcessor, evaluationContext))
				break;
		}

		operationContext.GetSessionProvider().GetUnitOfWork().CommitChanges();
	}

	/// <summary>
	/// Returns true to keep scanning the alert's entities and false after reporting a problem.
	/// Example: with three trades, if the condition is true for the first and the message yields a
	/// string, a result is created and true returned. If the condition then fails on the second, an
	/// error status is written, false is returned and the third is never evaluated.
	/// </summary>
	private bool EvaluateAlert(LazyDataContext operationContext, AlertObject alertObject, FormulaRunner evalConditionProcessor, FormulaRunner evalMessageProcessor, IReadOnlyDictionary<string, object> evaluationContext)
	{
		EvaluationResult<FormulaValue> alertConditionResult = evalConditionProcessor.Evaluate(evaluationContext);
		if (alertConditionResult.GetKind() == ResultState.Failure)
		{
			ReportEvaluationError(operationContext, alertObject, alertConditionResult.GetError());
			return false;
		}

		// A condition that evaluates but is not boolean is treated as an error, not as false.
		if (alertConditionResult.Value.IsBoolean())
		{
			if (alertConditionResult.Value.AsBoolean())
			{
				// The message formula is evaluated only when the condition holds, so its errors
				// surface only for matching entities.
				EvaluationResult<FormulaValue> alertMessageResult = evalMessageProcessor.Evaluate(evaluationContext);

				if (alertMessageResult.GetKind() == ResultState.Failure)
				{
					ReportEvaluationError(operationContext, alertObject, alertMessageResult.GetError());
					return false;
				}
				if (alertMessageResult.Value.IsString())
				{
					CreateAlertResult(operationContext, alertObject, alertMessageResult.Value.AsString());
					return true;
				}
				// A message that evaluates to a non-string value ends this alert's scan with an
				// error status.
				AlertMessageErrorFormat(operationContext, alertObject, evalConditionProcessor.Name);
				return false;
			}
			return true;
		}
		//error processing
		AlertConditionNotSpecified(operationContext, alertObject, evalConditionProcessor.Name);
		return false;
	}

	private static void CreateAlertResult(LazyDataContext operationContext, AlertObject alertObject, string message)
	{
		// The result is created from the alert results collection with the alert object as its
		// only constructor argument, then given the message text.
		AlertResultObject alertResultObject = operationContext.GetAlertResultsModel().GetAlertResults().CreateObject<AlertResultObject>(new object[] { alertObject });
		alertResultObject.Message = message;
	}

	/// <summary>
	/// Writes the alert name and the failure text, indented by two, as one error status message.
	/// </summary>
	private static void ReportEvaluationError(LazyDataContext operationContext, AlertObject alertObject, Failure failure)
	{
		StringBuilder errorMessage = new StringBuilder();
		errorMessage.AppendLine(String.Format("An error occured trying to evaluate alert {0}.", alertObject.Name));
		errorMessage.AppendLine(failure.ToString().Indent(2));

		operationContext.GetStatusMessageService().CreateStatusMessage(false, MessageType.Error, errorMessage.ToString());
	}

	private static void AlertConditionNotSpecified(LazyDataContext operationContext, AlertObject alertObject, string conditionName)
	{
		StringBuilder errorMessage = new StringBuilder();
		errorMessage.AppendLine(String.Format("An error occured trying to evaluate alert {0}.", alertObject.Name));
		errorMessage.AppendLine(string.Format("Condition formula {0} was not specified.", conditionName).Indent(2));

		operationContext.GetStatusMessageService().CreateStatusMessage(false, MessageType.Error, errorMessage.ToString());
	}

	private static void AlertMessageErrorFormat(LazyDataContext operationContext, AlertObject alertObject, string messageName)
	{
		StringBuilder errorMessage = new StringBuilder();
		errorMessage.AppendLine(String.Format("An error occured trying to evaluate alert {0}.", alertObject.Name));
		errorMessage.AppendLine(string.Format("Message formula {0} was not specified.", messageName).Indent(2));

		operationContext.GetStatusMessageService().CreateStatusMessage(false, MessageType.Error, errorMessage.ToString());
	}
}
