/*
 * Tests run the player with the argument "tmi", in their own temporary folder. With no second
 * argument the player loads the shipped records file, and with a path it loads the file at that
 * path. Each test feeds the player typed commands such as tap, type, swipe and show. It then
 * checks the printed screens, using the row paths, where "#n" is the row's place on the page. From
 * those screens the tests check paging, search, saving by swipe, the description screen, the log
 * screen and the About links.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// The record list, on the shipped records file or on one of 250 records made for the test.
/// </summary>
public sealed class RecordListTests {
    private const string kRows = "MainMenuView/List/Content/Row(Clone)";

    /// <summary>
    /// xUnit makes a new instance for each test, so each test has a fresh working folder, and the
    /// PlayerPrefs.json written there never carries over from another test.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Titles are zero-padded to three digits, as in "Record 007". Because of that, a substring
    /// search such as "record 12" matches only Record 120 to 129, and not Record 012 or Record 112.
    /// Each call rewrites the same file.
    /// </summary>
    private string Records() {
        var path = Path.Combine(_folder, "records.json");
        var records = Enumerable.Range(1, 250).Select(i => new { Title = $"Record {i:000}", Description = $"Text {i}" });
        File.WriteAllText(path, JsonSerializer.Serialize(new { Records = records }));
        return path;
    }

    private string[] Run(string commands) => Play.Screens(Play.Run(_folder, commands, "tmi", Records()));

    [Fact]
    public void StartShowsPageOneOfTheShippedRecords() {
        var screen = Play.Run(_folder, "show\n", "tmi");

        // Page one shows eight rows and no Next button.
        Assert.Equal(8, Play.Titles(screen).Length);
        Assert.Contains(kRows + "#0/Title: \"First aid kit\"\n" + kRows + "#0/Description: \"Bandages", screen);
        Assert.Contains("MainMenuView/Page: \"1\"", screen);
        Assert.DoesNotContain("Next", screen);
    }

    [Fact]
    public void NextAndPreviousMovePagesOf120AndShowOnlyWhereThereIsOne() {
        // The 250 records split into pages of 120, 120 and 10. Prev is missing only on page 1, and
        // Next only on the last page.
        var screens = Run("show\ntap MainMenuView/Next\nshow\ntap MainMenuView/Next\nshow\ntap MainMenuView/Prev\nshow\n");

        Assert.Equal(new[] { 120, 120, 10, 120 }, screens.Select(x => Play.Titles(x).Length));
        Assert.Equal(new[] { "Record 001", "Record 121", "Record 241", "Record 121" }, screens.Select(x => Play.Titles(x)[0]));
        // This takes the text between the quotes after "Page: ", up to the end of that line.
        Assert.Equal(new[] { "\"1\"", "\"2\"", "\"3\"", "\"2\"" }, screens.Select(x => x.Split("MainMenuView/Page: ")[1].Split('\n')[0]));
        Assert.Equal(new[] { true, true, false, true }, screens.Select(x => x.Contains("MainMenuView/Next")));
        Assert.Equal(new[] { false, true, true, true }, screens.Select(x => x.Contains("MainMenuView/Prev")));
    }

    [Fact]
    public void SearchFiltersTitlesIgnoringCaseFromPageOneAndEmptyingGoesBackToAll() {
        // The search starts from page 2, yet its results start from page 1, and case is ignored.
        // "cord" matches all 250 records, so only the first 120 show, and Next is there. An empty
        // search lists every record again from Record 001.
        var screens = Run("tap MainMenuView/Next\ntype MainMenuView/Search rECord 12\nshow\ntype MainMenuView/Search cord\nshow\n"
            + "type MainMenuView/Search\nshow\n");

        Assert.Equal(Enumerable.Range(120, 10).Select(i => $"Record {i}"), Play.Titles(screens[0]));
        Assert.Contains("MainMenuView/Page: \"1\"", screens[0]);
        Assert.Equal(120, Play.Titles(screens[1]).Length);
        Assert.Contains("MainMenuView/Next", screens[1]);
        Assert.Equal("Record 001", Play.Titles(screens[2])[0]);
        Assert.Contains("MainMenuView/Page: \"1\"", screens[2]);

        var untitled = Path.Combine(_folder, "untitled.json");
        // A record with no Title can't match the search, and it doesn't stop the search. "ab"
        // finds only Cable.
        File.WriteAllText(untitled, "{\"Records\":[{\"Description\":\"d\"},{\"Title\":\"Cable\"},{\"Title\":\"Rope\"}]}");
        Assert.Equal(new[] { "Cable" }, Play.Titles(Play.Run(_folder, "type MainMenuView/Search ab\nshow\n", "tmi", untitled)));
    }

    [Fact]
    public void SwipeSavesTheRecordOnceAndItStaysTintedAcrossPagesAndSearches() {
        // Row #1 on page 1 is Record 002. It stays tinted after moving to page 2 and back. A
        // second swipe doesn't add it twice, so the log holds it once. With the search "record
        // 00", Record 002 is still row #1 and still tinted.
        var screens = Run("swipe " + kRows + "#1\nshow\ntap MainMenuView/Next\ntap MainMenuView/Prev\nswipe " + kRows + "#1\nshow\n"
            + "type MainMenuView/Search record 00\nshow\ntap MainMenuView/Log\nshow\n");
        // After the search "record 01", row #1 is Record 011. The swipe given 10 -20 leaves it
        // untinted, and Record 002 is filtered out, so no row is tinted.
        var scrolled = Run("swipe " + kRows + "#1\ntype MainMenuView/Search record 01\nswipe " + kRows + "#1 10 -20\nshow\n")[0];

        Assert.Contains(kRows + "#1: [tinted]", screens[0]);
        Assert.DoesNotContain(kRows + "#0: [tinted]", screens[0]);
        Assert.Contains(kRows + "#1: [tinted]", screens[1]);
        Assert.Contains(kRows + "#1: [tinted]\n" + kRows + "#1/Title: \"Record 002\"", screens[2]);
        Assert.Equal(new[] { "Record 002" }, Play.Titles(screens[3], "LogView"));
        Assert.DoesNotContain("[tinted]", scrolled);
    }

    [Fact]
    public void TappingARowShowsItsDescriptionWithStoreAndBack() {
        // Row #2 is the third record. Store opens the app site, and Back closes the description
        // screen.
        var output = Play.Run(_folder, "tap " + kRows + "#2\nshow\ntap DescriptionView/Store\ntap DescriptionView/Back\nshow\n", "tmi", Records());
        var screens = Play.Screens(output);

        Assert.Contains("DescriptionView/Title: \"Record 003\"\nDescriptionView/Description: \"Text 3\"", screens[0]);
        Assert.Contains("OpenURL http://app-site.example/", output);
        Assert.DoesNotContain("DescriptionView", screens[1]);
    }

    [Fact]
    public void LogScreenPagesSavedRecordsReadsCopiesAndClears() {
        // All 51 swipes hit page 1, which has 120 rows, so Record 001 to 051 are saved. The log
        // shows them 50 to a page, so page 2 holds only Record 051. With one row there, its path
        // has no "#n".
        var swipes = string.Concat(Enumerable.Range(0, 51).Select(i => $"swipe {kRows}#{i}\n"));
        var output = Play.Run(_folder, swipes + "tap MainMenuView/Log\nshow\ntap LogView/Next\nshow\n"
            + "tap LogView/List/Content/Row(Clone)\nshow\ntap DescriptionView/Back\ntap LogView/Copy\n"
            + "tap LogView/Clear\nshow\ntap LogView/Copy\ntap LogView/Back\nshow\n", "tmi", Records());
        var screens = Play.Screens(output);

        Assert.DoesNotContain("MainMenuView", screens[0]);
        Assert.Equal(Enumerable.Range(1, 50).Select(i => $"Record {i:000}"), Play.Titles(screens[0], "LogView"));
        Assert.Contains("LogView/Next", screens[0]);
        Assert.DoesNotContain("LogView/Prev", screens[0]);
        Assert.Equal(new[] { "Record 051" }, Play.Titles(screens[1], "LogView"));
        Assert.Contains("LogView/Prev", screens[1]);
        Assert.Contains("DescriptionView/Title: \"Record 051\"", screens[2]);
        // Only the first Copy writes the clipboard, since the Copy after Clear writes nothing.
        // Each entry is formatted as "Title \n\n Description \n -----\n".
        Assert.Single(output.Split("Clipboard:").Skip(1));
        Assert.Contains("Clipboard:\nRecord 001 \n\n Text 1 \n -----\nRecord 002 \n\n Text 2 \n -----\n", output);
        Assert.Empty(Play.Titles(screens[3], "LogView"));
        Assert.Contains(kRows + "#0/Title: \"Record 001\"", screens[4]);
    }

    [Fact]
    public void AboutLinksOpenTheirUrlsAndBackClosesIt() {
        // In the TMPro stub a tap's x is a character index among the shown characters. These six
        // indexes each fall inside a different link, in the order the URLs are asserted below.
        var output = Play.Run(_folder, "tap MainMenuView/About\nshow\n" + string.Concat(new[] { 1, 22, 41, 54, 68, 79 }.Select(x => $"tap AboutView/Text {x}\n"))
            + "tap AboutView/Back\nshow\n", "tmi");
        var screens = Play.Screens(output);

        Assert.Contains("AboutView/Text: \"Stand with Ukraine", screens[0]);
        Assert.Equal(new[] { "https://standwithukraine.live/", "https://bank.gov.ua/en/about/support-the-armed-forces/",
                "http://app-site.example/volonters.html", "http://app-site.example/app-station.html", "http://app-site.example/app-info.html",
                "http://app-site.example/" },
            output.Split('\n').Where(x => x.StartsWith("OpenURL ")).Select(x => x.Substring(8)));
        Assert.DoesNotContain("AboutView", screens[1]);
    }
}
