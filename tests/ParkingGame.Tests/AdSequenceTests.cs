/*
 * Checks how AdSequenceReader turns a sequence string into ad entries and which entry GetNextAd
 * serves next. The tests cover priority order, one-time entries, per-day limits kept in
 * PlayerPrefs, and the Empty ad once every entry is used up. Each test builds its own reader after
 * the constructor resets Engine.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AdSequenceTests
{
    public AdSequenceTests()
    {
        Engine.Reset();
    }

    /// <summary>
    /// Serves count ads in a row and returns their names, so a whole serving order can be compared
    /// with one array.
    /// </summary>
    private static string[] Serve(AdSequenceReader reader, int count)
    {
        return Enumerable.Range(0, count).Select(_ => reader.GetNextAd().Name).ToArray();
    }

    [Fact]
    public void SequenceStringIsParsedIntoEntries()
    {
        var reader = new AdSequenceReader();
        // As the asserts read it, "2-" repeats UA twice and "#1" sets priority 1. In the fourth
        // entry, "@menu" sets the location, "*3" leaves Forever false (a bare "*" sets it) and
        // "&UA&YA" gives two alternatives. "%25" sets a share of 0.25, "$" sets AlwaysMoreGames,
        // and "0-NO" adds no entry at all, which makes five.
        reader.LoadAdSequence("2-UA;YA#1;AS@menu*3&UA&YA;EX%25$;0-NO", "B", default(PMSequenceType));

        Assert.Equal(5, reader.Count);
        Assert.Equal("UA;UA;YA;AS;EX", reader.ToString());
        Assert.Equal(1, reader[2].Priority);
        Ad ad = reader[3];
        Assert.Equal("menu", ad.Location);
        Assert.Equal(new[] { "UA", "YA" }, ad.Alternative);
        Assert.False(ad.Forever);
        Assert.Equal(-1, ad.Priority);
        Assert.Equal("B", ad.Variant);
        Assert.Equal(0.25f, reader[4].Percentage);
        Assert.True(reader[4].AlwaysMoreGames);
        Assert.True(new Ad("UA*").Forever);
        Assert.Equal(0, new Ad("UA#").Priority);
    }

    [Fact]
    public void PrioritiesComeFirstAndForcedEntryIsServedOnce()
    {
        var reader = new AdSequenceReader();
        reader.LoadAdSequence("YA#;UA;AS#2;EX#1", "A", default(PMSequenceType));
        // Priority 0 sorts first, then 1 and 2, and entries with no priority (-1) come last.
        reader.SortByPriorities();

        Assert.Equal("YA;EX;AS;UA", reader.ToString());
        Ad forced = reader.GetNextAd();
        forced.AdShowed();
        // The forced entry, once shown, drops out on the next sort. Serving then wraps from UA
        // back to EX, and only the AdShowed call counts as an impression.
        reader.SortByPriorities();

        Assert.Equal("EX;AS;UA", reader.ToString());
        Assert.Equal(new[] { "EX", "AS", "UA", "EX" }, Serve(reader, 4));
        Assert.Equal(1, reader.ImpressionCounter);
    }

    [Fact]
    public void EntryPastItsDailyLimitIsSkippedUntilAnotherDay()
    {
        var reader = new AdSequenceReader();
        reader.LoadAdSequence("UA;AS*1", "A", default(PMSequenceType));

        Assert.Equal("UA", reader.GetNextAd().Name);
        Ad limited = reader.GetNextAd();
        Assert.Equal("AS", limited.Name);
        limited.AdShowed();
        // With AS at its limit of one, serving skips it and gives UA each time.
        Assert.Equal(new[] { "UA", "UA" }, Serve(reader, 2));

        // The entry's stored day (the only one in the prefs) set to another day resets its count.
        int id = Enumerable.Range(0, 100000).First(i => PlayerPrefs.HasKey("PM_SEQ_" + i + "_Y"));
        PlayerPrefs.SetInt("PM_SEQ_" + id + "_Y", 2000);
        Assert.Equal(new[] { "AS", "UA" }, Serve(reader, 2));
    }

    [Fact]
    public void EveryEntryAtItsLimitGivesTheEmptyAd()
    {
        var reader = new AdSequenceReader();
        // Entries with a limit of zero still come out once each here, before the reader falls back
        // to the Empty ad.
        reader.LoadAdSequence("UA*0;YA*0", "A", default(PMSequenceType));
        Assert.Equal(new[] { "UA", "YA" }, Serve(reader, 2));

        Ad empty = reader.GetNextAd();
        Assert.Equal("Empty", empty.Name);
        empty.AdShowed();
        // Showing the Empty ad adds no impression.
        Assert.Equal(0, reader.ImpressionCounter);

        // A lone ";" loads no entries at all, and GetNextAd then hands back an ad that is not
        // active.
        reader.LoadAdSequence(";", "A", default(PMSequenceType));
        Assert.False(reader.GetNextAd().IsActive);
    }
}
