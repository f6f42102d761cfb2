// Stand-in for the map library's web control (ThinkGeo.MapSuite.WebEdition), which no registry
// serves: the map renders itself as inline SVG and keeps its state in the session.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using ThinkGeo.MapSuite.Core;

namespace ThinkGeo.MapSuite.WebEdition
{
    public enum WrapDatelineMode { None, WrapDateline }

    public enum TransitionEffect { None }

    public class Map : WebControl
    {
        public GeographyUnit MapUnit;
        public RectangleShape CurrentExtent = new RectangleShape(-180, 90, 180, -90);
        public MapBackground MapBackground = new MapBackground();
        public OverlayCollection CustomOverlays = new OverlayCollection();
        public HighlightOverlay HighlightOverlay = new HighlightOverlay();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // A postback goes on with the map of this page's last request in the same session.
            string key = Page.Request.Path + UniqueID;
            Map last = Page.Session[key] as Map;
            if (Page.IsPostBack && last != null)
            {
                foreach (FieldInfo field in typeof(Map).GetFields())
                {
                    field.SetValue(this, field.GetValue(last));
                }
            }
            Page.Session[key] = this;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            float width = (float)Width.Value, height = (float)Height.Value;
            // The extent is widened to the control's shape, so that shapes keep their proportions.
            double half = Math.Max((CurrentExtent.Right - CurrentExtent.Left) / width, (CurrentExtent.Top - CurrentExtent.Bottom) / height) / 2;
            double centerX = (CurrentExtent.Left + CurrentExtent.Right) / 2, centerY = (CurrentExtent.Top + CurrentExtent.Bottom) / 2;
            GeoCanvas canvas = new GeoCanvas { Width = width, Height = height };
            canvas.CurrentWorldExtent = new RectangleShape(centerX - width * half, centerY + height * half, centerX + width * half, centerY - height * half);
            foreach (LayerOverlay overlay in CustomOverlays.Where(o => o.IsVisible))
            {
                foreach (FeatureLayer layer in overlay.Layers.Values.Where(l => l.IsVisible))
                {
                    layer.Draw(canvas);
                }
            }
            HighlightOverlay.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle = new AreaStyle(new GeoPen(HighlightOverlay.Style.OutlineColor), new GeoSolidBrush(HighlightOverlay.Style.FillColor));
            HighlightOverlay.Draw(canvas);
            writer.Write("<svg id=\"{0}\" width=\"{1}\" height=\"{2}\"><rect width=\"100%\" height=\"100%\" fill=\"{3}\"/>{4}</svg>",
                ClientID, width, height, ((GeoSolidBrush)MapBackground.BackgroundBrush).Color, canvas.Svg);
        }
    }

    public class MapBackground
    {
        public GeoBrush BackgroundBrush = new GeoSolidBrush(GeoColor.FromArgb(0, 255, 255, 255));
    }

    public class OverlayCollection : KeyedCollection<string, LayerOverlay>
    {
        protected override string GetKeyForItem(LayerOverlay item) { return item.Name; }
    }

    public class LayerOverlay
    {
        public readonly string Name;
        public LayerCollection Layers = new LayerCollection();
        /// <summary>
        /// WrapDateline, TransitionEffect and IsBaseOverlay are read nowhere, so the map is never
        /// repeated across the dateline as the library's WrapDateline mode repeats it.
        /// </summary>
        public WrapDatelineMode WrapDateline;
        public TransitionEffect TransitionEffect;
        public bool IsBaseOverlay, IsVisible = true;

        public LayerOverlay(string name) { Name = name; }

        public LayerOverlay(string name, bool isTransparent) : this(name) { }

        // Each render draws every overlay afresh, so there are no tiles to drop.
        public void Redraw() { }
    }

    public class LayerCollection : Dictionary<string, FeatureLayer>
    {
        public void Add(FeatureLayer layer) { Add(Guid.NewGuid().ToString(), layer); }
    }

    public class HighlightOverlay : InMemoryFeatureLayer
    {
        public HighlightStyle Style = new HighlightStyle();

        public Collection<Feature> Features { get { return InternalFeatures; } }
    }

    public class HighlightStyle
    {
        public GeoColor FillColor, OutlineColor;
    }
}
