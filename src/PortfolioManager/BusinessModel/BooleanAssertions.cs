using System.Diagnostics;

namespace PortfolioManager.BusinessModel
{
    /// <summary>
    /// Debug-only checks on a condition, called as condition.AssertTrue() or
    /// condition.AssertFalse(); release builds drop the calls.
    /// </summary>
    internal static class BooleanAssertions
    {
        [Conditional("DEBUG")]
        public static void AssertTrue(this bool condition)
        {
            Debug.Assert(condition);
        }

        [Conditional("DEBUG")]
        public static void AssertFalse(this bool condition)
        {
            Debug.Assert(!condition);
        }
    }
}
