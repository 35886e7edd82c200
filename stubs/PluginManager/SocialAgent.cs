// Stand-in for the plug-in hub's social agent (share panel, rate-this-app page): it shows nothing, it only tells the listeners that one is opening.
using System;

namespace PluginAgents
{
    public static class SocialAgent
    {
        public static event Action OpeningSharePanel = delegate { };

        public static event Action OpeningRateThisApp = delegate { };

        public static void OpenSharePanel()
        {
            OpeningSharePanel();
        }

        public static void OpenRateThisApp()
        {
            OpeningRateThisApp();
        }
    }
}
