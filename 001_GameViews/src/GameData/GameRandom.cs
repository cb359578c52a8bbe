/*
 * Derives repeatable pseudo-random values from a seed string taken from chapter titles loaded at
 * Awake, and also offers a Poisson-weighted picker that uses a live random draw instead. The seed
 * index is stored in UserData under one key, advanced by StartNewSeed, and can be pinned by
 * debugFixedSeedIndex. Any change to the index clears the cached tweakSeed and raises
 * "GameRandomSeedIndexChanged". The tweak methods hash a caller's string, offset it by the seed's
 * hash and a constant, and map the fraction onto an index, an element or a combination, so the
 * same string and seed always give the same choice.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using static Utils;

namespace GameData
{
    public class GameRandom : MonoBehaviour, IGameRandom
    {
        const string gameSeedNumUserDataLocation = "Game/Random/gameSeedNum";

        #region Internal Vars

        /// <summary>
        /// Caps how many titles StartNewSeed cycles through, even when the list holds more.
        /// </summary>
        const int kMaximumNumberOfSeeds = 8;
        /// <summary>
        /// Constant added to every tweak value before the fraction is taken, which shifts all
        /// seeded choices together.
        /// </summary>
        const float kJonsMagicNumber = 0.479f;

        int _gameSeedNum;
        List<string> _seedTitlesList;
        /// <summary>
        /// Cached hash of the current seed string; 0 means it has not been computed yet.
        /// </summary>
        float _tweakSeed;
        int _seedIndex;
        /// <summary>
        /// -1 means no pinned index; any non-negative value overrides every assignment to
        /// seedIndex.
        /// </summary>
        int _debugFixedSeedIndex = -1;

        #endregion

        #region Public Methods
        public int maximumNumberOfSeeds
        {
            get
            {
                return kMaximumNumberOfSeeds;
            }
        }

        public int debugFixedSeedIndex
        {
            get
            {
                return _debugFixedSeedIndex;
            }
            set
            {
                // Any negative value is normalised to -1, the "off" marker. Setting this does not
                // change seedIndex by itself; it applies on the next assignment.
                if (value >= 0)
                {
                    _debugFixedSeedIndex = value;
                }
                else
                {
                    _debugFixedSeedIndex = -1;
                }
            }
        }

        public int seedIndex
        {

            get
            {
                return _seedIndex;
            }

            set
            {
                // A pinned debug index wins over the requested value, so StartNewSeed cannot move
                // off it.
                var newValue = (debugFixedSeedIndex >= 0) ? debugFixedSeedIndex : value;
                var changed = _seedIndex != newValue;
                _seedIndex = newValue;
                // Only a real change stores the index, drops the cached tweakSeed so it is
                // rehashed from the new seed string, and notifies listeners. Reassigning the same
                // value does nothing.
                if (changed)
                {
                    UserData.WriteInt (gameSeedNumUserDataLocation, _seedIndex);
                    _tweakSeed = 0.0f;

                    DynamicEvent.Raise ("GameRandomSeedIndexChanged");
                }
            }

        }

        public void StartNewSeed()
        {
            // Needs at least one title, since the modulo by numberOfSeeds divides by zero on an
            // empty list. With 10 titles the cycle is capped at 8, so a stored 7 becomes 8 % 8 =
            // 0.
            _gameSeedNum = UserData.ReadInt (gameSeedNumUserDataLocation, 0);
            _gameSeedNum++;
            _gameSeedNum %= numberOfSeeds;
            UserData.WriteInt (gameSeedNumUserDataLocation, _gameSeedNum);

            // Writes the same UserData key again through the setter, which also raises the change
            // event when the index moved.
            seedIndex = _gameSeedNum;

            _tweakSeed = 0.0f;
        }


        /// <summary>
        /// Maps a string to a float in [0, 1]. Weighted character codes are summed modulo
        /// 1,000,000, then passed through sin of the square root. Example: "A" sums to 65, sqrt ≈
        /// 8.06, sin ≈ 0.978, result ≈ 0.989.
        /// </summary>
        public static float Hasher(string str)
        {
            int strLength = str.Length;

            char[] chars = str.ToCharArray ();
            int hashResult = 0;

            int d = 1;
            int e = 1;
            for (int i = 0; i < strLength; i++) 
            {
                hashResult = (hashResult + chars[i]*d*e) % 1000000;
                // d is used as 1, 13, 169 and resets to 1 once it passes 1000, so these weights
                // repeat every three characters.
                d *= 13;
                if (d > 1000)
                {
                    d = 1;
                }
                e *= 3;
                if (d > 1000)
                {
                    e = 1;
                }
            }

            if (GlobalDefines.testHash) 
            {
                Log ("Hash: " + str + " => " + hashResult);
            }
            // sin lies in [-1, 1], so adding 1 and halving lands the result in [0, 1].
            return (Mathf.Sin (Mathf.Sqrt (Mathf.Abs (hashResult))) + 1.0f) / 2.0f;
        }

        public float tweakSeed
        {
            get
            {
                // A hash of exactly 0 looks the same as "not computed", so it is simply recomputed
                // on each read.
                if (_tweakSeed == 0.0f)
                {
                    _tweakSeed = TweakSeedForIndex (seedIndex);
                }
                return _tweakSeed;
            }
        }

        public string currentSeedString
        {
            get
            {
                return SeedStringForIndex(seedIndex);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The smaller of the title count and kMaximumNumberOfSeeds; StartNewSeed wraps at this
        /// value.
        /// </summary>
        int numberOfSeeds { get { return Mathf.Min(seedTitlesList.Count, kMaximumNumberOfSeeds); } }

        #endregion

        #region Private

        float TweakSeedForIndex(int index)
        {
            string seedString = SeedStringForIndex(index);
            Log ("Seed string is currently: " + seedString);
            return Hasher (seedString);
        }

        IList<string> seedTitlesList
        {
            get
            {
                // Handed out read-only so callers cannot alter the loaded titles.
                return _seedTitlesList.AsReadOnly ();
            }
        }

        string SeedStringForIndex(int index)
        {
            // Wraps any index onto the list, so a pinned debug index beyond the title count still
            // yields a title.
            int modIndex = index % seedTitlesList.Count;
            return seedTitlesList[modIndex];
        }

        public float TweakValueForString(string sourceString)
        {
            float stringHash = Hasher (sourceString);
            // The sum lies between 0.479 and about 2.479, and % 1.0 keeps only the fraction.
            // Example: hash 0.6 and tweakSeed 0.3 give 1.379, so the result is 0.379.
            float result = (stringHash + tweakSeed + kJonsMagicNumber) % 1.0f;
            return result;
        }

        public int TweakIndexForArrayWithSeedString(int numElementsInArray, string seedString)
        {
            var tweakVal = TweakValueForString (seedString);
            int result = (int)Mathf.Floor (Maths.Lerp (0.0f, numElementsInArray, tweakVal));
            // Clamps to the last valid index should the scaled value reach numElementsInArray.
            // With a linear Lerp, 5 elements and a tweak of 0.379 give 1.895, which floors to 1.
            result = Mathf.Min (result, numElementsInArray - 1);
            return result;
        }

        public T TweakElementFromArrayWithSeedString<T>(IList<T> array, string seedString)
        {
            // An empty list yields default(T) instead of an index.
            if (array.Count > 0)
            {
                int resultIndex = TweakIndexForArrayWithSeedString (array.Count, seedString);
                return array [resultIndex];
            }
            else
            {
                return default(T);
            }
        }
        /*
         * Chooses a unique combination of numElements elements from sourceArray. 
         * Which combination is chosen is dependent upon the value of the currently seed.
         * The chosen elements are returned in the reverse of the order that they appear in sourceArray.
         */
        public IList<T> CreateBooleanCombinationFromArrayWithSeed<T>(IList<T> sourceArray,
                                                                     int numElementsToChoose,
                                                                     string seedString)
        {
            // When there are no more elements than requested, the same list instance comes back in
            // its original order, not as a reversed copy.
            if (sourceArray.Count <= numElementsToChoose)
            {
                return sourceArray;
            }
            if (numElementsToChoose <= 0)
            {
                return null;
            }

            var result = new List<T>();
            result.Capacity = numElementsToChoose;
            int numTotal = sourceArray.Count;
            // The seeded fraction scales Maths.Combinations(numTotal + 1, numElementsToChoose)
            // into an integer rank that the loop below decodes.
            int tweakedVal 
                = (int)( TweakValueForString(seedString) * Maths.Combinations(numTotal+1, numElementsToChoose));
                        
            int numElementsRemainingToPick = numElementsToChoose;
            // Walks from the last element down. An element is taken when every remaining one is
            // needed, or when its combination count fits in the remaining rank, which is then
            // reduced by that count; each rank therefore decodes to one selection.
            for (int i=numTotal; i>=1; i--)
            {
                int combosForProhibitedOption = Maths.Combinations(i, numElementsRemainingToPick);
                if ((numElementsRemainingToPick >= i) || (combosForProhibitedOption <= tweakedVal))
                {
                    result.Add(sourceArray[i-1]);
                    tweakedVal -= combosForProhibitedOption;
                    numElementsRemainingToPick--;
                }
            }

            return result;
        }

        /*
         * Picks a viable element from an array based upon the pattern of a poisson distribution, where
         * the probabilities are:
         * * 0 rejections: 36.8%
         * * 1 rejection : 36.8%
         * * 2 rejections: 18.3%
         * * 3 rejections: 6.1%
         * ...etc 
         * If no "viable element" can be found, then it returns the last element in the array.
         * @param expectedNumberOfRejections This parameter determines what the expected number of rejections is 
         * to be before a viable element is found. In formal mathmatical terms this is <b>lambda</b> for the
         * poisson distribution pattern. For the default pattern list that generated the example probabilities above
         * this would equal 1.
         */
        public T PickViableElementFromArray<T>(ICollection<T> inputElements, 
                                               float expectedNumberOfRejections = 1.0f)
        {
            return PickViableElementFromArray(inputElements, (element) => true, expectedNumberOfRejections);
        }

        public T PickViableElementFromArray<T>(ICollection<T> inputElements, 
                                               Func<T, bool> includeRule,
                                               float expectedNumberOfRejections = 1.0f)
        {
            return PickViableElementFromArray(inputElements, 
                (element) =>
                {
                    return includeRule(element) ? element : default(T);
                }, 
                expectedNumberOfRejections);
        }

        public U PickViableElementFromArray<T, U>(ICollection<T> inputElements,
                                                  Func<T, U> rule,
                                                  float expectedNumberOfRejections = 1.0f) 
        {
            // Returns the last viable element reached. Elements whose rule result is null are
            // skipped without counting as a rejection.
            float lambda = expectedNumberOfRejections;
            
            U result = default(U);
            float cumlativeProbability = 0.0f;
            // Drawn from Utils.Random rather than the seed, so repeated calls vary. The draw
            // happens even for empty input, which returns default(U).
            float randomNumber = Utils.Random.RandomFloat();
            if (inputElements.Count > 0)
            {
                int numRejections = 0;
                foreach (var element in inputElements)
                {
                    var test = rule(element);
                    
                    if (test != null)
                    {
                        result = test;
                        // Each viable element adds the probability of numRejections rejections.
                        // With lambda 1 and a draw of 0.5, the first viable element adds 0.368,
                        // which is not enough; the second brings the total to 0.736 and is chosen.
                        cumlativeProbability += Maths.PoissonProbabilityForOutcome(numRejections, lambda);
                        if (randomNumber < cumlativeProbability)
                        {
                            break;
                        }
                        else
                        {
                            numRejections++;
                        }
                    }
                }
            }

            return result;
        }


        #endregion

        #region Private

        void Awake () 
        {
            // Titles must load before seedIndex is set, because seed lookups and numberOfSeeds
            // read this list.
            _seedTitlesList = ReadChapterTitles ();
            _gameSeedNum = UserData.ReadInt (gameSeedNumUserDataLocation, 0);
            // _seedIndex starts at 0, so a stored 0 counts as no change: nothing is written and no
            // event is raised.
            seedIndex = _gameSeedNum;
        }

        List<string> ReadChapterTitles()
        {
            // Expects a Resources TextAsset "chaptertitles" holding JSON with a "titles" string
            // array.
            var chapterTitles = Resources.Load<TextAsset>("chaptertitles");
            var data = JSON.Deserialise(chapterTitles.text);
            var titles = data.ChildAsObject<List<string>>("titles");
            return titles;
        }

        #endregion
    }
}
