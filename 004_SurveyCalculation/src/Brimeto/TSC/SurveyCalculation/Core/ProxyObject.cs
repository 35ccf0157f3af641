/*
 * Base of the wrappers; its static constructor runs the Path setup once.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{

  public abstract class ProxyObject
  {
    static ProxyObject()
    {
      DependencyManager.CheckAndSetDllSearchPath();
    }

    protected ProxyObject()
    {
    }
  }
}
