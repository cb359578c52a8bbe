/*
 * Represents a link from one conversation topic to another, or a single topic when no target is
 * given, together with a known-journey flag, and is serialized with Json.NET. The factory stores
 * one or two topics in a list. The source is read from index 0, and the target falls back to the
 * source when only one topic is stored. Equality and hashing compare a text key built only from
 * the topic subjects, so equal links collapse in HashSets.
 */
using UnityEngine;
using GameResources;
using GameResources.MapData;
using GameResources.Conversation;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace Game.Conversation {
	[JsonObject(MemberSerialization.OptIn)]
	public class ConverseLink : IEquatable<ConverseLink>
	{

		[JsonProperty] List<ConversationTopic> _conversationTopics;
		[JsonProperty] bool _knownJourney;

		public ConverseLink(){}
		
		public static ConverseLink CreateLinkBetweenConversationTopics(ConversationTopic sourceTopic, ConversationTopic targetTopic, bool journeyKnown){
			var link = new ConverseLink();
			link._knownJourney = journeyKnown;
			// A null target gives a one-element list, which both targetConversationTopic and the
			// comparison key handle.
			if (targetTopic != null) {
				link._conversationTopics = new List<ConversationTopic> {sourceTopic, targetTopic};
			} else {
				link._conversationTopics = new List<ConversationTopic> {sourceTopic};
			}
			return link;
		}
		
		public IList<ConversationTopic> conversationTopics {
			get { return _conversationTopics.AsReadOnly(); }
		}
		
		public bool knownJourney {
			get { return _knownJourney; }
		}
		
		public ConversationTopic sourceConversationTopic {
			get { return conversationTopics[0]; }
		}
		
		public ConversationTopic targetConversationTopic {
			// Min(1, Count-1) picks index 1 when two topics are stored and index 0 when one is, so
			// a link without a target returns its source.
			get { return conversationTopics[Mathf.Min(1, conversationTopics.Count-1)]; }
		}
				
		// IEquatable used in HashSet
		public override bool Equals(object obj) {
			if (obj is ConverseLink){
				return Equals((ConverseLink)obj);
			} else {
				return false;
			}
		}
		
		public bool Equals(ConverseLink other) {
			return other.GenerateNameForComparison() == this.GenerateNameForComparison();
		}
		
		public override int GetHashCode() {
			return GenerateNameForComparison().GetHashCode();
		}
		
		string GenerateNameForComparison() {
			// Example: subjects A and B give "A -> B", and a lone A gives " -> A". Topic
			// categories and knownJourney are ignored, so links that differ only in these compare
			// equal.
			if (conversationTopics.Count == 1){
				return String.Format(" -> {0}", conversationTopics[0].subject);
			} else {
				return String.Format("{0} -> {1}", conversationTopics[0].subject, conversationTopics[1].subject);
			}
		}

	}
}
