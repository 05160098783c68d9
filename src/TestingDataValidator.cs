/*
 * Validates testing data, checking its name and the length of its description under the "Create"
 * rule set.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;
using System;

public sealed class TestingDataValidator : AbstractValidator<TestingDataObject>
{
  public TestingDataValidator()
  {
    this.RuleSet("Create", new Action(this.DefineCreateRules));
  }

  private void DefineCreateRules()
  {
    // The name must be present and between 1 and 64 characters.
    this.RuleFor(data => data.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
    // With no NotNull check, only the length limit of 2048 applies here.
    this.RuleFor(data => data.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
  }
}
