/*
 * Leveling task record that adds nothing to TaskInfo's id, state and type.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class LevelingTaskInfo:TaskInfo
    {
    }
}
