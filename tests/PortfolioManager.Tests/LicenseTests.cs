using System;
using Xunit;

namespace PortfolioManager.Tests
{
    public class LicenseTests
    {
        // The licence code runs in the built-in interpreter on a resource the first commit does
        // not have: the licence services never start and no licence passes.
        [Fact]
        public void NoLicenceServiceStartsAndNoLicencePasses()
        {
            var host = Assert.Throws<TypeInitializationException>(() => ModuleHost.GetInstance());
            Assert.IsType<NotSupportedException>(host.InnerException);
            Assert.Throws<NotSupportedException>(() => new ActivationLicense());
        }
    }
}
