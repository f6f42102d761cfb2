namespace WebApplication_AircraftBlink
{
    public partial class Aircraft
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel3;

        protected global::ThinkGeo.MapSuite.WebEdition.Map wfMap;

        protected global::System.Web.UI.Timer markerOverlay;
    }
}
