using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Sdk;
using Xunit.v3;
using static Alvotro.DoPE.DoPE;

// Tests open links to the stand-in's two devices, so none run in parallel. The collection that
// checks the locked API runs first: once unlocked, the API stays unlocked for the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer(typeof(Alvotro.DoPE.Tests.LockedApiFirst))]

namespace Alvotro.DoPE.Tests
{
    public class LockedApiFirst : ITestCollectionOrderer
    {
        public IReadOnlyCollection<TTestCollection> OrderTestCollections<TTestCollection>(IReadOnlyCollection<TTestCollection> testCollections)
            where TTestCollection : notnull, ITestCollection
        {
            return testCollections.OrderBy(c => c.TestCollectionDisplayName == "Locked API" ? 0 : 1).ToList();
        }
    }

    internal static class Api
    {
        /// <summary>Unlocks the API with the matching version, as a caller does first.</summary>
        internal static void Unlock()
        {
            Assert.Equal(ERR.NOERROR, CheckApi("1.00"));
        }
    }
}
