/*
 * Registry of custom journeys keyed by name; Reset empties it.
 */
using System.Collections.Generic;
using GameResources.MapData;

namespace GameData.Journeys
{
	public class CustomJourneyInfos : ICustomJourneyInfos, ICustomJourneyInfosMutable
	{
		public CustomJourneyInfos()
		{

		}

		// IJourneyInfo stole this interface, must cast off now.
		public void AddCustomJourney( IJourneyInfo journey )
		{
		    ICustomJourneyInfo newJourney = (ICustomJourneyInfo) journey;
			// The journey must implement ICustomJourneyInfo; on a name clash nameIndex is raised,
			// so a second Custom A diverted to B becomes Custom A diverted to B(2).
			while ( _customJourneys.ContainsKey( newJourney.name ) )
			{
				// Choose a different name.
				++(newJourney.nameIndex);
			}

			_customJourneys[ newJourney.name ] = (IJourneyInfo) newJourney;
		}

		public IJourneyInfo GetJourneyWithName( string name )
		{
			return this.customJourneys.GetOrDefault( name );
		}
        public IDictionary< string, IJourneyInfo > customJourneys
		{
			get{ return _customJourneys.AsReadOnly(); }
        }

		public void Reset()
		{
			_customJourneys.Clear();
		}

        private IDictionary<string, IJourneyInfo>                   _customJourneys = new Dictionary<string, IJourneyInfo>();
	}
}
