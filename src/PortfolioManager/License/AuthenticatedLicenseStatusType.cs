/*
 * Lists the outcomes of checking a license: valid, invalid, or one of several specific failures
 * such as expiry, a missing date or clock tampering. None is 0.
 */
namespace PortfolioManager.License
{
    public enum AuthenticatedLicenseStatusType
    {
        None = 0,
        Valid = 1,
        InValid = 2,
        ClockTamperingDetected = 3,
        AuthenticationDataMissing = 4,
        EvaluationExpiryDateMissing = 5,
        EvaluationExpired = 6,
        SubscriptionExpiryDateMissing = 7,
        SubscriptionExpired = 8,
        MaxBuildReached = 9
    }
}
