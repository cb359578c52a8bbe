using System.Collections.Generic;
using UnityEngine;

namespace GameResources.Conversation
{
  /// <summary>
  /// The cast of the game's conversations. No cast data ships, so the cast is empty and journeys
  /// carry no characters.
  /// </summary>
  public class ConversationData : MonoBehaviour, IConversationData
  {
    private readonly Dictionary<string, ICastMember> _castMembers = new Dictionary<string, ICastMember>();

    public IDictionary<string, ICastMember> castMembers { get { return _castMembers; } }
  }
}
