/*
 * Builds a map page with a countries base overlay and an overlay of aircraft points read from
 * App_Data/Aircraft.csv, labelled by BlinkingTextStyle_DR with two candidate colours. Page_Load
 * builds the overlays on the first request only. Later, markerOverlay_Tick flips a session flag,
 * sets the label style's IsActive to match, and redraws the aircraft overlay. The tick handler
 * finds the layer through the overlay and layer keys set in Page_Load, so those names and the
 * style's position must stay in step.
 */
using System;
using System.Globalization;
using System.IO;

using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WebEdition;

namespace WebApplication_AircraftBlink
{
    public partial class Aircraft : System.Web.UI.Page
    {
        static Proj4Projection _proj = new Proj4Projection();
        /// <summary>
        /// On/off flag for the blink; each tick flips it. It is kept in the viewer's session, like
        /// the map, so each viewer toggles only their own state.
        /// </summary>
        bool isBlinkAircraftActive
        {
            // A missing or non-bool session value reads as false, so the first tick of a new
            // session switches the labels on.
            get { return Session["isBlinkAircraftActive"] as bool? ?? false; }
            set { Session["isBlinkAircraftActive"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs once; the tick handler, which runs on later postbacks, looks the overlays
            // up by name instead of building them.
            if (!this.Page.IsPostBack)
            {

                wfMap.MapUnit = GeographyUnit.Meter;
                wfMap.MapBackground.BackgroundBrush = new GeoSolidBrush(GeoColor.FromArgb(200, 200, 227, 234));

                ShapeFileFeatureLayer worldLayer = new ShapeFileFeatureLayer("C:\\Data\\MapData\\Countries02.shp");
                worldLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle = new AreaStyle(new GeoPen(GeoColor.FromArgb(80, 181, 202, 185), 1), new GeoSolidBrush(GeoColor.FromArgb(255, 255, 255, 255)));
                worldLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;

                // World map layer
                LayerOverlay worldMapOverlay = new LayerOverlay("World Map", false);
                worldMapOverlay.WrapDateline = WrapDatelineMode.WrapDateline;
                worldMapOverlay.Layers.Add("worldLayer", worldLayer);
                worldMapOverlay.TransitionEffect = TransitionEffect.None;
                worldMapOverlay.IsBaseOverlay = true;
                wfMap.CustomOverlays.Add(worldMapOverlay);

                // Aircraft layer: one point a flight from App_Data/Aircraft.csv (FlightID,X,Y, in the
                // world layer's degrees), labelled by the blinking text style.
                InMemoryFeatureLayer aircraftLayer = new InMemoryFeatureLayer();
                // Each line needs at least three comma-separated fields and no header row is
                // skipped. For example, "F1,-73.5,40.6" gives a point at X -73.5, Y 40.6 with
                // FlightID F1. The invariant culture makes "." the decimal point whatever the
                // server's culture.
                foreach (string line in File.ReadAllLines(Server.MapPath("~/App_Data/Aircraft.csv")))
                {
                    string[] values = line.Split(',');
                    Feature aircraft = new Feature(new PointShape(double.Parse(values[1], CultureInfo.InvariantCulture), double.Parse(values[2], CultureInfo.InvariantCulture)));
                    // The style reads this column by the same name when it draws, so every feature
                    // must have it set.
                    aircraft.ColumnValues["FlightID"] = values[0];
                    aircraftLayer.InternalFeatures.Add(aircraft);
                }
                BlinkingTextStyle_DR blinkingTextStyle = new BlinkingTextStyle_DR();
                // Two brushes, so each label draw picks one of these two colours at random; the
                // style needs at least one.
                blinkingTextStyle.FillBrushes.Add(new GeoSolidBrush(GeoColor.FromArgb(255, 220, 20, 60)));
                blinkingTextStyle.FillBrushes.Add(new GeoSolidBrush(GeoColor.FromArgb(255, 25, 25, 112)));
                // As the first custom style, this is the one the tick handler addresses as
                // CustomStyles[0].
                aircraftLayer.ZoomLevelSet.ZoomLevel01.CustomStyles.Add(blinkingTextStyle);
                aircraftLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;

                // These overlay and layer keys are the ones the tick handler looks up; renaming
                // either here breaks the toggle.
                LayerOverlay blinkAircraftOverlay = new LayerOverlay("BlinkAircraftDROverlay");
                blinkAircraftOverlay.Layers.Add("BlinkAircraftDRLayer", aircraftLayer);
                wfMap.CustomOverlays.Add(blinkAircraftOverlay);

                wfMap.CurrentExtent = new RectangleShape(-100, 30, 60, -20);
            }
        }

        protected void markerOverlay_Tick(object sender, EventArgs e)
        {
            // When the overlay is not on the map, the tick does nothing.
            if (wfMap.CustomOverlays.Contains("BlinkAircraftDROverlay"))
            {
                // Get the aircraft layer of the BlinkingAircraftOverlay
                InMemoryFeatureLayer aircraftLayer = (InMemoryFeatureLayer)((LayerOverlay)wfMap.CustomOverlays["BlinkAircraftDROverlay"]).Layers["BlinkAircraftDRLayer"];
                aircraftLayer.IsVisible = true;
                // The flag and the style's IsActive flip together: tick 1 turns labels on, tick 2
                // off, tick 3 on again, so the labels show on every other tick.
                if (!isBlinkAircraftActive)
                {
                    isBlinkAircraftActive = true;
                    aircraftLayer.ZoomLevelSet.ZoomLevel01.CustomStyles[0].IsActive = true;
                }
                else
                {
                    isBlinkAircraftActive = false;
                    aircraftLayer.ZoomLevelSet.ZoomLevel01.CustomStyles[0].IsActive = false;
                }
                // Re-generate the tiles  
                ((LayerOverlay)wfMap.CustomOverlays["BlinkAircraftDROverlay"]).Redraw();
            }
        }
    }
}
