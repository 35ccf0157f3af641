// Stand-in for the Brimeto SSI SDK: the power interface (the sensor's current power source and
// battery level) and the driver-side base it is implemented on.
using System;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Power;

namespace Brimeto.Ssi.Interfaces
{
    public static partial class InterfaceTypes
    {
        public static readonly InterfaceType Power = new InterfaceType("Power");
    }
}

namespace Brimeto.Ssi.Interfaces.Power
{
    public enum PowerSourceType { Unknown, InternalBattery, ExternalBattery, ExternalPower }

    public partial interface IPowerSource
    {
        PowerSourceType PowerSourceType { get; }
    }

    public partial interface IBattery : IPowerSource
    {
        /// <summary>Charge in percent (0-100).</summary>
        int Level { get; }
    }

    public partial interface IInternalBattery : IBattery
    {
    }

    public partial class PowerSourceChangedEventArgs : EventArgs
    {
        public PowerSourceChangedEventArgs(IPowerSource powerSource)
        {
            PowerSource = powerSource;
        }

        public IPowerSource PowerSource { get; }
    }

    public partial interface ISsiPower : ISsiInterface
    {
        IPowerSource CurrentPowerSource { get; }

        /// <summary>The power source or its level changed.</summary>
        event EventHandler<PowerSourceChangedEventArgs> PowerSourceChanged;
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Power
{
    public partial class InternalBattery : IInternalBattery
    {
        public InternalBattery(int level)
        {
            Level = level;
        }

        public int Level { get; }

        public PowerSourceType PowerSourceType => PowerSourceType.InternalBattery;
    }

    public abstract partial class SsiPowerBase : ISsiPower
    {
        public event EventHandler<PowerSourceChangedEventArgs> PowerSourceChanged;

        public InterfaceType InterfaceType => InterfaceTypes.Power;

        public abstract IPowerSource CurrentPowerSource { get; }

        protected void OnPowerSourceChanged(PowerSourceChangedEventArgs e) => PowerSourceChanged?.Invoke(this, e);
    }
}
