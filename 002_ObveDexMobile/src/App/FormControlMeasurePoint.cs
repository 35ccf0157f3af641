namespace ObveDex.Mobile.App
{
    public class FormControlMeasurePoint
    {
        public enum MeasureSectionType { Controled, QualityInspection, BySupervisor, ByInspector, ExtraFormControl, Any }
    }
}
