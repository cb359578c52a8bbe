using GameData;
using GameResources.Items;
using GameResources.MapData;

/// <summary>
/// Generated English text for the game's views and clues.
/// </summary>
public static partial class TextGen
{
    public enum Capitalise
    {
        No,
        Yes
    }

    /// <summary>
    /// Where the item sells best, e.g. "Worth £2,300 in Berlin"; empty when it has no sale market.
    /// </summary>
    public static string DetailTextForItem(IItem item)
    {
        IMarkets markets = GameData.Static.markets;
        ICityInfo city = markets != null ? markets.SaleMarketForItem(item) : null;
        if (city == null)
            return string.Empty;
        return "Worth " + Money.PriceInPounds(markets.SalePriceOfItemInCity(item, city)) + " in " + city.displayName;
    }

    /// <summary>
    /// What a journey will do to my master's health.
    /// </summary>
    public static string RigoursBodyTextFor(IJourneyInfo journey, bool willDie)
    {
        if (willDie)
            return "The " + journey.routeName + " is too punishing: my master would not survive it.";
        if (journey.isRoughGoing)
            return "The " + journey.routeName + " will be rough going, and hard on my master's health.";
        return "The " + journey.routeName + " will take its toll on my master's health.";
    }

    /// <summary>
    /// Passepartout's suggestion that the departure could be brought forward.
    /// </summary>
    public static string NegotiateSuggestion()
    {
        return "Perhaps they could be persuaded to leave sooner?";
    }

    /// <summary>
    /// How the items we carry could help a bribe on this journey; empty when none would.
    /// </summary>
    public static string NegotiateItemAidTextForJourneyOnDay(IJourneyInfo journey, int day)
    {
        IItems items = GameData.Static.items;
        IItemSet itemSet = items != null ? items.BestItemSetForPurposeOnJourney(ItemPurpose.Bribe, journey) : null;
        if (itemSet == null)
            return string.Empty;

        IItem heldItem = null;
        foreach (IItem item in items.HeldItemsInItemSet(itemSet))
            heldItem = heldItem ?? item;
        if (heldItem == null)
            return string.Empty;

        string[] options = {
            "Our {0} might make them more agreeable.",
            "A gift of {0} could sweeten the deal.",
        };
        return string.Format(options[Utils.Maths.Wrap(day, 0, options.Length)], heldItem.clueDisplayName);
    }
}
