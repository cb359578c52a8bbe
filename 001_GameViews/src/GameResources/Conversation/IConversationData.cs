using System.Collections.Generic;

namespace GameResources.Conversation
{
  /// <summary>
  /// The characters that can be met, by name.
  /// </summary>
  public interface IConversationData
  {
    IDictionary<string, ICastMember> castMembers { get; }
  }
}
