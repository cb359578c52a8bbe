// Tests of a whole trip played through Host's typed lines and clicks, as the walkthrough plays it.
using System;
using System.IO;
using Game.Player;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class TripTests
    {
        const string kIcons = "GameViews/CloudView/IconsCanvas/Icons/";
        const string kCities = "GameViews/GlobeView/UICanvas/";

        static IPlayer player { get { return GameData.Static.player; } }

        static void Type(string line)
        {
            // RunLine reports whether the typed line was accepted. Every line is followed by a
            // second of engine time, so its effects settle before the next step.
            Assert.IsTrue(Host.Program.RunLine(line), line);
            EngineLoop.RunFor(1f);
        }

        /// <summary>Passes the days, as the walkthrough waits, until the condition holds.</summary>
        static void PassDaysUntil(Func<bool> condition)
        {
            // The loop passes at most 14 days, each one to the following day, and the assert after
            // it fails if the condition still does not hold.
            for (int i = 0; i < 14 && !condition(); i++)
                Type("PassTimeToDay " + (player.dayNumber + 1));
            Assert.IsTrue(condition());
        }

        /// <summary>From the small hours of a departure day: the menu's depart, then GO.</summary>
        static void Depart()
        {
            // Two Space presses, then the menu's depart icon, then the Go button.
            Type("key Space");
            Type("key Space");
            Type("click " + kIcons + "depart");
            Type("click GameViews/DepartureView/DepartureViewCanvas/DepartureView/ExtraContents/Go Button");
            Assert.AreEqual(PlayerState.Travelling, player.state);
        }

        [Test]
        public void AShortTripToLisbonAndBackEndsWithTheOverviewAndNoException()
        {
            var log = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured so the whole run can be searched for exceptions. The
            // finally block puts the old writer back even when an assertion fails.
            Console.SetOut(log);
            try
            {
                FlowTests.StartTrip();
                Type("click " + kCities + "London Text");
                Type("click " + kIcons + "pack");
                Type("click GameViews/MarketAndLuggageView/MarketAndLuggageView/MarketAndLuggageCanvas/MarketAndLuggage/CloseButton");
                Type("PassTimeToDay 2");
                Type("click " + kCities + "Lisbon Text");
                Depart();
                Assert.AreEqual("Lisbon", player.activeJourney.destinationCity.name);

                PassDaysUntil(() => player.currentCity != null);
                Assert.AreEqual("Lisbon", player.currentCity.name);
                // In Lisbon the test waits until a journey can be left at once, then departs on it
                // and waits again to arrive.
                PassDaysUntil(() => player.journeysAvailableToLeaveNow.Count > 0);
                Depart();
                PassDaysUntil(() => player.currentCity != null);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.IsTrue(player.backInLondon);
            Assert.IsTrue(GameViews.Static.overviewView.isShown);
            // No exception text may appear anywhere in the captured output of the trip.
            StringAssert.DoesNotContain("Exception", log.ToString());
        }
    }
}
