/*
 * Draws each feature's FlightID value as bold label text at the feature's point, converting that
 * point from the canvas's current world extent to screen pixels. The fill of each label is picked
 * at random from the brushes added to FillBrushes, so every redraw can give a different colour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Design;
using ThinkGeo.MapSuite.Core;

public class BlinkingTextStyle_DR : TextStyle
{
    private Collection<GeoBrush> candidates = new Collection<GeoBrush>();

    protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
    {
        foreach (Feature feature in features)
        {
            canvas.DrawText(feature.ColumnValues["FlightID"].ToString(),
            new GeoFont("Aircraft_b", 40, DrawingFontStyles.Bold), GetFillBrush(), new GeoPen(GeoColor.FromArgb(0, 255, 255, 255)),
            new Collection<ScreenPointF> { ExtentHelper.ToScreenCoordinate(canvas.CurrentWorldExtent, feature.GetShape() as PointShape, canvas.Width, canvas.Height) }, DrawingLevel,
            0, 0, 0);
        }
    }

    /// <summary>
    /// Gets the selection geoBrushes.
    /// </summary>
    /// <value>The selection geoBrushes.</value>
    public Collection<GeoBrush> FillBrushes
    {
        get
        {
            return candidates;
        }
    }

     private GeoBrush GetFillBrush()
       {
            System.Random rnd = new System.Random();
            // Next(n) returns a value from 0 to n-1, so with two brushes i is 0 or 1. At least one
            // brush must be added: with none, Next(0) returns 0 and the indexing throws.
            int i = rnd.Next(candidates.Count);
            return candidates[i];
       }
     
}
