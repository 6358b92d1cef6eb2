/*
 * Checks how the API is unlocked, how ports are listed and how links are opened, and what happens
 * to them on Dispose. LockedApiTests runs in its own collection and leaves the API locked through
 * a wrong version string. LinkTests calls Api.Unlock in its constructor, and xUnit builds a new
 * instance for each test, so every LinkTests test starts unlocked. Most tests dispose what they
 * open, because a device held open blocks later opens of the same device.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static Alvotro.DoPE.DoPE;

namespace Alvotro.DoPE.Tests
{
    [Collection("Locked API")]
    public class LockedApiTests
    {
        [Fact]
        public void WrongVersionKeepsTheApiLockedAndOpeningThrows()
        {
            // A wrong version returns VERSION and leaves ApiIsLocked true. After that, both Edc
            // and EdcList constructors throw DoPEException instead of returning an error code.
            Assert.Equal(ERR.VERSION, CheckApi("9.99"));
            Assert.True(ApiIsLocked);
            Assert.Throws<DoPEException>(() => new Edc(OpenBy.DeviceId, 1));
            Assert.Throws<DoPEException>(() => new EdcList(8));
        }
    }

    public class LinkTests
    {
        public LinkTests()
        {
            Api.Unlock();
        }

        [Fact]
        public void MatchingVersionUnlocks()
        {
            Assert.Equal(ERR.NOERROR, CheckApi("1.00"));
            Assert.False(ApiIsLocked);
        }

        [Fact]
        public void RdPortInfoWalksThePortsOfOneTypeAndIgnoresNics()
        {
            PortInfo port = new PortInfo();
            // A true second argument starts the walk over ports of that type, and false asks for
            // the next one. Each type here has one port, so the follow-up call returns NODATA.
            Assert.Equal(ERR.NOERROR, RdPortInfo(Port.USB, true, ref port));
            Assert.Equal((int)Port.USB, port.PortType);
            Assert.Equal("USB EDC 1", port.Name);
            Assert.Equal(ERR.NODATA, RdPortInfo(Port.USB, false, ref port));

            Assert.Equal(ERR.NOERROR, RdPortInfo(Port.LAN, true, ref port));
            Assert.Equal("LAN EDC 2", port.Name);
            Assert.True(port.NicMAC.Equals(new byte[] { 0x00, 0x0A, 0x5E, 0x00, 0x00, 0x02 }));
            Assert.Equal(ERR.NODATA, RdPortInfo(Port.LAN, false, ref port));

            // While network cards are ignored, LAN ports are not listed at all, not even as the
            // first entry.
            Assert.Equal(ERR.NOERROR, IgnoreTcpIpNIC(true));
            Assert.Equal(ERR.NODATA, RdPortInfo(Port.LAN, true, ref port));
            Assert.Equal(ERR.NOERROR, IgnoreTcpIpNIC(false));
            Assert.Equal(ERR.NOERROR, RdPortInfo(Port.LAN, true, ref port));
        }

        [Fact]
        public void OpensByDeviceIdAndByFunctionIdAndClosesOnDispose()
        {
            Edc one = new Edc(OpenBy.DeviceId, 1);
            // Function 12 is expected to open the LAN device. Its port name is LAN EDC 2.
            Edc two = new Edc(OpenBy.FunctionId, 12, 10, 10, 100, null);
            Assert.True(one.IsConnected());
            Assert.Equal("USB EDC 1", one.PortInfo.Name);
            Assert.Equal("EDC 1", one.ModuleInfo.Name);
            Assert.Equal(1, one.ModuleInfo.DeviceID);
            Assert.Equal("LAN EDC 2", two.PortInfo.Name);
            Assert.Equal(12, two.ModuleInfo.FunctionID);
            Assert.NotEqual(one.DoPEDllHdl, two.DoPEDllHdl);

            one.Dispose();
            two.Dispose();
            Assert.False(one.IsConnected());
            Assert.True(one.IsDisposed());
            // Dispose sets the device handle back to zero and marks the Edc disposed, so the same
            // device can be opened again afterwards.
            Assert.Equal(IntPtr.Zero, (IntPtr)two.DoPEHdl);

            // closed devices open again
            using (Edc again = new Edc(OpenBy.DeviceId, 1))
            {
                Assert.True(again.IsConnected());
            }
        }

        [Fact]
        public void OpenFailuresThrowWithTheCode()
        {
            // An unknown device or function gives BADPORT, and an OpenBy value outside the enum
            // gives INTERNAL. Each one comes back in DoPEError.
            DoPEException unknown = Assert.Throws<DoPEException>(() => new Edc(OpenBy.DeviceId, 7));
            Assert.Equal(ERR.BADPORT, unknown.DoPEError);
            Assert.Equal(ERR.BADPORT, Assert.Throws<DoPEException>(() => new Edc(OpenBy.FunctionId, 10)).DoPEError);
            Assert.Equal(ERR.INTERNAL, Assert.Throws<DoPEException>(() => new Edc((OpenBy)2, 1)).DoPEError);

            using (Edc one = new Edc(OpenBy.DeviceId, 1))
            {
                // Function 11 belongs to device 1, which is already open here, so the second open
                // fails with OPEN.
                Assert.Equal(ERR.OPEN, Assert.Throws<DoPEException>(() => new Edc(OpenBy.FunctionId, 11)).DoPEError);
            }
        }

        [Fact]
        public void OfflineEdcDisposesWithoutALink()
        {
            // The parameterless constructor makes an offline Edc with no link. It can still be
            // disposed.
            Edc offline = new Edc();
            Assert.False(offline.IsConnected());
            Assert.Equal("Offline", offline.PortInfo.Name);
            offline.Dispose();
            Assert.True(offline.IsDisposed());
        }

        [Fact]
        public void EdcListOpensBothDevicesAndClosesThemOnDispose()
        {
            List<Edc> seen = new List<Edc>();
            // EdcList(8) opens both devices that are present. Disposing the list closes every Edc
            // it holds.
            EdcList list = new EdcList(8);
            Assert.Equal(2, list.Count);
            foreach (Edc edc in list)
            {
                Assert.True(edc.IsConnected());
                seen.Add(edc);
            }
            Assert.Equal(1, list[0].ModuleInfo.DeviceID);
            Assert.Equal(2, list[1].ModuleInfo.DeviceID);

            list.Dispose();
            Assert.True(list.IsDisposed());
            Assert.All(seen, edc => Assert.False(edc.IsConnected()));

            // each device is free again
            using (Edc one = new Edc(OpenBy.DeviceId, 1))
            using (Edc two = new Edc(OpenBy.DeviceId, 2))
            {
                Assert.True(one.IsConnected() && two.IsConnected());
            }
        }

        [Fact]
        public void EdcListAddRemoveAndEnumerator()
        {
            using (Edc one = new Edc(OpenBy.DeviceId, 1))
            {
                EdcList list = new EdcList();
                // Adding the same Edc twice keeps a single entry.
                list.Add(one);
                list.Add(one);
                Assert.Equal(1, list.Count);
                Assert.Same(one, list[0]);

                IEnumerator<Edc> e = list.GetEnumerator();
                // Current throws before the first MoveNext and after the last one. Reset starts
                // the enumeration over.
                Assert.Throws<InvalidOperationException>(() => e.Current);
                Assert.True(e.MoveNext());
                Assert.Same(one, e.Current);
                Assert.False(e.MoveNext());
                Assert.Throws<InvalidOperationException>(() => e.Current);
                e.Reset();
                Assert.True(e.MoveNext());

                // Removing an Edc that is not in the list changes nothing.
                list.Remove(new Edc());
                Assert.Equal(1, list.Count);
                list.Remove(one);
                Assert.Equal(0, list.Count);
                // The Edc was removed before this Dispose, so the list no longer holds it and it
                // stays connected.
                list.Dispose();
                Assert.True(one.IsConnected());
            }
        }

        [Fact]
        public void MacEqualsComparesBytes()
        {
            Mac mac = new Mac(new byte[] { 1, 2, 3, 4, 5, 6 });
            Assert.True(mac.Equals(new byte[] { 1, 2, 3, 4, 5, 6 }));
            Assert.False(mac.Equals(new byte[] { 1, 2, 3, 4, 5, 7 }));
            Assert.False(mac.Equals(new byte[] { 1, 2, 3 }));
            // The test expects Equals with a Mac argument to be false. Only the byte-array
            // comparisons above return true.
            Assert.False(mac.Equals(mac));
            Assert.True(Helper.SequenceEqual(null, null));
        }
    }
}
