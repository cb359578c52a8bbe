/*
 * Describes one selectable conversation entry: a subject string, a category and, for NPC
 * exchanges, PPline, an NPC reply, a stat-boost flag and follow-up responses. Instances come from
 * the static factory methods, which set subject and category through the private constructor and
 * fill the rest with object initializers using the private setters; the public empty constructor
 * serves Json.NET. Equality and hashing use a key built from subject, category number and NPC
 * reply, so equal topics collapse in HashSets such as those in ConversationHistory. City topics
 * look up their city by subject through Static.mapData.
 */
using UnityEngine;
using GameResources;
using GameResources.MapData;
using GameResources.Conversation;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Game.Conversation {
	[JsonObject(MemberSerialization.OptIn)]
	public class ConversationTopic : IEquatable<ConversationTopic>
	{
		public enum CategoryType {
			City,
			Goodbye,
			FoggConversation,
			NPCRemark,
			NPCResponse,
		}

		[JsonProperty] string _subject;
		[JsonProperty] string _PPline;
		[JsonProperty] string _NPCreply;
		[JsonProperty] CategoryType _categoryType;
		[JsonProperty] bool _statBoost;
		[JsonProperty] IList<ConversationTopic> _responses;
		
		// EMPTY, this object needs to be constructed by JSON, call the factory methods instead.
		public ConversationTopic() {}
		
		// PRIVATE, this object should be constructed via one of the factory methods.
		ConversationTopic(string subject, CategoryType categoryType){
			_subject = subject;
			_categoryType = categoryType;
		}
		
		#region factory methods
		
		public static ConversationTopic MakeCityTopicAboutCity(ICityInfo city){
			return new ConversationTopic(city.name, CategoryType.City);
		}
		
		public static ConversationTopic GoodbyeTopicWithText(string goodbyeText){
			return new ConversationTopic(goodbyeText, CategoryType.Goodbye);
		}
		
		public static ConversationTopic FoggTopicWithSubject(string subject){
			return new ConversationTopic(subject, CategoryType.FoggConversation);			
		}
		
		/// <summary>
		/// The subject is fixed to "...", so remarks differ in the comparison key only through
		/// remarkText, stored as NPCreply.
		/// </summary>
		public static ConversationTopic ConversationCategoryNPCRemark(string remarkText, IList<ConversationTopic> responses){
			return new ConversationTopic("...", CategoryType.NPCRemark) { 
			   NPCreply = remarkText,
			   responses = responses,
			};
		}
		
		/// <summary>
		/// reply becomes the subject, so it is the text displayName returns for a response.
		/// </summary>
		public static ConversationTopic ResponseToNPC(string reply, string PPline, string NPCreply, bool winStatBoost){
			return new ConversationTopic(reply, CategoryType.NPCResponse) { 
				PPline = PPline,
				NPCreply = NPCreply,
				statBoost = winStatBoost
			};
		}
		#endregion factory methods

		public string subject {
			get { return _subject; }
		}

		/// <summary>
		/// City topics show the resolved city's displayName; every other category shows the raw
		/// subject.
		/// </summary>
		public string displayName {
			get {
				string displayName;
				if (city != null) {
					displayName = city.displayName;
				} else {
					displayName = subject;
				}
				return displayName;
			}
		}
		
		public CategoryType categoryType {
			get { return _categoryType; }
		}
		
		/// <summary>
		/// Only City topics resolve a city, using subject as the key into Static.mapData.cities;
		/// other categories return null. The lookup runs again on each access.
		/// </summary>
		public ICityInfo city {
			get {
				switch (categoryType) {
				case (CategoryType.City):
					return Static.mapData.cities[subject];
				}
				return null;
			}
		}
		
		public bool statBoost {
			get { return _statBoost; }
			private set { _statBoost = value; }
		}

		public string PPline {
			get { return _PPline; }
			private set { _PPline = value; }
		}

		public string NPCreply {
			get { return _NPCreply; }
			private set { _NPCreply = value; }
		}
		
		public IList<ConversationTopic> responses {
			get { return _responses; }
			private set { _responses = value; }
		}
		
		bool isNPCRemark { 
			get { return categoryType == CategoryType.NPCRemark || categoryType == CategoryType.NPCResponse; }
		}

		// IEquatable used in HashSet
		
		public override bool Equals(object obj) {
			// Anything other than a ConversationTopic is unequal; topics go to the typed
			// comparison.
			if (obj is ConversationTopic){
				return Equals((ConversationTopic)obj);
			} else {
				return false;
			}
		} 
		
		public bool Equals(ConversationTopic other) {	
			return other.GenerateNameForComparison() == this.GenerateNameForComparison();
		}
		
		public override int GetHashCode() {
			return GenerateNameForComparison().GetHashCode();
		}
		
		string GenerateNameForComparison() {
			// Example: a City topic with subject "Dock" and no reply gives "Dock0", and an
			// NPCResponse with subject "Yes" and reply "Good" gives "Yes4Good". responses, PPline
			// and statBoost take no part in equality.
			return _subject + ((int)_categoryType).ToString() + (_NPCreply != null ? _NPCreply : string.Empty);
		}
		
	}
}
