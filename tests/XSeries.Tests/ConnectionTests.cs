/*
 * Checks the sensor connection lifecycle. Connecting reads identity and EDM constants from the
 * instrument. A stopped instrument moves the state to LinkDown and back again. A listener that
 * throws does not stop the tilt events. Refused connections come out as ConnectionException with
 * the state left Disconnected.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.SensorProperties;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Xunit;

namespace XSeries.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void Connect_ReadsTheHardware_AndWithoutLicenceOffersOnlyPropertiesAndPpm()
        {
            using var rig = new Rig();

            Assert.Equal(ConnectionState.Connected, rig.Sensor.ConnectionState);
            Assert.Equal("2024.1.28149.200", rig.Driver.DriverInformation.Version);
            var properties = rig.Sensor.GetInterface<ISsiSensorProperties>();
            Assert.Equal("2.5.1.0", properties.GetProperty(SensorPropertyType.Firmware).Value);
            Assert.Equal("X7 stand-in", properties.GetProperty(SensorPropertyType.Name).Value);
            Assert.Equal("7012345", properties.GetProperty(SensorPropertyType.SerialNumber).Value);
            var ppm = rig.Sensor.GetInterface<ISsiPpmCorrectionParameter>();
            Assert.Equal(269.89918643040744, ppm.RefractiveIndex);
            Assert.Equal(78.0863029874897, ppm.CarrierWaveLength);
            // The host's licence covers no driver, so the licensed interfaces stay hidden.
            Assert.Equal(2, rig.Sensor.ListSupportedInterfaceTypes().Count());
            // A licensed interface comes back as null instead of throwing.
            Assert.Null(rig.Sensor.GetInterface<ISsiMeasurement>());

            rig.Sensor.Disconnect();
            Assert.Equal(ConnectionState.Disconnected, rig.Sensor.ConnectionState);
            // After Disconnect, GetInterface throws instead of returning null.
            Assert.Throws<NotConnectedException>(() => rig.Sensor.GetInterface<ISsiPpmCorrectionParameter>());
        }

        [Fact]
        public void LinkLoss_GoesLinkDown_AndBackToConnectedWhenTheInstrumentAnswers()
        {
            using var rig = new Rig();

            // Stopping the instrument takes the link down without any Disconnect call. Starting it
            // again brings back Connected with no new Connect call.
            rig.Instrument.Stop();
            Assert.True(Rig.WaitUntil(() => rig.Sensor.ConnectionState == ConnectionState.LinkDown));

            rig.Instrument.Start();
            Assert.True(Rig.WaitUntil(() => rig.Sensor.ConnectionState == ConnectionState.Connected));
        }

        [Fact]
        public void AFailingListener_DoesNotStopThePolling_AndDisconnectReturns()
        {
            // There is no using block here. The finally below disposes only the Instrument, and
            // the sensor is disconnected inside the try.
            var rig = new Rig();
            try
            {
                var calls = 0;
                rig.Sensor.TiltChanged += (sender, args) =>
                {
                    // Only the first tilt event throws. A second call reaching the listener shows
                    // that events kept coming after the exception.
                    if (Interlocked.Increment(ref calls) == 1)
                    {
                        throw new InvalidOperationException("listener failed");
                    }
                };

                Assert.True(Rig.WaitUntil(() => Volatile.Read(ref calls) > 1));
                // Disconnect runs on a worker task with a 10 s limit, so a hang fails the test
                // instead of blocking it.
                Assert.True(Task.Run(() => rig.Sensor.Disconnect()).Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(ConnectionState.Disconnected, rig.Sensor.ConnectionState);
            }
            finally
            {
                rig.Instrument.Dispose();
            }
        }

        [Fact]
        public void Connect_RefusesOldFirmwareAndASilentInstrument()
        {
            using var rig = new Rig("2.4.0.0", connect: false);

            var tooOld = Assert.Throws<ConnectionException>(() => rig.Sensor.Connect(rig.Settings(rig.Instrument.Port)));
            Assert.Equal("Firmware is to old", tooOld.Message);
            Assert.Equal(ConnectionState.Disconnected, rig.Sensor.ConnectionState);

            // No instrument answers on a port from Rig.FreePort, which gives the Not Connected
            // error.
            var silent = Assert.Throws<ConnectionException>(() => rig.Sensor.Connect(rig.Settings(Rig.FreePort())));
            Assert.Equal("Not Connected", silent.Message);
        }
    }
}
