/*
 * Adds the hardware-button joystick helper field that JoysticStart and JoysticStop use.
 */
using ProjectSally.Ssi;

namespace MelteRex.Droid
{
    public partial class BaseDependOnOSCoreFragment
    {
        #region fields
        private HardButtonJoystickTools _hardButtonJoyStickTools;
        #endregion
    }
}
