/*
 * Builds each entry of the cast text asset's castMembers array into a CastMember, keyed by name;
 * castMembers is this live dictionary, empty until Awake runs.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameResources.Conversation
{
  /// <summary>
  /// The cast of the game's conversations, read from the TextAsset "Conversation/cast".
  /// </summary>
  public class ConversationData : MonoBehaviour, IConversationData
  {
    private readonly Dictionary<string, ICastMember> _castMembers = new Dictionary<string, ICastMember>();

    public IDictionary<string, ICastMember> castMembers { get { return _castMembers; } }

    void Awake()
    {
      foreach ( JToken data in JToken.Parse( Resources.Load<TextAsset>( "Conversation/cast" ).text )["castMembers"] )
      {
        var castMember = new CastMember( data );
        // Indexer assignment, so a repeated name keeps only the last entry.
        _castMembers[castMember.name] = castMember;
      }
    }
  }
}
