/*
 * Remembers the last target state seen from the instrument and reports which parts of it changed.
 * SensorDataTS passes each new target to Compare to get the list of changes and raises its events
 * for them. It then calls SetTarget, so the next comparison runs against this target. Lock-related
 * values are read and compared only when the target type uses target lock. Every getter falls back
 * to a fixed default when the shared sensor is not connected.
 */
using ProjectSally.Ssi;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace ObveDex.Mobile.Communications
{
    public partial class SensorDataTS
    {
        /// <summary>
        /// Starts from sentinel values: the type and the autolock mode are unchecked casts of -1,
        /// and the lock state is Lost. The first Compare against a real target therefore reports
        /// differences from these values.
        /// </summary>
        private class TargetInfoCompare
        {
            /// <summary>
            /// Stores the target's values as the new baseline. A null target returns false and
            /// leaves the old baseline in place. When the new type does not use target lock, the
            /// previous lock and autolock values are kept rather than cleared.
            /// </summary>
            public bool SetTarget(ITarget target)
            {
                if (target != null)
                {
                    TargetType = target.TargetType;
                    UseLaserPointerState = GetUseLaserPointerState(target);
                    if (ConstApiTS.IsUseTargetLock(target.TargetType))
                    {
                        PrismLockedState = GetPrismLockedState(target);
                        AutoLockState = GetAutoLockState(target);
                    }
                    return true;
                }
                return false;
            }

            public enum State
            {
                None = 0,
                TargetTypeChanged,
                AutolockStateChanged,
                PrismLockedStateChanged,
                LaserPointerChanged,
            }

            /// <summary>
            /// Returns an empty list for a null target. Each differing value adds one entry, in the
            /// fixed order: type, laser pointer, prism lock, autolock. The two lock checks run only
            /// when the new target's type uses target lock.
            /// </summary>
            public System.Collections.Generic.List<State> Compare(ITarget target)
            {
                System.Collections.Generic.List<State> addStates = new System.Collections.Generic.List<State>();
                if (target != null)
                {
                    if (this.TargetType != target.TargetType)
                    {
                        addStates.Add(State.TargetTypeChanged);
                    }

                    if (this.UseLaserPointerState != GetUseLaserPointerState(target))
                    {
                        addStates.Add(State.LaserPointerChanged);
                    }

                    if (ConstApiTS.IsUseTargetLock(target.TargetType))
                    {
                        if (this.PrismLockedState != GetPrismLockedState(target))
                        {
                            addStates.Add(State.PrismLockedStateChanged);
                        }

                        if (this.AutoLockState != GetAutoLockState(target))
                        {
                            addStates.Add(State.AutolockStateChanged);
                        }
                    }
                }
                return addStates;

            }

            #region フィールド
            private TargetType m_TargetType = unchecked((TargetType)(-1));
            private TargetType TargetType { get { return m_TargetType; } set { m_TargetType = value; } }
            private bool UseLaserPointerState { get; set; }

            private TargetState m_PrismLockedState = TargetState.Lost;
            private TargetState PrismLockedState
            {
                get
                {
                    return m_PrismLockedState;
                }
                set
                {
                    m_PrismLockedState = value;
                }
            }

            /// <summary>
            /// Starts at the same -1 cast that GetAutoLockState returns when it cannot read the
            /// target. A first comparison made while disconnected therefore reports no autolock
            /// change.
            /// </summary>
            private WorkingMode m_AutoLockState = unchecked((WorkingMode)(-1));
            private WorkingMode AutoLockState
            {
                get
                {
                    return m_AutoLockState;
                }
                set
                {
                    m_AutoLockState = value;
                }
            }
            #endregion

            #region 情報の取得

            /// <summary>
            /// True only when a target is given, the shared sensor is connected, the type supports
            /// a laser pointer, and the target is a direct-reflex target with its pointer switched
            /// on. Every other case gives false.
            /// </summary>
            private static bool GetUseLaserPointerState(ITarget target)
            {
                if ((target != null) && (Brimeto.Ssi.Connection.ConnectionState.Connected == BaseConstApi.Sensor.ConnectionState) && (ConstApiTS.IsUseLaserPointer(target.TargetType)))
                {
                    IDirectReflexTarget directReflex = target as IDirectReflexTarget;
                    if (directReflex != null)
                    {
                        return directReflex.UseLaserPointer;
                    }
                }
                return false;
            }

            /// <summary>
            /// Returns the target's lock state when connected and the type uses target lock.
            /// Otherwise it returns an unchecked cast of -1 as an unknown marker.
            /// </summary>
            private static TargetState GetPrismLockedState(ITarget target)
            {
                if ((target != null) && (Brimeto.Ssi.Connection.ConnectionState.Connected == BaseConstApi.Sensor.ConnectionState) && (ConstApiTS.IsUseTargetLock(target.TargetType)))
                {
                    return (target as IPrismAdvancedTarget).State;
                }
                const TargetState Unknown = unchecked((TargetState)(-1));
                return Unknown;
            }

            /// <summary>
            /// Same conditions as GetPrismLockedState, but returns the prism's working mode, or the
            /// -1 cast when the conditions fail.
            /// </summary>
            private static WorkingMode GetAutoLockState(ITarget target)
            {
                if ((target != null) && (Brimeto.Ssi.Connection.ConnectionState.Connected == BaseConstApi.Sensor.ConnectionState) && (ConstApiTS.IsUseTargetLock(target.TargetType)))
                {
                    return (target as IPrismAdvancedTarget).WorkingMode;
                }

                const WorkingMode Unknown = unchecked((WorkingMode)(-1));
                return Unknown;
            }
            #endregion
        }
    }
}
