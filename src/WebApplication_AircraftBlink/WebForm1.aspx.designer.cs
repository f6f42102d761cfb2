namespace WebApplication_AircraftBlink
{
    public partial class WebForm1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::ThinkGeo.MapSuite.WebEdition.Map Map1;
    }
}
