// Speaks HTTP to the site as site.sh starts it, at SITE_URL.
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Requests the site's pages over HTTP and pulls the SVG area paths and text labels out of the
/// returned markup with regular expressions, then checks them against counts taken from the
/// App_Data files. The number of country paths is compared with the record count in the countries
/// dbf header. The Aircraft tests send ASP.NET AJAX partial postbacks that reuse the first page's
/// view state, so the same HttpClient, with its session cookie, continues one map from request to
/// request. A fresh client starts a new session instead.
/// </summary>
public class SiteTests
{
    static readonly string Site = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
    static readonly string AppData = AppContext.BaseDirectory + "../../../../../src/WebApplication_AircraftBlink/App_Data/";
    /// <summary>
    /// A dBase header stores its record count as a 32-bit integer at byte offset 4, and each record
    /// is expected to become one path.
    /// </summary>
    static readonly int CountryCount = BitConverter.ToInt32(File.ReadAllBytes(AppData + "Countries02.dbf"), 4);
    const string Country1 = "rgba(242,239,233,1)", Country2 = "rgba(255,224,178,1)", White = "rgba(255,255,255,1)";

    // The screen points of each path filled with one colour.
    static List<double[]> Paths(string html, string fill) =>
        Regex.Matches(html, "<path d=\"([^\"]*)\" fill=\"" + Regex.Escape(fill) + "\"")
            .Select(m => m.Groups[1].Value.Split(' ', ',', 'M', 'Z').Where(s => s != "").Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray()).ToList();

    static void AssertInsideMap(double[] path)
    {
        // Even indices hold x and odd indices hold y, checked against an 800 by 450 screen.
        for (int i = 0; i < path.Length; i += 2)
        {
            Assert.InRange(path[i], 0, 800);
            Assert.InRange(path[i + 1], 0, 450);
        }
    }

    static MatchCollection Labels(string html) => Regex.Matches(html, "<text [^>]*fill=\"([^\"]*)\"[^>]*>([^<]*)</text>");

    static async Task<string> Tick(HttpClient client, string page)
    {
        // These fields imitate a ScriptManager asynchronous postback raised by markerOverlay
        // inside UpdatePanel3. The view state always comes from the page that is passed in.
        Dictionary<string, string> form = new() { ["ScriptManager1"] = "UpdatePanel3|markerOverlay", ["__EVENTTARGET"] = "markerOverlay", ["__ASYNCPOST"] = "true",
            ["__VIEWSTATE"] = Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value };
        HttpRequestMessage request = new(HttpMethod.Post, Site + "/Aircraft.aspx") { Content = new FormUrlEncodedContent(form) };
        // This header asks for a delta reply that carries only the updated panels.
        request.Headers.Add("X-MicrosoftAjax", "Delta=true");
        string delta = await (await client.SendAsync(request)).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
        Assert.Contains("|updatePanel|UpdatePanel3|", delta);
        return delta;
    }

    [Fact]
    public async Task WebForm1DrawsEachCountryInCountry1InsideTheMap()
    {
        string html = await new HttpClient().GetStringAsync(Site + "/WebForm1.aspx");
        List<double[]> countries = Paths(html, Country1);
        Assert.Equal(CountryCount, countries.Count);
        Assert.Empty(Paths(html, Country2));
        countries.ForEach(AssertInsideMap);
    }

    [Fact]
    public async Task WebForm2DrawsTheCountriesAndThePolygonTwiceInsideTheMap()
    {
        string html = await new HttpClient().GetStringAsync(Site + "/WebForm2.aspx");
        Assert.Equal(CountryCount, Paths(html, White).Count);
        List<double[]> polygons = Paths(html, Country1);
        Assert.Equal(2, polygons.Count);
        Assert.Equal(polygons[0], polygons[1]);
        // A spread of more than 100 screen units shows that the polygon was not squeezed to a
        // point.
        Assert.True(polygons[0].Max() - polygons[0].Min() > 100);
        AssertInsideMap(polygons[0]);
    }

    [Fact]
    public async Task AircraftLabelsEachFlightAndBlinksOnEachTick()
    {
        string[] flights = File.ReadAllLines(AppData + "Aircraft.csv").Select(line => line.Split(',')[0]).ToArray();
        HttpClient client = new();
        string html = await client.GetStringAsync(Site + "/Aircraft.aspx");
        Assert.Equal(CountryCount, Paths(html, White).Count);
        Assert.Equal(flights, Labels(html).Select(m => m.Groups[2].Value));
        Assert.All(Labels(html), m => Assert.Contains(m.Groups[1].Value, new[] { "rgba(220,20,60,1)", "rgba(25,25,112,1)" }));

        string[] ticks = { await Tick(client, html), await Tick(client, html) };
        Assert.All(ticks, tick => Assert.Equal(CountryCount, Paths(tick, White).Count));
        // One tick shows every label and the other shows none. Sorting the counts lets the test
        // pass whichever of the two ticks comes first.
        Assert.Equal(new[] { 0, flights.Length }, ticks.Select(tick => Labels(tick).Count).Order());
    }

    [Fact]
    public async Task AircraftTickInANewSessionDrawsNoLabel()
    {
        string html = await new HttpClient().GetStringAsync(Site + "/Aircraft.aspx");
        // The new client has no session cookie, so the postback finds no earlier map to continue
        // and draws no label.
        Assert.Empty(Labels(await Tick(new HttpClient(), html)));
    }
}
