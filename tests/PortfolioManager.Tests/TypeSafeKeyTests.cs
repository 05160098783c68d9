using PortfolioManager.Util;
using Xunit;

namespace PortfolioManager.Tests
{
    public class TypeSafeKeyTests
    {
        private sealed class AccountKey : TypeSafeIntKeyBase
        {
            public AccountKey(int key) : base(key) { }
        }

        [Fact]
        public void KeysWithTheSameNumberAreEqualAndOrderByNumber()
        {
            var a = new AccountKey(7);
            var b = new AccountKey(7);
            var c = new AccountKey(9);
            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.False(a.Equals(c));
            Assert.True(a.CompareTo(c) < 0);
        }
    }
}
