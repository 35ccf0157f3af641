namespace ObveDex.Mobile.App
{
    using System;
    using ObveDex.Mobile.Cad;

    public class RoadCadControl : BaseCadControl
    {
        public RoadCadControl()
            : base()
        {
        }
    }
}
