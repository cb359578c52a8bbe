// Tests of the story screens: the intro, the story told in the story view, its large chapter title, and the
// conversations on journeys.
using System.Linq;
using Game.Luggage;
using GameResources.Items;
using GameData;
using GameViews.Converse;
using GameViews.Story;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    public class StoryViewsTests
    {
        /// <summary>
        /// These properties are evaluated on each access, so they always read the objects the
        /// current scene holds.
        /// </summary>
        static Game.Player.IPlayer player { get { return GameData.Static.player; } }
        static IStoryView storyView { get { return GameViews.Static.storyView; } }
        static ConversationView conversationView { get { return (ConversationView)GameViews.Static.converseView; } }
        /// <summary>
        /// The buttons are collected again on every read, which is why the tests re-read this
        /// property after each click that rebuilds the options.
        /// </summary>
        static ConversationOptionButton[] conversationOptions { get { return conversationView.optionsView.optionsContainer.GetComponentsInChildren<ConversationOptionButton>(); } }

        /// <summary>A new trip, its intro played.</summary>
        [SetUp]
        public void NewTrip()
        {
            GameScene.Start();
            Assert.IsTrue(GameViews.Static.introView.isShown);
            // The three extra seconds give the intro time to hide after its own duration ends; the
            // next check also requires its GameObject to be inactive.
            EngineLoop.RunFor(GameData.Static.game.gameController.introTime + 3f);
            Assert.IsFalse(GameViews.Static.introView.isShown);
            Assert.IsFalse(GameObject.Find("GameViews").transform.Find("IntroView").gameObject.activeSelf);
        }

        /// <summary>With the camera on the player, clicks the cloud menu's icon of that kind, as the player would.</summary>
        internal static void ClickIcon(string kind)
        {
            // The camera is focused on the player and then given half a second, so the cloud
            // menu's icons are in place before the lookup.
            GameData.Static.game.globeControls.FocusOnPlayer();
            EngineLoop.RunFor(0.5f);
            // Checking the path first makes a missing icon fail here, with its kind as the
            // message.
            Assert.IsNotNull(GameObject.Find("GameViews/CloudView/IconsCanvas/Icons/" + kind), kind);
            Host.Program.Click("GameViews/CloudView/IconsCanvas/Icons/" + kind);
        }

        static void BeginStory()
        {
            ClickIcon("begin");
            Assert.IsTrue(storyView.isShown);
            Assert.IsTrue(storyView.hasStory);
        }

        static float[] wordAlphas
        {
            // Each CanvasGroup under Contents has an alpha, where 0 is not yet faded in and 1 is
            // fully shown.
            get { return GameObject.Find("GameViews/StoryView/Contents").GetComponentsInChildren<CanvasGroup>().Select(group => group.alpha).ToArray(); }
        }

        [Test]
        public void StoryTextAppearsAChosenOptionContinuesItAndContinueEndsIt()
        {
            BeginStory();
            StringAssert.StartsWith("London, October 1872.", storyView.currentText);
            EngineLoop.RunFor(0.2f);
            // After 0.2 s the first group has begun to show while the last is still at 0, so the
            // text is revealed in order from the start.
            Assert.That(wordAlphas.First(), Is.GreaterThan(0f));
            Assert.That(wordAlphas.Last(), Is.EqualTo(0f));

            EngineLoop.RunFor(5f);
            // The console output of the click is captured, and it must not contain the text
            // "Player clicked".
            StringAssert.DoesNotContain("Player clicked", OverviewAndSettingsTests.Output(() => Host.Program.Click("GameViews/StoryView/Contents/Set off at once")));
            EngineLoop.Step();
            // The chosen option's title and the text it leads to are both appended to the story
            // view's text.
            StringAssert.EndsWith("Set off at once We packed a single bag each and set off for the station.", storyView.currentText);
            // Once a choice is made, the other option's button is gone.
            Assert.IsNull(GameObject.Find("GameViews/StoryView/Contents/Ask the bank for a loan"));

            EngineLoop.RunFor(5f);
            // Clicking Continue ends the story at once, and the view itself hides within the next
            // second.
            Host.Program.Click("GameViews/StoryView/Contents/Continue(Clone)");
            Assert.IsFalse(storyView.hasStory);
            EngineLoop.RunFor(1f);
            Assert.IsFalse(storyView.isShown);
        }

        [Test]
        public void FastStoryShowsTheWholeTextAtOnce()
        {
            // The typed "FastStory" line makes every group fully shown within two frames, instead
            // of after a fade.
            Host.Program.RunLine("FastStory");
            BeginStory();
            EngineLoop.RunFrames(2);
            Assert.That(wordAlphas, Is.All.EqualTo(1f));
        }

        [Test]
        public void TheChapterTitleShowsAsALargeTitle()
        {
            BeginStory();
            Assert.IsTrue(GameViews.Static.largeTitleView.isShown);
            // The large title shows the random seed string as its text.
            Assert.AreEqual(GameData.Static.random.currentSeedString, GameObject.Find("GameViews/LargeTitleView/Title").GetComponent<Text>().text);
            EngineLoop.RunFor(5f);
            Assert.IsFalse(GameViews.Static.largeTitleView.isShown);
        }

        [Test]
        public void AConversationOnAJourneyOffersTopicsLinksAndItemsAndAnswers()
        {
            Host.Program.RunLine("TeleportTo Paris");
            // The first market item with a price above zero is bought into the first suitcase at
            // position (0, 0) and then carried back to London.
            var marketItem = player.marketForCurrentCity.items.First(i => i.price > MoneyValue.zero);
            Assert.IsTrue(player.BuyItemFromMarket(marketItem.item, marketItem.price, player.suitcases[0], new SuitcasePosition(0, 0)));
            Host.Program.RunLine("TeleportTo London");
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            EngineLoop.RunFor(1f);

            ClickIcon("converse");
            Assert.IsTrue(conversationView.isShown);
            Assert.AreEqual("Merchant", conversationView.characterNameText.text);
            var options = conversationOptions;
            // The merchant offers two city topics, the carried item and Goodbye, in that order.
            CollectionAssert.AreEqual(new[] { "Paris", "Bombay", marketItem.item.displayName, "Goodbye" }, options.Select(o => o.GetComponentInChildren<Text>().text));

            Assert.IsTrue(PointerInput.Click(options[0].gameObject));
            EngineLoop.Step();
            Assert.AreEqual("What can you tell me of Paris?", conversationView.playerDialogText.text);
            // After the Paris topic the merchant's line is no longer the opening greeting.
            Assert.AreNotEqual("Good day to you.", conversationView.characterDialogText.text);
            options = conversationOptions;
            // The option list is read again because the topic replaced it; its second entry is now
            // a link to the Paris to Bombay journey.
            Assert.IsInstanceOf<LinkConversationOptionButton>(options[1]);
            Assert.AreEqual("Paris to Bombay", options[1].GetComponentInChildren<Text>().text);

            // In the rebuilt list the third option is the item, as the question about its worth
            // below shows.
            Assert.IsTrue(PointerInput.Click(options[2].gameObject));
            EngineLoop.Step();
            Assert.AreEqual("What would this " + marketItem.item.displayName + " fetch?", conversationView.playerDialogText.text);
            // Once the item has been asked about, no item options are left.
            Assert.IsEmpty(conversationView.optionsView.optionsContainer.GetComponentsInChildren<ItemConversationOptionButton>());
        }

        [Test]
        public void FoggTakesAHealthGivingItemAndGoodbyeEndsHisConversationForTheJourney()
        {
            IItem tonic = GameResources.Static.itemData.items["quinine"];
            player.suitcases[0].AddItem(tonic);
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            EngineLoop.RunFor(1f);
            // Health is set to 60 after boarding, so the expected value after the gift is simply
            // 60 plus the item's boost.
            Host.Program.RunLine("SetHealth 60");

            ClickIcon("fogg");
            Assert.IsTrue(conversationView.isShown);
            CollectionAssert.AreEqual(new[] { tonic.displayName, "Goodbye" }, conversationOptions.Select(o => o.GetComponentInChildren<Text>().text));
            Assert.IsTrue(PointerInput.Click(conversationOptions[0].gameObject));
            EngineLoop.Step();
            Assert.AreEqual(60 + tonic.healthBoostInConversationWithFogg, player.health);

            // Single throws unless exactly one option is left; after the tonic is given, only
            // Goodbye remains.
            Assert.IsTrue(PointerInput.Click(conversationOptions.Single().gameObject));
            EngineLoop.RunFor(2f);
            Assert.IsFalse(conversationView.isShown);
            // After Goodbye, the fogg icon is gone for the rest of the journey.
            Assert.IsNull(GameObject.Find("GameViews/CloudView/IconsCanvas/Icons/fogg"));
        }

        [Test]
        public void FoggIsOfferedOnlyGoodbyeWithoutAHealthGivingItem()
        {
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            EngineLoop.RunFor(1f);
            ClickIcon("fogg");
            // The one option offered is a topic-starter button, the kind Goodbye uses in the lists
            // above.
            Assert.IsInstanceOf<TopicStarterConversationOptionButton>(conversationOptions.Single());
        }

        [Test]
        public void ANumberKeyPicksTheChoiceOfThatNumberOnceItHasFadedIn()
        {
            BeginStory();
            // A number key pressed before the choices have faded in does nothing, so debt stays at
            // 0.
            Input.SimulateKeyPress(KeyCode.Alpha1);
            EngineLoop.Step();
            Assert.AreEqual(0L, GameData.Static.game.story.state.GetVariable("debt"));

            EngineLoop.RunFor(5f);
            // After the fade-in, these two key presses lead to the bank loan: a debt of 1000,
            // money of 5000 pounds and the loan text in the story view.
            Input.SimulateKeyPress(KeyCode.Alpha3);
            EngineLoop.Step();
            Input.SimulateKeyPress(KeyCode.Alpha1);
            EngineLoop.Step();
            Assert.AreEqual(1000L, GameData.Static.game.story.state.GetVariable("debt"));
            Assert.AreEqual(MoneyValue.ForPounds(5000L), player.money);
            StringAssert.Contains("Ask the bank for a loan The bank lent us a thousand pounds", storyView.currentText);
        }

        [Test]
        public void AConversationLeftOpenEndsWithTheJourney()
        {
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            EngineLoop.RunFor(1f);
            ClickIcon("converse");
            // The journey ends when the player reaches a city; the wait gives up after 200
            // seconds.
            PlayerTests.RunUntil(() => player.currentCity != null, 200f);
            EngineLoop.RunFor(1f);
            Assert.IsFalse(conversationView.isShown);
        }

        [Test]
        public void ATopicTalkedThroughIsNotOfferedAgain()
        {
            PlayerTests.Board(PlayerTests.Journey("London", "Paris"));
            EngineLoop.RunFor(1f);
            ClickIcon("converse");
            Assert.AreEqual("Good day to you.", conversationView.characterDialogText.text);
            // Key 1 picks the first topic, Paris.
            Input.SimulateKeyPress(KeyCode.Alpha1);
            EngineLoop.Step();
            Assert.AreEqual("What can you tell me of Paris?", conversationView.playerDialogText.text);
            EngineLoop.Step();
            // Goodbye is the last option in the list.
            var goodbye = conversationOptions.Last();
            Assert.IsTrue(PointerInput.Click(goodbye.gameObject));
            EngineLoop.RunFor(1f);
            Assert.IsFalse(conversationView.isShown);

            ClickIcon("converse");
            EngineLoop.Step();
            // On a second visit the merchant greets the player differently, and Paris is no longer
            // among the offered topics.
            Assert.AreEqual("We meet again.", conversationView.characterDialogText.text);
            var topics = conversationView.optionsView.optionsContainer.GetComponentsInChildren<TopicStarterConversationOptionButton>();
            CollectionAssert.AreEqual(new[] { "Bombay", "Goodbye" }, topics.Select(t => t.conversationTopic.displayName));
        }
    }
}
