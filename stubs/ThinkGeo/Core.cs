// Stand-in for the map library's core (ThinkGeo.MapSuite.Core), which no registry serves: it draws
// features as SVG, with NetTopologySuite reading the shapes and ProjNET projecting them.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.IO;
using NetTopologySuite.IO.Esri;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace ThinkGeo.MapSuite.Core
{
    /// <summary>
    /// Styles write SVG markup into the canvas's string buffer rather than painting an image, and a
    /// layer always draws the styles of ZoomLevel01, whatever the map's scale.
    /// </summary>
    public enum GeographyUnit { DecimalDegree, Meter }
    public enum ApplyUntilZoomLevel { Level20 }
    public enum DrawingFontStyles { Bold }
    public enum DrawingLevel { LabelLevel }

    public struct GeoColor
    {
        private readonly string css;
        private GeoColor(string css) { this.css = css; }
        public static GeoColor FromArgb(int alpha, int red, int green, int blue) =>
            new GeoColor(string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.###})", red, green, blue, alpha / 255.0));
        public override string ToString() => css;
    }

    public abstract class GeoBrush { }

    public class GeoSolidBrush : GeoBrush
    {
        public GeoColor Color;
        public GeoSolidBrush(GeoColor color) { Color = color; }
    }

    public class GeoPen
    {
        public GeoColor Color;
        internal readonly float Width;
        public GeoPen(GeoColor color, float width = 1) { Color = color; Width = width; }
    }

    public class GeoFont
    {
        internal readonly string Name;
        internal readonly float Size;
        internal readonly DrawingFontStyles Style;
        public GeoFont(string name, float size, DrawingFontStyles style) { Name = name; Size = size; Style = style; }
    }

    public class SimpleCandidate { }

    public abstract class Style
    {
        public bool IsActive = true;

        internal void Draw(IEnumerable<Feature> features, GeoCanvas canvas)
        {
            if (IsActive)
            {
                DrawCore(features, canvas, new Collection<SimpleCandidate>(), new Collection<SimpleCandidate>());
            }
        }

        protected abstract void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers);
    }

    public class AreaStyle : Style
    {
        public GeoPen OutlinePen;
        public GeoSolidBrush FillSolidBrush;
        public AreaStyle(GeoPen outlinePen, GeoSolidBrush fillSolidBrush) { OutlinePen = outlinePen; FillSolidBrush = fillSolidBrush; }

        protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            foreach (Feature feature in features)
            {
                canvas.DrawArea(feature.Geometry, OutlinePen, FillSolidBrush);
            }
        }
    }

    public static class AreaStyles
    {
        public static AreaStyle Country1 => new AreaStyle(new GeoPen(GeoColor.FromArgb(255, 144, 128, 96)), new GeoSolidBrush(GeoColor.FromArgb(255, 242, 239, 233)));
        public static AreaStyle Country2 => new AreaStyle(new GeoPen(GeoColor.FromArgb(255, 96, 112, 144)), new GeoSolidBrush(GeoColor.FromArgb(255, 255, 224, 178)));
    }

    public abstract class TextStyle : Style
    {
        public DrawingLevel DrawingLevel;
    }

    public struct ScreenPointF
    {
        internal readonly float X, Y;
        public ScreenPointF(float x, float y) { X = x; Y = y; }
    }

    public class GeoCanvas
    {
        public RectangleShape CurrentWorldExtent;
        public float Width, Height;
        internal readonly StringBuilder Svg = new StringBuilder();

        /// <summary>
        /// drawingLevel is ignored: the text is appended at once, in call order, whereas the
        /// library holds label-level drawing back until the other levels are done.
        /// </summary>
        public void DrawText(string text, GeoFont font, GeoBrush fillBrush, GeoPen haloPen, IEnumerable<ScreenPointF> textPathInScreen, DrawingLevel drawingLevel, float xOffset, float yOffset, float rotateAngle)
        {
            foreach (ScreenPointF point in textPathInScreen)
            {
                Svg.AppendFormat(CultureInfo.InvariantCulture, "<text x=\"{0}\" y=\"{1}\" transform=\"rotate({2} {0} {1})\" font-family=\"{3}\" font-size=\"{4}\" font-weight=\"{5}\" fill=\"{6}\" stroke=\"{7}\" stroke-width=\"{8}\" text-anchor=\"middle\">{9}</text>",
                    point.X + xOffset, point.Y + yOffset, rotateAngle, font.Name, font.Size, font.Style, ((GeoSolidBrush)fillBrush).Color, haloPen.Color, haloPen.Width, HttpUtility.HtmlEncode(text));
            }
        }

        internal void DrawArea(Geometry geometry, GeoPen outlinePen, GeoSolidBrush fillBrush)
        {
            StringBuilder path = new StringBuilder();
            foreach (LineString ring in LinearComponentExtracter.GetLines(geometry))
            {
                path.Append('M');
                foreach (Coordinate coordinate in ring.Coordinates)
                {
                    ScreenPointF point = ExtentHelper.ToScreenCoordinate(CurrentWorldExtent, new PointShape(coordinate.X, coordinate.Y), Width, Height);
                    path.AppendFormat(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##} ", point.X, point.Y);
                }
                path.Append('Z');
            }
            Svg.AppendFormat(CultureInfo.InvariantCulture, "<path d=\"{0}\" fill=\"{1}\" stroke=\"{2}\" stroke-width=\"{3}\" fill-rule=\"evenodd\"/>", path, fillBrush.Color, outlinePen.Color, outlinePen.Width);
        }
    }

    public static class ExtentHelper
    {
        public static ScreenPointF ToScreenCoordinate(RectangleShape worldExtent, PointShape worldPoint, float screenWidth, float screenHeight) =>
            new ScreenPointF((float)((worldPoint.X - worldExtent.Left) / (worldExtent.Right - worldExtent.Left) * screenWidth),
                (float)((worldExtent.Top - worldPoint.Y) / (worldExtent.Top - worldExtent.Bottom) * screenHeight));
    }

    public class BaseShape
    {
        internal readonly Geometry Geometry;
        internal BaseShape(Geometry geometry) { Geometry = geometry; }
    }

    public class PointShape : BaseShape
    {
        public PointShape(double x, double y) : base(new Point(x, y)) { }
        internal double X => ((Point)Geometry).X;
        internal double Y => ((Point)Geometry).Y;
    }

    public class PolygonShape : BaseShape
    {
        public PolygonShape(string wellKnownText) : base(new WKTReader().Read(wellKnownText)) { }
    }

    public class RectangleShape
    {
        internal readonly double Left, Top, Right, Bottom;
        public RectangleShape(double upperLeftX, double upperLeftY, double lowerRightX, double lowerRightY) { Left = upperLeftX; Top = upperLeftY; Right = lowerRightX; Bottom = lowerRightY; }
    }

    public class Feature
    {
        internal readonly Geometry Geometry;
        public readonly Dictionary<string, string> ColumnValues;
        public Feature(BaseShape shape) : this(shape.Geometry, new Dictionary<string, string>()) { }
        internal Feature(Geometry geometry, Dictionary<string, string> columnValues) { Geometry = geometry; ColumnValues = columnValues; }
        public BaseShape GetShape() => Geometry is Point point ? new PointShape(point.X, point.Y) : new BaseShape(Geometry);
    }

    public class ZoomLevelSet
    {
        /// <summary>
        /// Only this level exists, and its ApplyUntilZoomLevel is never read, so its styles apply
        /// at every scale.
        /// </summary>
        public ZoomLevel ZoomLevel01 = new ZoomLevel();
    }

    public class ZoomLevel
    {
        public AreaStyle DefaultAreaStyle;
        public ApplyUntilZoomLevel ApplyUntilZoomLevel;
        public Collection<Style> CustomStyles = new Collection<Style>();

        internal void Draw(IEnumerable<Feature> features, GeoCanvas canvas)
        {
            foreach (Style style in new Style[] { DefaultAreaStyle }.Concat(CustomStyles).Where(s => s != null))
            {
                style.Draw(features, canvas);
            }
        }
    }

    public class FeatureSource
    {
        public Proj4Projection Projection;
    }

    public abstract class FeatureLayer
    {
        public bool IsVisible = true;
        public ZoomLevelSet ZoomLevelSet = new ZoomLevelSet();
        public FeatureSource FeatureSource = new FeatureSource();
        protected abstract IEnumerable<Feature> SourceFeatures { get; }

        public virtual void Open() { }

        public RectangleShape GetBoundingBox()
        {
            Envelope envelope = new Envelope();
            foreach (Feature feature in GetFeatures())
            {
                envelope.ExpandToInclude(feature.Geometry.EnvelopeInternal);
            }
            return new RectangleShape(envelope.MinX, envelope.MaxY, envelope.MaxX, envelope.MinY);
        }

        internal void Draw(GeoCanvas canvas)
        {
            Open();
            ZoomLevelSet.ZoomLevel01.Draw(GetFeatures().ToList(), canvas);
        }

        private IEnumerable<Feature> GetFeatures() =>
            FeatureSource.Projection == null ? SourceFeatures : SourceFeatures.Select(FeatureSource.Projection.ConvertToExternalProjection);
    }

    public class ShapeFileFeatureLayer : FeatureLayer
    {
        private readonly string shapePathFilename;
        private Feature[] features;
        public ShapeFileFeatureLayer(string shapePathFilename) { this.shapePathFilename = shapePathFilename; }
        protected override IEnumerable<Feature> SourceFeatures => features;

        public override void Open()
        {
            if (features == null)
            {
                // Only geometries are read, so ColumnValues stays empty even where the shapefile's
                // dbf holds column values that the library would return.
                features = Shapefile.ReadAllGeometries(shapePathFilename).Select(g => new Feature(g, new Dictionary<string, string>())).ToArray();
            }
        }

        public void Close() { features = null; }
    }

    public class InMemoryFeatureLayer : FeatureLayer
    {
        public Collection<Feature> InternalFeatures = new Collection<Feature>();
        protected override IEnumerable<Feature> SourceFeatures => InternalFeatures;
    }

    public class Proj4Projection : ICoordinateSequenceFilter
    {
        public string InternalProjectionParametersString = GetEpsgParametersString(4326);
        public string ExternalProjectionParametersString = GetEpsgParametersString(4326);
        private MathTransform transform;
        bool ICoordinateSequenceFilter.Done => false;
        bool ICoordinateSequenceFilter.GeometryChanged => true;

        public static string GetEpsgParametersString(int srid) => "+init=EPSG:" + srid;
        public static string GetGoogleMapParametersString() => "+proj=merc +a=6378137 +b=6378137 +lat_ts=0 +lon_0=0 +x_0=0 +y_0=0 +k=1 +units=m +nadgrids=@null +no_defs";

        // This stand-in knows two systems: the spherical mercator and geographic WGS84.
        private static CoordinateSystem ToCoordinateSystem(string parameters) =>
            parameters.Contains("+proj=merc") ? (CoordinateSystem)ProjectedCoordinateSystem.WebMercator : GeographicCoordinateSystem.WGS84;

        public void Open()
        {
            transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(
                ToCoordinateSystem(InternalProjectionParametersString), ToCoordinateSystem(ExternalProjectionParametersString)).MathTransform;
        }

        public RectangleShape ConvertToExternalProjection(RectangleShape rectangle)
        {
            double left = rectangle.Left, top = rectangle.Top, right = rectangle.Right, bottom = rectangle.Bottom;
            transform.Transform(ref left, ref top);
            transform.Transform(ref right, ref bottom);
            return new RectangleShape(left, top, right, bottom);
        }

        internal Feature ConvertToExternalProjection(Feature feature)
        {
            Geometry geometry = feature.Geometry.Copy();
            geometry.Apply(this);
            return new Feature(geometry, feature.ColumnValues);
        }

        void ICoordinateSequenceFilter.Filter(CoordinateSequence sequence, int i)
        {
            double x = sequence.GetX(i), y = sequence.GetY(i);
            transform.Transform(ref x, ref y);
            sequence.SetX(i, x);
            sequence.SetY(i, y);
        }
    }
}
