/*
 * Serializable, non-generic subclass of IUnifiedContainer closed over IMoney, adding no members.
 */
using System;

namespace GameData
{
    [Serializable]
    public class IMoneyContainer : IUnifiedContainer<IMoney>
    {
    }
}
