/*
 * View-model base for editing a brokerage formula and its ordered list of trade expense formulas.
 * The constructor builds one TradeExpenseCollection bound to the given formula object and wires
 * the list commands to it. The commands that act on a row first pass the current selection through
 * ValidationHelper.ValidateRecord and do nothing if it fails. Save validates the whole brokerage
 * formula and then either shows the errors or commits the session and closes the model. Subclasses
 * supply only the Title.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

public abstract class FormulaEditorBase<TView> : PortfolioViewModelBase<TView>
	where TView : ITradeExpenseFormulaView
{
	#region Constructors

	protected FormulaEditorBase(TView                  view,
	                            ViewContext2           viewContext,
	                            IUnitOfWorkProvider    unitOfWorkProvider,
	                            BrokerageFormulaObject brokerageFormulaObject)
		: base(view, viewContext, unitOfWorkProvider, false)
	{
		this.brokerageFormulaObject                   = brokerageFormulaObject;
		// Created once per editor and returned by GetFormulaService, so the commands and the
		// TradeExpenseFormulaObjects list all work on this one instance.
		this.tradeFormulaObjectsMaintenanceViewModel =
			new TradeExpenseCollection(Session.GetSessionProvider(), false, this.BrokerageFormulaObject);

		this.saveCommand = new RelayCommand(execute: this.ExecuteSaveCommand);

		// Cancel closes the model without committing the session, and nothing pending is undone
		// here.
		this.cancelCommand = new RelayCommand(execute: () => this.GetModel().Close());

		this.newTradeExpenseFormulaCommand =
			new RelayCommand(execute: () =>
			                          {
				                          // The new-formula window receives the collection's
				                          // expense object set, not the displayed list itself.
				                          IModelHolder<TradeExpenseFormulaObject> tradeExpenseFormulaObjectSet =
					                          this.GetFormulaService().GetExpenseObjectSet();
				                          this.GetModel().ShowNewTradeExpenseFormulaWindow(this.PortfolioManagerState, tradeExpenseFormulaObjectSet);
			                          });

		this.editTradeExpenseFormulaCommand =
			new RelayCommand(execute: () =>
			                          {
				                          if(ValidationHelper.ValidateRecord(this.GetModel()
					                          .GetSelectionState(), this.SelectedTradeExpenseFormulaObject))
				                          {
					                          // The edit window gets a nested collection built for
					                          // the selected formula rather than the selected
					                          // object directly.
					                          IModelCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject> viewModelAndResultsHolder =
						                          this.GetFormulaService()
						                          .GetNestedExpenseCollection(this.SelectedTradeExpenseFormulaObject);

					                          this.GetModel().ShowEditTradeExpenseFormulaWindow(this.PortfolioManagerState, viewModelAndResultsHolder);
				                          }
			                          });

		this.deleteTradeExpenseFormulaCommand =
			new RelayCommand(execute: () =>
			                          {
				                          if(ValidationHelper.ValidateRecord(this.GetModel()
					                          .GetSelectionState(), this.SelectedTradeExpenseFormulaObject))
				                          {
					                          // Deletion needs both a valid selection and a
					                          // confirmation; if either fails, the list is left
					                          // untouched.
					                          if(ValidationHelper.ConfirmAction(this.GetModel()
						                          .GetSelectionState()))
					                          {
						                          this.GetFormulaService()
						                          .GetExpenses().DeleteItem(this.SelectedTradeExpenseFormulaObject);
					                          }
				                          }
			                          });

		this.moveTradeExpenseFormulaUpCommand =
			new RelayCommand(execute: () =>
			                          {
				                          if(ValidationHelper.ValidateRecord(this.GetModel()
					                          .GetSelectionState(), this.SelectedTradeExpenseFormulaObject))
				                          {
					                          // Moves are delegated to the collection; the editor
					                          // keeps no ordering of its own.
					                          this.GetFormulaService()
					                          .MoveUp(this.SelectedTradeExpenseFormulaObject);
				                          }
			                          });

		this.moveTradeExpenseFormulaDownCommand =
			new RelayCommand(execute: () =>
			                          {
				                          if(ValidationHelper.ValidateRecord(this.GetModel()
					                          .GetSelectionState(), this.SelectedTradeExpenseFormulaObject))
				                          {
					                          this.GetFormulaService()
					                          .MoveDown(this.SelectedTradeExpenseFormulaObject);
				                          }
			                          });
	}

	#endregion Constructors 

	#region Methods

	// Private Methods

	private void ExecuteSaveCommand()
	{
		// Errors are read right after the validator is constructed, with no other call in between.
		BrokerageFormulaObjectValidator brokerageFormulaObjectValidator = new BrokerageFormulaObjectValidator(this.BrokerageFormulaObject, true);

		if(brokerageFormulaObjectValidator.Errors.HasErrors)
		{
			// On errors the window stays open and nothing is committed.
			ValidationHelper.ShowErrors(this.GetModel().GetSelectionState(), brokerageFormulaObjectValidator.Errors);
		}
		else
		{
			// Commits the session before closing, so other views see the saved formulas.
			Session.GetSessionProvider().CommitChanges();
			this.GetModel().Close();
		}
	}

	private String GetSelectedTradeExpenseFormulaObjectPropertyName()
	{
		// The name comes from an expression rather than a string literal, so it follows the
		// property if it is renamed.
		return base.GetPropertyName(() => this.SelectedTradeExpenseFormulaObject);
	}

	#endregion Methods 

	#region Properties

	public SortableBindingList<TradeExpenseFormulaObject> TradeExpenseFormulaObjects
	{
		get
		{
			// Read through to the collection on every get, so a binding always sees the
			// collection's current list.
			return this.GetFormulaService().GetExpenses().DatabaseModelObjectCollection;
		}
	}

	public PortfolioManager.DatabaseModel.TradeExpenseFormulaObject SelectedTradeExpenseFormulaObject
	{
		get
		{
			return this.selectedTradeExpenseFormulaObject;
		}
		set
		{
			// The ValueHolder argument is evaluated before SetProperty runs, so it wraps the old
			// selection and not the incoming value.
			this.SetProperty(ref this.selectedTradeExpenseFormulaObject, value, this.GetSelectedTradeExpenseFormulaObjectPropertyName, new ValueHolder<TradeExpenseFormulaObject>(this.SelectedTradeExpenseFormulaObject));
		}
	}

	public BrokerageFormulaObject BrokerageFormulaObject
	{
		get
		{
			return this.brokerageFormulaObject;
		}
	}

	#endregion Properties 

	#region Fields

	private readonly BrokerageFormulaObject			  brokerageFormulaObject;
	private readonly ICommand                         cancelCommand;
	private readonly ICommand                         deleteTradeExpenseFormulaCommand;
	private readonly ICommand                         editTradeExpenseFormulaCommand;
	private readonly ICommand                         moveTradeExpenseFormulaDownCommand;
	private readonly ICommand                         moveTradeExpenseFormulaUpCommand;
	private readonly ICommand                         newTradeExpenseFormulaCommand;
	private readonly ICommand                         saveCommand;
	private readonly TradeExpenseCollection           tradeFormulaObjectsMaintenanceViewModel;

	private PortfolioManager.DatabaseModel.TradeExpenseFormulaObject selectedTradeExpenseFormulaObject;

	#endregion Fields 

	public abstract String Title
	{
		get;
	}

	public ICommand SaveCommand
	{
		get
		{
			return this.saveCommand;
		}
	}

	public ICommand CancelCommand
	{
		get
		{
			return this.cancelCommand;
		}
	}

	public ICommand NewTradeExpenseFormulaCommand
	{
		get
		{
			return this.newTradeExpenseFormulaCommand;
		}
	}

	public ICommand EditTradeExpenseFormulaCommand
	{
		get
		{
			return this.editTradeExpenseFormulaCommand;
		}
	}

	public ICommand DeleteTradeExpenseFormulaCommand
	{
		get
		{
			return this.deleteTradeExpenseFormulaCommand;
		}
	}

	public ICommand MoveTradeExpenseFormulaUpCommand
	{
		get
		{
			return this.moveTradeExpenseFormulaUpCommand;
		}
	}

	public ICommand MoveTradeExpenseFormulaDownCommand
	{
		get
		{
			return this.moveTradeExpenseFormulaDownCommand;
		}
	}

	protected TradeExpenseCollection GetFormulaService()
	{
		// Always returns the instance made in the constructor.
		return this.tradeFormulaObjectsMaintenanceViewModel;
	}
}
