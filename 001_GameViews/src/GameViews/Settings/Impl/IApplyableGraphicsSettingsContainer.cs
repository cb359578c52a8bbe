/*
 * A concrete, serializable form of IUnifiedContainer over IApplyableGraphicsSettings.
 */
using System;

namespace GameViews.Settings.Impl
{
    [Serializable]
    public class IApplyableGraphicsSettingsContainer : IUnifiedContainer<IApplyableGraphicsSettings>
    {
    }
}
