/*
 * Checks the game's text helpers (number words, list joining and picking, calendar phrases, money
 * formatting and the markup parser) by calling them with fixed inputs and asserting the exact
 * strings they return. TestStart runs the checks one after another and calls Succeed at the end. A
 * failed NUnit assertion throws, so the first mismatch stops the run before Succeed. The money
 * checks build their inputs from GameData.MoneyValue.pencePerPound rather than fixed pence totals.
 */
using System.Collections.Generic;

using Testomatic;
using NUnit.Framework;

using GameData;
using GameResources;
using GameResources.Items;

/*****
 * 
 * Tests that we can turn game text markup into parsed version
 * 
 *****/

public class TextGeneration_Test : Test
{
	public TextGeneration_Test()
	{
	}

	/// <summary>
	/// The markup parser is checked first, then numbers and lists, then calendar phrases, then
	/// money. Succeed is reached only when every assertion before it has passed.
	/// </summary>
	protected override void TestStart()
	{
        MarkUpParserTest();

        NumberToWordTest();
        ListCombineTest();
        ListPickTest();
        
        TimeInWordsForHoursTest();
        DepartureTimeDescriptionTest();
        DescribeTimeToDepartureTest();
        NumberOfDaysInWordsTest();
        ApproximateNumberOfDaysInWordsTest();
        ArrivalDayTest();

        PriceInPoundsTest();
        
		Succeed();
	}

    /// <summary>
    /// The expected string depends on the loaded item data as well as on the formatter, so a change
    /// to that item's data can fail this check.
    /// </summary>
    void TestMarketTexts()
    {
        // The try/finally resets the debug flag even when the assertion throws, so a failure does
        // not leave it switched on for later code.
        try
        {
            Utils.UserData.debugTestModeEnabled = true;

            // Items are looked up by string key, so a missing key fails the check before any text
            // is compared.
            var allItems = GameResources.Static.itemData.items;
            
            Assert.AreEqual("Worth £2,300 in Berlin", TextGen.DetailTextForItem(allItems["chateau_yquem"]));
        }
        finally
        {
            Utils.UserData.debugTestModeEnabled = false;
        }
   }

    /// <summary>
    /// Each spelling is compared exactly, so changing a hyphen, a space or the "and" after the
    /// hundreds will fail these checks. Zero is expected to read "no", not "zero".
    /// </summary>
    void NumberToWordTest()
    {
        Assert.AreEqual("no", TextGen.Numbers.WordFromValue(0));
        Assert.AreEqual("one", TextGen.Numbers.WordFromValue(1));
        Assert.AreEqual("nine", TextGen.Numbers.WordFromValue(9));
        Assert.AreEqual("ten", TextGen.Numbers.WordFromValue(10));
        Assert.AreEqual("fifteen", TextGen.Numbers.WordFromValue(15));
        Assert.AreEqual("twenty", TextGen.Numbers.WordFromValue(20));
        Assert.AreEqual("twenty-one", TextGen.Numbers.WordFromValue(21));
        Assert.AreEqual("twenty two", TextGen.Numbers.WordFromValue(22));
        Assert.AreEqual("twenty nine", TextGen.Numbers.WordFromValue(29));
        Assert.AreEqual("ninety five", TextGen.Numbers.WordFromValue(95));
        Assert.AreEqual("ninety nine", TextGen.Numbers.WordFromValue(99));
        Assert.AreEqual("one hundred", TextGen.Numbers.WordFromValue(100));
        Assert.AreEqual("one hundred and one", TextGen.Numbers.WordFromValue(101));
        Assert.AreEqual("one hundred and ten", TextGen.Numbers.WordFromValue(110));
        Assert.AreEqual("two hundred and ninety nine", TextGen.Numbers.WordFromValue(299));
        Assert.AreEqual("three hundred", TextGen.Numbers.WordFromValue(300));
        Assert.AreEqual("nine hundred and ninety nine", TextGen.Numbers.WordFromValue(999));
    }
    
    /// <summary>
    /// The expected output lists the input in reverse order, joins all but the last pair with ", "
    /// and puts the given separator before the final item. For example, five names give four joins,
    /// and only the last one is " and ".
    /// </summary>
    void ListCombineTest()
    {
        string[] strings = { "Bob", "Bill", "Anita", "Terry", "George" };
        var lowerCaseResult = TextGen.Lists.ListStringsFrom(strings, "{0}", " and ", TextGen.Capitalise.No);
        Assert.AreEqual("George, Terry, Anita, Bill and Bob", lowerCaseResult);

        // Capitalise.Yes upper-cases the whole result, including the separator, so " and " comes
        // out as " AND ".
        var upperCaseResult = TextGen.Lists.ListStringsFrom(strings, "{0}", " and ", TextGen.Capitalise.Yes);
        Assert.AreEqual("GEORGE, TERRY, ANITA, BILL AND BOB", upperCaseResult);
    }

    /// <summary>
    /// With four entries and a limit of 6, the assertions fix this mapping. An index of -1 or 0
    /// gives the first entry, 1–2 the second, 3–4 the third, and 5 or more the last. Indexes
    /// outside the range are clamped rather than thrown on.
    /// </summary>
    void ListPickTest()
    {
        string[] strings = { "First", "Second", "Third", "Last" };
        var avoidTime = 6f;

        Assert.AreEqual("First", TextGen.Lists.PickFromList(strings, -1, avoidTime));
        Assert.AreEqual("First", TextGen.Lists.PickFromList(strings, 0, avoidTime));
        Assert.AreEqual("Second", TextGen.Lists.PickFromList(strings, 1, avoidTime));
        Assert.AreEqual("Second", TextGen.Lists.PickFromList(strings, 2, avoidTime));
        Assert.AreEqual("Third", TextGen.Lists.PickFromList(strings, 3, avoidTime));
        Assert.AreEqual("Third", TextGen.Lists.PickFromList(strings, 4, avoidTime));
        Assert.AreEqual("Last", TextGen.Lists.PickFromList(strings, 5, avoidTime));
        Assert.AreEqual("Last", TextGen.Lists.PickFromList(strings, 6, avoidTime));
        Assert.AreEqual("Last", TextGen.Lists.PickFromList(strings, 7, avoidTime));
    }

    /// <summary>
    /// Hours are on a 24-hour clock and come out in 12-hour form. For example, 19 becomes 7 PM.
    /// Minutes are padded to two digits, as in 5:06. Midnight and noon get words instead of digits.
    /// </summary>
    void TimeInWordsForHoursTest()
    {
        Assert.AreEqual("Midnight", TextGen.Calendar.TimeInWordsForHours(0, 0));
        Assert.AreEqual("12 noon", TextGen.Calendar.TimeInWordsForHours(12, 0));
        Assert.AreEqual("5:06 AM", TextGen.Calendar.TimeInWordsForHours(5, 6));
        Assert.AreEqual("7:42 PM", TextGen.Calendar.TimeInWordsForHours(19, 42));
    }

    /// <summary>
    /// The tested points put the boundaries at 12 and 17. Hours below 12 are "morning", 12 to 16
    /// are "afternoon", and 17 to 23 are "evening".
    /// </summary>
    void DepartureTimeDescriptionTest()
    {
        Assert.AreEqual("morning", TextGen.Calendar.DepartureTimeDescription(0));
        Assert.AreEqual("morning", TextGen.Calendar.DepartureTimeDescription(11));
        Assert.AreEqual("afternoon", TextGen.Calendar.DepartureTimeDescription(12));
        Assert.AreEqual("afternoon", TextGen.Calendar.DepartureTimeDescription(14));
        Assert.AreEqual("afternoon", TextGen.Calendar.DepartureTimeDescription(16));
        Assert.AreEqual("evening", TextGen.Calendar.DepartureTimeDescription(17));
        Assert.AreEqual("evening", TextGen.Calendar.DepartureTimeDescription(20));
        Assert.AreEqual("evening", TextGen.Calendar.DepartureTimeDescription(23));
    }

    void DescribeTimeToDepartureTest()
    {
        // Test same day
        Assert.AreEqual("at 7:00 AM", TextGen.Calendar.DescribeTimeToDeparture(0, 7, false, false));
        // The third argument only changes same-day text, turning "at" into "before". The hour is
        // written with minutes, as in 7:00 AM.
        Assert.AreEqual("before 7:00 AM", TextGen.Calendar.DescribeTimeToDeparture(0, 7, true, false));
        Assert.AreEqual("at 7:00 AM", TextGen.Calendar.DescribeTimeToDeparture(0, 7, false, true));
        Assert.AreEqual("before 7:00 AM", TextGen.Calendar.DescribeTimeToDeparture(0, 7, true, true));

        // Test tomorrow day
        Assert.AreEqual("tomorrow", TextGen.Calendar.DescribeTimeToDeparture(1, 7, false, false));
        // A one-day gap reads "tomorrow" whatever the two flags are, and it omits the hour.
        Assert.AreEqual("tomorrow", TextGen.Calendar.DescribeTimeToDeparture(1, 7, true, false));
        Assert.AreEqual("tomorrow", TextGen.Calendar.DescribeTimeToDeparture(1, 7, false, true));
        Assert.AreEqual("tomorrow", TextGen.Calendar.DescribeTimeToDeparture(1, 7, true, true));

        // Test 2 days time
        Assert.AreEqual("in 2 days", TextGen.Calendar.DescribeTimeToDeparture(2, 7, false, false));
        Assert.AreEqual("in 2 days", TextGen.Calendar.DescribeTimeToDeparture(2, 7, true, false));
        // For gaps of two or more days, the fourth argument chooses between digits ("2 days") and
        // words ("two days"). The third argument has no effect here.
        Assert.AreEqual("in two days", TextGen.Calendar.DescribeTimeToDeparture(2, 7, false, true));
        Assert.AreEqual("in two days", TextGen.Calendar.DescribeTimeToDeparture(2, 7, true, true));

        // Test 5 days time
        Assert.AreEqual("in 5 days", TextGen.Calendar.DescribeTimeToDeparture(5, 7, false, false));
        Assert.AreEqual("in 5 days", TextGen.Calendar.DescribeTimeToDeparture(5, 7, true, false));
        Assert.AreEqual("in five days", TextGen.Calendar.DescribeTimeToDeparture(5, 7, false, true));
        Assert.AreEqual("in five days", TextGen.Calendar.DescribeTimeToDeparture(5, 7, true, true));

    }

    void NumberOfDaysInWordsTest()
    {
        Assert.AreEqual("no time", TextGen.Calendar.NumberOfDaysInWords(0));
        // For one day either phrasing is accepted, because the method may return either of them.
        Assert.IsTrue(( new List<string>() { "a single day", "one day" } ).Contains(TextGen.Calendar.NumberOfDaysInWords(1)));
        Assert.AreEqual("two days", TextGen.Calendar.NumberOfDaysInWords(2));
        Assert.AreEqual("twenty days", TextGen.Calendar.NumberOfDaysInWords(20));
        Assert.AreEqual("twenty-three days", TextGen.Calendar.NumberOfDaysInWords(23));
        // Up to 23 the exact count is spelled out. From 24 on, the text becomes the vague "several
        // days".
        Assert.AreEqual("several days", TextGen.Calendar.NumberOfDaysInWords(24));
    }

    /// <summary>
    /// The counts fall into bands: 1 is "a day or so", 2 is "a couple", 3–4 is "three or four", 5–6
    /// is "just under a week", 7–8 is "about a week", 9–10 is "just over a week", 11–13 is "almost
    /// two weeks" and 14 is "about two weeks".
    /// </summary>
    void ApproximateNumberOfDaysInWordsTest()
    {
        Assert.AreEqual("no time", TextGen.Calendar.ApproximateNumberOfDaysInWords(0));
        Assert.AreEqual("a day or so", TextGen.Calendar.ApproximateNumberOfDaysInWords(1));
        Assert.AreEqual("a couple of days", TextGen.Calendar.ApproximateNumberOfDaysInWords(2));
        Assert.AreEqual("three or four days", TextGen.Calendar.ApproximateNumberOfDaysInWords(3));
        Assert.AreEqual("three or four days", TextGen.Calendar.ApproximateNumberOfDaysInWords(4));
        Assert.AreEqual("just under a week", TextGen.Calendar.ApproximateNumberOfDaysInWords(5));
        Assert.AreEqual("just under a week", TextGen.Calendar.ApproximateNumberOfDaysInWords(6));
        Assert.AreEqual("about a week", TextGen.Calendar.ApproximateNumberOfDaysInWords(7));
        Assert.AreEqual("about a week", TextGen.Calendar.ApproximateNumberOfDaysInWords(8));
        Assert.AreEqual("just over a week", TextGen.Calendar.ApproximateNumberOfDaysInWords(9));
        Assert.AreEqual("just over a week", TextGen.Calendar.ApproximateNumberOfDaysInWords(10));
        Assert.AreEqual("almost two weeks", TextGen.Calendar.ApproximateNumberOfDaysInWords(11));
        Assert.AreEqual("almost two weeks", TextGen.Calendar.ApproximateNumberOfDaysInWords(12));
        Assert.AreEqual("almost two weeks", TextGen.Calendar.ApproximateNumberOfDaysInWords(13));
        Assert.AreEqual("about two weeks", TextGen.Calendar.ApproximateNumberOfDaysInWords(14));

        // Larger counts are rounded to whole weeks. For example, 36 days is about 5.1 weeks and
        // reads "about five weeks".
        Assert.AreEqual("about three weeks", TextGen.Calendar.ApproximateNumberOfDaysInWords(21));
        Assert.AreEqual("about five weeks", TextGen.Calendar.ApproximateNumberOfDaysInWords(36));
    }

    /// <summary>
    /// The weekday is the day the trip starts. Two days after Sunday gives Tuesday, and nine days
    /// (a week plus two) gives "next Tuesday".
    /// </summary>
    void ArrivalDayTest()
    {
        Assert.AreEqual("arrives today", TextGen.Calendar.ArrivalDay(0, GameData.Constants.Weekday.Sunday));
        Assert.AreEqual("arrives today", TextGen.Calendar.ArrivalDay(0, GameData.Constants.Weekday.Monday));
        Assert.AreEqual("arrives tomorrow", TextGen.Calendar.ArrivalDay(1, GameData.Constants.Weekday.Sunday));
        Assert.AreEqual("arrives tomorrow", TextGen.Calendar.ArrivalDay(1, GameData.Constants.Weekday.Sunday));
        Assert.AreEqual("arrives Tuesday", TextGen.Calendar.ArrivalDay(2, GameData.Constants.Weekday.Sunday));
        Assert.AreEqual("arrives Wednesday", TextGen.Calendar.ArrivalDay(2, GameData.Constants.Weekday.Monday));
        Assert.AreEqual("arrives next Tuesday", TextGen.Calendar.ArrivalDay(9, GameData.Constants.Weekday.Sunday));
        Assert.AreEqual("arrives next Wednesday", TextGen.Calendar.ArrivalDay(9, GameData.Constants.Weekday.Monday));
        // Beyond the weekday range, the text is a spelled-out day count with no "arrives" prefix.
        Assert.AreEqual("seventeen days", TextGen.Calendar.ArrivalDay(17, GameData.Constants.Weekday.Monday));
    }
    
    void PriceInPoundsTest()
    {
        // The next bits of code relies on there being more than 60 pence per pound.
        Assert.Less(60, GameData.MoneyValue.pencePerPound);

        // Zero reads "none". Amounts below one pound still show £0 followed by the pence.
        Assert.AreEqual("none", TextGen.Money.PriceInPounds(0));
        Assert.AreEqual("£0<color=#808080FF>/20d</color>", TextGen.Money.PriceInPounds(20));
        // Negative amounts use the same text as their absolute value, prefixed with "a debt of".
        Assert.AreEqual("a debt of £0<color=#808080FF>/20d</color>", TextGen.Money.PriceInPounds(-20));
        // When there are no leftover pence, the "/Nd" suffix and its color tag are left out
        // entirely.
        Assert.AreEqual("£1", TextGen.Money.PriceInPounds((int) GameData.MoneyValue.pencePerPound));
        Assert.AreEqual("a debt of £1", TextGen.Money.PriceInPounds(-GameData.MoneyValue.pencePerPound));
        Assert.AreEqual("£1<color=#808080FF>/60d</color>", TextGen.Money.PriceInPounds(GameData.MoneyValue.pencePerPound + 60));
        Assert.AreEqual("a debt of £1<color=#808080FF>/60d</color>", TextGen.Money.PriceInPounds(-GameData.MoneyValue.pencePerPound - 60));
        // Whole pounds are grouped in thousands with commas, as in £1,000 and £1,000,000.
        Assert.AreEqual("£1,000", TextGen.Money.PriceInPounds(1000 * GameData.MoneyValue.pencePerPound));
        Assert.AreEqual("a debt of £1,000", TextGen.Money.PriceInPounds(-1000 * GameData.MoneyValue.pencePerPound));
        Assert.AreEqual("£1,000,000", TextGen.Money.PriceInPounds(1000000 * GameData.MoneyValue.pencePerPound));
    }
    
    /// <summary>
    /// The parser trims leading and trailing whitespace and collapses runs of spaces. A standalone
    /// spaced hyphen is expected to become an em dash, while a hyphen inside a word is left as it
    /// is.
    /// </summary>
    void MarkUpParserTest()
    {
        Assert.AreEqual("En-dash — and em-dash.", TextMarkup.Parse("En-dash - and em-dash."));
        // Straight double and single quotes become curly opening and closing quotes. A space is
        // also added after a closing quote that runs into the next word.
        Assert.AreEqual("“Who knew?” I asked. ‘But really?’", TextMarkup.Parse("    \"Who knew?\"I asked.    'But really?'"));
        // A run of <br> tags collapses into a single newline, and trailing breaks are removed. The
        // space before the first break is kept, giving "one. \n".
        Assert.AreEqual("Line one. \nLine two.", TextMarkup.Parse("  Line one.  <br><br><br><br><br><br> Line two.  <br><br>"));
        Assert.AreEqual("“Who knew?”", TextMarkup.Parse("\"Who knew?\""));
        Assert.AreEqual("‘But really?’", TextMarkup.Parse("'But really?'"));
        // An apostrophe inside a word becomes a right single quote, not an opening quote, so it
        // does not upset the pairing of the outer quotes.
        Assert.AreEqual("‘Don’t you really?’", TextMarkup.Parse("'Don't you really?'"));
        // A missing space after a comma or full stop is added, and extra spaces between words
        // shrink to one.
        Assert.AreEqual("The dog, the cow and the cat. And the wolf.", TextMarkup.Parse("The dog,the cow    and the cat.And the wolf."));
    }
}
