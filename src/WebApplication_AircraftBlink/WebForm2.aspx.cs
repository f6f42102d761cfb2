/*
 * Shows a map in meters. A countries shapefile stored in EPSG 4326 degrees is reprojected to the
 * Google map projection through one shared Proj4Projection. Over it sit an in-memory overlay
 * holding one polygon and the map's highlight overlay holding the same polygon. Both use Country1
 * colours and the same projection. The initial extent is written in degrees and converted, so
 * every piece of the map meets in the external projection's meters.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ThinkGeo.MapSuite.WebEdition;
using ThinkGeo.MapSuite.Core;

namespace WebApplication_AircraftBlink
{
    public partial class WebForm2 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                wfMap.MapUnit = GeographyUnit.Meter;
                wfMap.MapBackground.BackgroundBrush = new GeoSolidBrush(GeoColor.FromArgb(200, 200, 227, 234));

                // Layer 1: the countries
                ShapeFileFeatureLayer firstLayer = new ShapeFileFeatureLayer("C:\\Data\\MapData\\Countries02.shp");
                firstLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle = new AreaStyle(new GeoPen(GeoColor.FromArgb(80, 181, 202, 185), 1), new GeoSolidBrush(GeoColor.FromArgb(255, 255, 255, 255)));
                firstLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;

                // Proj4Projection defaults to "+init=EPSG:4326"
                Proj4Projection proj4 = new Proj4Projection();
                // Internal is the system the data is stored in, WGS84 degrees. External is the
                // Google map projection the map draws in, which matches MapUnit Meter.
                proj4.InternalProjectionParametersString = Proj4Projection.GetEpsgParametersString(4326);
                proj4.ExternalProjectionParametersString = Proj4Projection.GetGoogleMapParametersString();
                // Opened once here and then shared by the countries layer, the in-memory layer and
                // the highlight overlay, each converting its degree coordinates to meters through
                // it.
                proj4.Open();

                // Assign the projection to the ShapefileFeatureLayer
                firstLayer.FeatureSource.Projection = proj4;

                // World map layer
                LayerOverlay worldMapOverlay = new LayerOverlay("World Map", false);
                worldMapOverlay.WrapDateline = WrapDatelineMode.WrapDateline;
                worldMapOverlay.Layers.Add("worldLayer", firstLayer);
                worldMapOverlay.TransitionEffect = TransitionEffect.None;
                worldMapOverlay.IsBaseOverlay = true;
                wfMap.CustomOverlays.Add(worldMapOverlay);

                //Memory layer
                InMemoryFeatureLayer inMemoryLayerHighlight = new InMemoryFeatureLayer();    
                inMemoryLayerHighlight.FeatureSource.Projection = proj4;
                inMemoryLayerHighlight.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle = AreaStyles.Country1;
                inMemoryLayerHighlight.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                // The polygon is written as WKT in degrees, with the first and last vertex equal
                // to close the ring. The layer's projection turns it into meters.
                inMemoryLayerHighlight.InternalFeatures.Add(new Feature(new PolygonShape("POLYGON((30 10, 40 40, 20 40, 10 20, 30 10))")));
                LayerOverlay highlightOverlay = new LayerOverlay("imlo");
                highlightOverlay.Layers.Add("im1", inMemoryLayerHighlight);

                wfMap.CustomOverlays.Add(highlightOverlay);

                //highlight overlay
                wfMap.HighlightOverlay.Style.FillColor = AreaStyles.Country1.FillSolidBrush.Color;
                wfMap.HighlightOverlay.Style.OutlineColor = AreaStyles.Country1.OutlinePen.Color;
                wfMap.HighlightOverlay.FeatureSource.Projection = proj4;
                wfMap.HighlightOverlay.Features.Add(new Feature(new PolygonShape("POLYGON((30 10, 40 40, 20 40, 10 20, 30 10))")));                
	  

                // The map works in the external projection's meters, so the degree rectangle,
                // upper-left (-100, 30) to lower-right (60, -20), is converted before use.
                wfMap.CurrentExtent = proj4.ConvertToExternalProjection(new RectangleShape(-100, 30, 60, -20));
            }
        }

    }
}
