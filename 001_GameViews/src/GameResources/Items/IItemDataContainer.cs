/*
 * An empty serializable subclass that closes `IUnifiedContainer` over `IItemData`.
 */
using UnityEngine;
using static Utils;

namespace GameResources.Items
{
  [System.Serializable]
  public class IItemDataContainer : IUnifiedContainer<IItemData> { }
}
