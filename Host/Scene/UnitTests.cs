// Host: the unit-test scene: one object per test component that needs nothing of the game.
using System;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        static partial void BuildUnitTests(GameObject root)
        {
            var tests = new Type[]
            {
                typeof(Time_Tests), typeof(Save_Tests), typeof(UserDataUtils_Tests), typeof(Random_Tests),
                typeof(Transform3_Tests), typeof(FloatFeedSmoother_Tests), typeof(Vector2Utils_Tests), typeof(TextGeneration_Test),
            };
            foreach (var test in tests)
            {
                NewChild(root, test.Name).AddComponent(test);
            }
        }
    }
}
