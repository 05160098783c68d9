/// <summary>
/// The stored trial terms (Evaluation.setting): the number of days an evaluation copy may run.
/// A new instance carries no period, so a trial read from missing settings is already expired.
/// </summary>
public sealed class TrialSettings
{
    public int EvaluationPeriod { get; set; }
}
