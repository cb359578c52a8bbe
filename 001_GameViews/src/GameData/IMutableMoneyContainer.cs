/*
 * Serializable, non-generic subclass of IUnifiedContainer closed over IMutableMoney, adding no
 * members.
 */
using System;

namespace GameData
{
    [Serializable]
    public class IMutableMoneyContainer : IUnifiedContainer<IMutableMoney>
    {
    }
}
