/*
 * Builds Story components, either from the shipped story assets through Host's scene builder or
 * from small JSON written inline, and drives them with Begin, ContinueFrom and ResetAll. Each test
 * then checks the content, options and variables that come back. Every story object is created
 * inactive and switched on only after its text is in place, since the story is parsed when the
 * object wakes. An Observer hung on the story state records the variable changes the state
 * reports. Each test starts from a fresh GameScene, so no state carries over between tests.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using Teltedor;
using UnityEngine;

namespace Tests
{
    public class StoryTests
    {
        /// <summary>
        /// Keeps only the latest value per variable name, so a test reads the last value a change
        /// reported, not the sequence of changes.
        /// </summary>
        class Observer : IStoryVariableObserver
        {
            public Dictionary<string, object> heard = new Dictionary<string, object>();

            public void OnVariableChanged(string variableName, object value)
            {
                heard[variableName] = value;
            }
        }

        /// <summary>The shipped story, added as Host adds it, on an object then made active (Awake parses it).</summary>
        static Story ShippedStory()
        {
            var obj = Host.SceneBuilder.NewInactive("Game");
            Host.SceneBuilder.AddStory(obj);
            obj.SetActive(true);
            return obj.GetComponent<Story>();
        }

        /// <summary>A story from text written with ' for ", the indexed content one line a definition.</summary>
        static Story StoryFrom(string main, params string[] indexedContent)
        {
            var obj = Host.SceneBuilder.NewInactive("Story");
            var story = obj.AddComponent<Story>();
            // Turning every single quote into a double quote lets the JSON be written inline
            // without escaping, but it also means no text in these stories can hold an apostrophe.
            story.mainJSON = new TextAsset(main.Replace('\'', '"'));
            // Each definition becomes one line, and its position is the index that the main JSON
            // refers to: in the tests below, 'start': 0 points to the first definition and
            // 'double': 2 to the third.
            story.indexedContentText = new TextAsset(string.Join("\n", indexedContent).Replace('\'', '"'));
            // Activation comes only after both assets are assigned; activating earlier would run
            // the parse before there was any text to parse.
            obj.SetActive(true);
            return story;
        }

        [SetUp]
        public void Fresh()
        {
            GameScene.Fresh();
        }

        [Test]
        public void ReadsAJourneyAndChoosesAnOption()
        {
            var story = ShippedStory();
            var observer = new Observer();
            story.state.storyVariableObserver = observer;

            StoryChunk chunk = story.ContinueFrom("journey_london_paris");
            Assert.AreEqual("The journey from London to Paris went on. At Dover a porter dropped one of our trunks into the harbour.", chunk.Content[0]);
            Assert.AreEqual("Attend to Monsieur Fogg", chunk.Options[1].title);

            chunk = story.ContinueFrom(chunk.Options[1].linkPath);
            Assert.AreEqual("I saw to Monsieur Fogg's every need.", chunk.Content[0]);
            Assert.IsNull(chunk.Options);
            // The chosen option set skill to 1, which the observer heard and which the skillcheck
            // knot then reads back as "Capable".
            Assert.AreEqual(1, observer.heard["skill"]);
            Assert.AreEqual("Capable", story.ContinueFrom(":character_levels:skillcheck").Content[0]);
        }

        [Test]
        public void HoldsEveryKnotAndVariableTheGameNames()
        {
            var story = ShippedStory();
            // Story paths begin with ':', and a nested knot is written as ':knot:stitch'.
            var paths = new List<string> { ":character_levels:stylecheck", ":character_levels:skillcheck", ":character_levels:tensioncheck", ":fogg_route_cant_be_bribed", ":bank", ":bank:collect" };
            // The map data names a player knot and a depart knot for each journey, and both must
            // exist in the story. Their names carry no colon, so one is prefixed to each.
            var mapData = JToken.Parse(Resources.Load<TextAsset>("Imported/GameData/mapdata").text);
            foreach (JProperty journey in mapData["journeys"])
            {
                paths.Add(":" + journey.Value["playData"]["player-knot"]);
                paths.Add(":" + journey.Value["playData"]["depart-knot"]);
            }
            foreach (string path in paths)
            {
                StoryChunk chunk = story.ContinueFrom(path);
                Assert.IsNotNull(chunk, path);
                // Requiring a string first means the knot yields text, and not only a
                // heading-style object such as the one the save test finds.
                Assert.IsInstanceOf<string>(chunk.Content[0], path);
            }
            foreach (string variable in new[] { "debt", "final_finances", "DEBUG" })
                Assert.IsNotNull(story.state.GetVariable(variable), variable);
        }

        [Test]
        public void ConditionsBuildingBlocksAndDiverts()
        {
            // Worked layout: x is 1 at top level and 2 in knot 'inner', and Begin starts there.
            // Stitch start is entry 0, other is entry 1, block double is entry 2 and inner's
            // stitch s is entry 3.
            var story = StoryFrom(
                "{'variables': {'x': 1}, 'first': 'inner', 'stitches': {'start': 0, 'other': 1}, 'buildingBlocks': {'double': 2}," +
                " 'knots': {'inner': {'variables': {'x': 2}, 'stitches': {'s': 3}}}}",
                "['A', {'condition': {'GreaterThan': [{'Increment': ['x', 0]}, 1]}, 'then': 'big', 'else': 'small'}," +
                " {'option': 'Shown', 'linkPath': 'other', 'condition': {'Equals': [{'Increment': ['x', 0]}, 2]}}, {'option': 'Hidden', 'linkPath': 'other', 'condition': {'Not': [1]}}]",
                "[{'BuildingBlock': ['double', {'n': {'Increment': ['x', 1]}}]}, ' ', {'divert': 'nowhere'}, 'after']",
                "[{'buildingBlockValue': 'n'}, '!', {'return': {'Multiply': [{'buildingBlockValue': 'n'}, 2]}}]",
                "[{'Increment': ['x', 0]}]");
            var observer = new Observer();
            story.state.storyVariableObserver = observer;

            // A variable declared at two levels takes the inner knot's value.
            story.Begin();
            // Begin enters 'inner', whose stitch s shows x incremented by 0, printed as the string
            // "2".
            Assert.AreEqual("2", story.state.LatestChunk.Content[0]);

            StoryChunk chunk = story.ContinueFrom(":start");
            // With x at 2, GreaterThan(2, 1) holds, so 'big' joins 'A' in one paragraph. Only
            // "Shown" passes its Equals(x, 2) condition; "Hidden" fails because of its Not.
            Assert.AreEqual("Abig", chunk.Content[0]);
            Assert.AreEqual(1, chunk.Options.Count);
            Assert.AreEqual("Shown", chunk.Options[0].title);

            // The block shows its parameter, then the function shows the block's return value; an
            // unknown divert is skipped.
            chunk = story.ContinueFrom(chunk.Options[0].linkPath);
            // Trace of 'other': incrementing x by 1 gives 3, which is passed as n. The block shows
            // "3", then "!", and returns 3 × 2 = 6, which the caller shows. Then comes " ", the
            // unknown divert is skipped, and "after" ends the text.
            Assert.AreEqual("3!6 after", chunk.Content[0]);
            Assert.AreEqual(":other", chunk.exitStitchFullName);
            Assert.AreEqual(3, observer.heard["x"]);
        }

        [Test]
        public void SequencesStopAtTheirLastElementAndCyclesStartAgain()
        {
            // The sequence stays on its last element 'b', while the cycle wraps back to '1', so
            // three reads give a1, b2, b1.
            var story = StoryFrom("{'stitches': {'s': 0}}", "[{'sequence': ['a', 'b']}, {'cycle': ['1', '2']}]");
            var read = new List<object>();
            for (int i = 0; i < 3; i++)
                read.Add(story.ContinueFrom(":s").Content[0]);
            CollectionAssert.AreEqual(new[] { "a1", "b2", "b1" }, read);
        }

        [Test]
        public void SaveAndLoadKeepsContentOptionsAndLogic()
        {
            var story = ShippedStory();
            story.ContinueFrom(":fogg_route_cant_be_bribed");
            story.Begin();
            story.ContinueFrom("borrow");
            // The removal drops the latest chunk but keeps its variable effects, which is why the
            // loaded state below still holds a debt of 1000 while its latest chunk is the opening
            // one.
            story.state.RemoveLastChunkPreservingLogic();
            // Parsing the string form gives a separate token, so loading reads a copy that is not
            // tied to the live state.
            JToken saved = JToken.Parse(story.state.tokenOfData.ToString());

            var loaded = ShippedStory();
            loaded.state.LoadFromToken(saved, loaded);
            StoryChunk chunk = loaded.state.LatestChunk;
            // The first content item of this chunk is a NextHeadingStyle object rather than text.
            Assert.AreEqual("chapter", ((NextHeadingStyle)chunk.Content[0]).styleName);
            Assert.AreEqual(story.state.LatestChunk.Content[1], chunk.Content[1]);
            Assert.AreEqual("set_off", chunk.Options[1].linkPath);
            Assert.AreEqual(1000L, loaded.state.GetVariable("debt"));
            Assert.AreEqual("Money will not hurry this journey along.", loaded.ContinueFrom(":fogg_route_cant_be_bribed").Content[0]);
        }

        [Test]
        public void ResetTellsTheObserverTheNewValues()
        {
            var story = ShippedStory();
            story.ContinueFrom(":attend");
            var observer = new Observer();
            // The observer is attached only after :attend has run, so it hears nothing but the
            // values ResetAll reports.
            story.state.storyVariableObserver = observer;
            story.ResetAll();
            // The reset value arrives as a long.
            Assert.AreEqual(0L, observer.heard["skill"]);
            Assert.AreEqual(0L, story.state.GetVariable("skill"));
        }
    }
}
