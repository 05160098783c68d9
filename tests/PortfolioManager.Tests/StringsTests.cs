using System;
using Xunit;

namespace PortfolioManager.Tests
{
    public class StringsTests
    {
        // The hidden-string resource is not in the first commit: a path that reads a hidden
        // string stops inside StringResolver, on the first read and on every later one.
        [Fact]
        public void EncodingALicenceKeyStopsAtItsHiddenAlphabet()
        {
            Assert.Throws<NullReferenceException>(() => Base32Codec.Encode(new byte[] { 1, 2, 3 }));
            Assert.Throws<NullReferenceException>(() => Base32Codec.Encode(new byte[] { 4 }));
        }
    }
}
