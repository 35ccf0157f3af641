using HelixToolkit.Wpf.SharpDX;

namespace ProjectSally.Shader
{
    /// <summary>
    /// The render techniques of the scan viewers. The scan points are drawn by
    /// ScanModelWithViewHandler with the billboard technique.
    /// </summary>
    public class CustomRenderer : DefaultRenderTechniquesManager
    {
    }

    /// <summary>
    /// The effects of the scan viewers, one per technique of the given renderer.
    /// </summary>
    public class CustomEffectsManager : DefaultEffectsManager
    {
        public CustomEffectsManager(IRenderTechniquesManager renderTechniquesManager)
            : base(renderTechniquesManager)
        {
        }
    }
}
