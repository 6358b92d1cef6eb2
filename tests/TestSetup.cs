using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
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

        /// <summary>Unlocks the API and opens device 1, as a caller does.</summary>
        internal static Edc Open()
        {
            Unlock();
            return new Edc(OpenBy.DeviceId, 1);
        }

        /// <summary>Polls the link's events until the condition holds; fails after five seconds.</summary>
        internal static void PollUntil(Edc edc, Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                Assert.Equal(ERR.NOERROR, edc.Eh.ThreadPollHdlr());
                if (condition())
                {
                    return;
                }
                Assert.True(watch.ElapsedMilliseconds < 5000, "the condition did not come true in time");
                Thread.Sleep(1);
            }
        }

        /// <summary>Polls the link's events for the given time.</summary>
        internal static void PollFor(Edc edc, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Assert.Equal(ERR.NOERROR, edc.Eh.ThreadPollHdlr());
                Thread.Sleep(1);
            }
        }

        internal static Data Data(Edc edc)
        {
            Data data = new Data();
            Assert.Equal(ERR.NOERROR, edc.Data.CurrentData(ref data));
            return data;
        }
    }
}
