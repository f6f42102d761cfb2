namespace WebApplication_AircraftBlink
{
    public partial class WebForm2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel3;

        protected global::ThinkGeo.MapSuite.WebEdition.Map wfMap;
    }
}
