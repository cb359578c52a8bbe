/*
 * Records which conversation topics, fact strings and items have been used, plus a hasSpokenTo
 * flag, and is saved and loaded with Json.NET. Topics and facts are serialized directly. Items are
 * written through usedItemNames as name strings and looked up again in Static.itemData.items when
 * loading.
 */
using UnityEngine;
using GameResources;
using GameResources.Items;
using GameResources.MapData;
using GameResources.Conversation;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Game.Conversation {
	[JsonObject(MemberSerialization.OptIn)]
	public class ConversationHistory {
		
		[JsonProperty]
		HashSet<ConversationTopic> _usedTopics = new HashSet<ConversationTopic>();
		[JsonProperty]
		HashSet<string> _usedFacts = new HashSet<string>();
		/// <summary>
		/// This set is not a JsonProperty; it is saved and restored only through usedItemNames.
		/// </summary>
		HashSet<IItem> _usedItems = new HashSet<IItem>();
		
		public ConversationHistory() { }
		
		public ICollection<ConversationTopic> usedTopics {
			get { return _usedTopics.AsReadOnly(); }
		}

		public ICollection<string> usedFacts {
			get { return _usedFacts.AsReadOnly(); }
		}
		
		public ICollection<IItem> usedItems {
			get { return _usedItems.AsReadOnly(); }
		}
		
		public bool hasSpokenTo { get; set; }
		
		/// <summary>
		/// Topics match by ConversationTopic equality on subject, category and NPC reply, so adding
		/// an equal topic again leaves the set unchanged.
		/// </summary>
		public void AddUsedTopic(ConversationTopic topic) {
			_usedTopics.Add(topic);
		}
		
		public void RemoveUsedTopic(ConversationTopic topic) {
			_usedTopics.Remove(topic);
		}
		
		public void AddUsedFact(string fact) {
			_usedFacts.Add(fact);
		}
		
		public void RemoveUsedFact(string fact) {
			_usedFacts.Remove(fact);
		}
		
		public void AddUsedItem(IItem item) {
			_usedItems.Add(item);
		}
		
		public void RemoveUsedItem(IItem item) {
			_usedItems.Remove(item);
		}
		
		static IItemData itemData {
			get { return Static.itemData; }
		}
		
		/// <summary>
		/// Replace makes Json.NET pass a fresh set to the setter instead of adding to the set the
		/// getter returns. The getter builds a new set on every call.
		/// </summary>
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)] HashSet<string> usedItemNames {
			get {
				var output = new HashSet<string>();
				foreach (var item in _usedItems)
					output.Add(item.name);
				return output;
			}
			set {
				_usedItems.Clear();
				foreach (var name in value) {
					// Each saved name is used as the key into itemData.items, and the item found
					// there is added back to the set.
					var item = itemData.items[name];
					_usedItems.Add(item);
				}
			}
		}
	}
}
