/*
 * Holds the wording and health modifier for one journey condition, read from a JSON entry whose
 * key is passed in as the condition name.
 */
using Newtonsoft.Json.Linq;
using static Utils;

namespace GameResources.MapData
{
    internal class JourneyTypeInfo : IJourneyTypeInfo
    {
        private string _condition;
        private string _journeyAdjective;
        private string _descriptiveAdjective;
        public string _descriptiveNoun;
        public bool _singularArticle;
        private int _healthMod;

        public JourneyTypeInfo(string condition, JToken journeyTypeData)
        {
            _condition = condition;
            // "journeyAdjective", "descriptiveAdjective" and "health-mod" are read with the
            // indexer and ToObject, so each must be present. The noun and the article flag are
            // read through ChildAsObject instead.
            _journeyAdjective = journeyTypeData["journeyAdjective"].ToObject<string>();
            _descriptiveAdjective = journeyTypeData["descriptiveAdjective"].ToObject<string>();
            _descriptiveNoun = journeyTypeData.ChildAsObject<string>("descriptiveNoun");
            _singularArticle = journeyTypeData.ChildAsObject<bool>("singularArticle");
            _healthMod = journeyTypeData["health-mod"].ToObject<int>();
        }

        /*
         * IJourneyTypeInfo implementation
         */
        public string condition { get { return _condition; } }
        public string journeyAdjective { get { return _journeyAdjective; } }
        public string descriptiveAdjective { get { return _descriptiveAdjective; } }
        public string descriptiveNoun { get { return _descriptiveNoun; } }
        public bool singularArticle { get { return _singularArticle; } }
        /// <summary>
        /// MapData keeps these objects keyed by condition and hands them out through
        /// JourneyTypeForCondition.
        /// </summary>
        public int healthMod { get { return _healthMod; } }
    }
}
