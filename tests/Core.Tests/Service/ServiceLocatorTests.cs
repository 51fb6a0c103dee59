using System;
using System.Collections.Generic;
using Core.Service;
using Xunit;

namespace Core.Tests.Service
{
    public class ServiceLocatorTests
    {
        // Each test uses its own service type: the locator is static and a type registers once.
        private class Lazily { }
        private class Twice { }
        private class Never { }

        [Fact]
        public void FactoryRunsOnFirstRequestOnlyAndTheInstanceIsShared()
        {
            int built = 0;
            ServiceLocator.RegisterType(() => { built++; return new Lazily(); });
            Assert.Equal(0, built);

            var first = ServiceLocator.GetInstance<Lazily>();
            Assert.Same(first, ServiceLocator.GetInstance<Lazily>());
            Assert.Equal(1, built);
        }

        [Fact]
        public void SecondRegistrationAndUnregisteredRequestThrow()
        {
            ServiceLocator.RegisterType(() => new Twice());
            Assert.Throws<ArgumentException>(() => ServiceLocator.RegisterType(() => new Twice()));
            Assert.Throws<KeyNotFoundException>(() => ServiceLocator.GetInstance<Never>());
        }
    }
}
