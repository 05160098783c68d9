/*
 * Validates user ticker-data settings under the "Create" rule set. It checks that the quote
 * threshold and the quote limits fall within fixed ranges and that the raw data directory path
 * passes PathValidator. When the path fails, the message is built by running the check again and
 * turning its failure into text.
 */
using FluentValidation;
using PortfolioManager.AppSetting;
using System;

public sealed class UserTickerDataValidator : AbstractValidator<IReadOnlyUserTickerDataSettings>
{
  public UserTickerDataValidator()
  {
    this.RuleSet("Create", new Action(this.DefineCreateRules));
  }

  private static bool IsValidDirectoryPath(
    IReadOnlyUserTickerDataSettings settings,
    string path)
  {
    // The path counts as valid when ValidatePath returns no failure.
    return !PathValidator.ValidatePath(path).HasValue();
  }

  private static string GetDirectoryPathError(
    IReadOnlyUserTickerDataSettings settings,
    string path)
  {
    // This runs only while building the message for a failed Must check, so a failure value is
    // expected here.
    Failure failure = PathValidator.ValidatePath(path).Value;
    if (failure.GetKind() == ValidationFailureKind.ErrorMessage)
      return failure.ErrorMessage;
    if (failure.GetKind() == ValidationFailureKind.Exception)
      return failure.Exception.ToString();
    // Any failure kind other than a message or an exception raises an error instead of producing
    // text.
    throw new InvalidEnumException((Enum) failure.GetKind(), StringResolver.GetString(-997599882));
  }

  private void DefineCreateRules()
  {
    // The threshold is inclusive, so 1.1 and 2.0 both pass and 1.05 fails.
    this.RuleFor(settings => settings.MaxQuotesPercentThreshold).InclusiveBetween(1.1, 2.0).WithName(StringResolver.GetString(-997598682));
    // Each quote limit must be between 10 and 100000 inclusive.
    this.RuleFor(settings => settings.MaxRealtimeQuotes).InclusiveBetween(10, 100000).WithName(StringResolver.GetString(-997598469));
    this.RuleFor(settings => settings.MaxEndOfDayQuotes).InclusiveBetween(10, 100000).WithName(StringResolver.GetString(-997598491));
    this.RuleFor(settings => settings.MaxTickQuotes).InclusiveBetween(10, 100000).WithName(StringResolver.GetString(-997598527));
    this.RuleFor(settings => settings.RawTickerDataDirectoryPath)
      .Must(new Func<IReadOnlyUserTickerDataSettings, string, bool>(IsValidDirectoryPath))
      .WithMessage((settings, path) => string.Format(StringResolver.GetString(-997598537), GetDirectoryPathError(settings, path)));
  }
}
