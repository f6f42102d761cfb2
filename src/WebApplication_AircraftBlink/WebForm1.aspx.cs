/*
 * Shows a map in decimal degrees with two overlays over the same countries shapefile, each with
 * its own area style. Overlay A starts visible and overlay B starts hidden. The initial extent is
 * the bounding box of layer A's features, read while that layer is briefly opened.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ThinkGeo.MapSuite.WebEdition;
using ThinkGeo.MapSuite.Core;
using System.Security.Policy;

namespace WebApplication_AircraftBlink
{
    public partial class WebForm1 : System.Web.UI.Page
    { 
 protected void Page_Load(object sender, EventArgs e)
        {

            // The overlays are built only on the first request.
            if (!IsPostBack)
            {
                //Set map measurement unit
                Map1.MapUnit = GeographyUnit.DecimalDegree;

                LayerOverlay countryOverlayA = new LayerOverlay("AOverlay");

                ShapeFileFeatureLayer shapeFileFeatureLayerCountriesA = new ShapeFileFeatureLayer("C:\\Data\\MapData\\Countries02.shp");

                //Setting Default style for base layer as countryOverlayA
                shapeFileFeatureLayerCountriesA.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle = AreaStyles.Country1;

                shapeFileFeatureLayerCountriesA.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                countryOverlayA.Layers.Add(shapeFileFeatureLayerCountriesA);

                Map1.CustomOverlays.Add(countryOverlayA);
                countryOverlayA.IsVisible = true;

                LayerOverlay countryOverlayB = new LayerOverlay("BOverlay");
                ShapeFileFeatureLayer shapeFileFeatureLayerCountriesB = new ShapeFileFeatureLayer("C:\\Data\\MapData\\Countries02.shp");
                shapeFileFeatureLayerCountriesB.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle = AreaStyles.Country2;
                shapeFileFeatureLayerCountriesB.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                countryOverlayB.Layers.Add(shapeFileFeatureLayerCountriesB);

                Map1.CustomOverlays.Add(countryOverlayB);
                // B holds the same countries drawn in the Country2 style, but it starts hidden, so
                // only A's Country1 colouring shows at first.
                countryOverlayB.IsVisible = false;

                //Opens Layer A, Map1.CurrentExtent = BoundingBox
                shapeFileFeatureLayerCountriesA.Open();
                // GetBoundingBox needs the layer open, so Open comes before it and Close follows.
                // The extent then fits all of the shapefile's features.
                Map1.CurrentExtent = shapeFileFeatureLayerCountriesA.GetBoundingBox();
                shapeFileFeatureLayerCountriesA.Close();
            }
        }
    }
}
