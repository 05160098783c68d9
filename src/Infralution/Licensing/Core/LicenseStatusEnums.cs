/*
 * Status and result codes for license checks. An unassigned field of either enum reads 0, which is
 * Unvalidated for the first and Succeeded for the second.
 */
namespace Infralution.Licensing.Core {
	internal enum AuthenticatedLicenseStatus {
		Unvalidated = 0,

		Unauthenticated = 1,

		Valid = 2,

		Expired = 3,

		InvalidComputer = 4,

		TerminalServicesNotAllowed = 5,

		InvalidProduct = 6,

		InvalidKey = 7,

		InvalidSignature = 8,
	}

	internal enum AuthenticationResult {
		Succeeded = 0,

		InvalidKey = 1,

		AuthenticationRevoked = 2,

		ClonedComputerDetected = 3,

		MaxAuthenticationsExceeded = 4,

		LicenseExpired = 5,
	}
}
