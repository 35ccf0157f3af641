using System;
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon;
using DTarget = Brimeto.Ssi.DriverCommon.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    internal class SsiTargets : DTarget.SsiTargetsBase
    {
        private readonly XSeriesSensorImpl _sensor;
        private ITarget _currentTarget;
        /// <summary>
        /// This starts with the laser state the instrument reports at construction.
        /// </summary>
        private bool _lastLaserState;

        public SsiTargets(XSeriesSensorImpl sensor)
        {
            _sensor = sensor;
            // The starting target reflects the laser state the instrument reports at construction,
            // so this reads the device before any connection check.
            var defaultTarget = new DTarget.DefaultDirectReflexTarget(true) { UseLaserPointer = _sensor.Instrument.GetLaserActive() };
            _currentTarget = defaultTarget;
            _lastLaserState = defaultTarget.UseLaserPointer;
        }

        /// <summary>
        /// Lists all possible target type of this driver.
        /// </summary>
        /// <returns>List of supported target types</returns>
        public override IEnumerable<TargetType> ListSupportedTargetTypes()
        {
            yield return DTarget.DefaultDirectReflexTarget.Type;
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <returns>Returns a Target object.</returns>
        public override ITarget GetTarget()
        {
            return _currentTarget;
        }

        /// <summary>
        /// Sets the specified target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <exception cref="System.ArgumentNullException">target</exception>
        /// <exception cref="System.ArgumentException">target</exception>
        public override void SetTarget(ITarget target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (!IsTargetSupported(target))
            {
                throw new ArgumentException("Target not supported", "target");
            }

            _sensor.CheckConnection();
            // Both checks run before the instrument is touched, so an unconnected or busy sensor
            // fails without changing the laser.
            _sensor.CheckSensorBusy(false);

            try
            {
                var reflexTarget = target as DTarget.DefaultDirectReflexTarget;
                if (reflexTarget != null)
                {
                    bool laserState = reflexTarget.UseLaserPointer;
                    _sensor.Instrument.SetLaserActive(laserState);
                    // The state is recorded so that a later HandleLaserChange with the same value
                    // does not raise a second change event.
                    _lastLaserState = laserState;
                    OnTargetChanged(target);
                }
            }
            catch (Exception ex)
            {
                // Any instrument failure is passed to the sensor's logging helper; the current
                // target stays unchanged because OnTargetChanged was not reached.
                _sensor.LogAndThrowException(Logger.GetMethodName("SetTarget"), ex, "Failed to set target.");
            }
        }

        public override ITarget CreateTarget(TargetType targetType)
        {
            if (!IsSupported(targetType))
            {
                throw new ArgumentException("Target type is not supported.", "targetType");
            }

            if (DTarget.DefaultDirectReflexTarget.Type.Equals(targetType))
            {
                return new DTarget.DefaultDirectReflexTarget(true);
            }

            throw new ArgumentException("Unhandled target type found.", "targetType");
        }

        protected override void OnTargetChanged(ITarget newTarget)
        {
            _currentTarget = newTarget;
            base.OnTargetChanged(newTarget);
        }

        /// <summary>
        /// Determines whether [is target supported] [the specified target].
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns><c>true</c> if [is target supported] [the specified target]; otherwise, <c>false</c>.</returns>
        private bool IsTargetSupported(ITarget target)
        {
            // This is an exact type match, so subclasses of DefaultDirectReflexTarget are
            // rejected.
            return target.GetType() == typeof(DTarget.DefaultDirectReflexTarget);
        }


        /// <summary>
        /// Handles the change of the laser state and informs subscribers
        /// </summary>
        /// <param name="laserState">Laser state</param>
        public void HandleLaserChange(bool laserState)
        {
            // The event fires only on a real change, and a fresh target object replaces the
            // current one.
            if (_lastLaserState != laserState)
            {
                _lastLaserState = laserState;

                OnTargetChanged(new DTarget.DefaultDirectReflexTarget(true) { UseLaserPointer = laserState });
            }
        }
    }
}
