/*
 * Persistent singleton that loads build info in Awake and, once the application reports it is
 * initialized, adds a BuildVersionGUI component to show it. Display is allowed for DEVELOPMENT
 * builds or when the DISPLAY_BUILD_INFO remote parameter is true, which defaults to false. The
 * handler runs at once if initialization already happened, and again on every Refresh, so a later
 * remote change can switch the display on; the GetComponent check keeps a second GUI from being
 * added.
 */
using UnityEngine;

namespace BuildVersionInfo
{
	public class BuildVersion :	MonoBehaviourSingleton< BuildVersion >
	{
		public BuildInfoDefinition BuildInfo { get; private set; }

		protected override void Awake ()
		{
			base.Awake ();
			
			BuildInfo = BuildInfoDataManager.LoadBuildInfo();

            if( ApplicationInitialization.IsInitialized )
            {
                HandleInitializedEvent();
            }
            else
            {
                ApplicationInitialization.InitializedEvent += HandleInitializedEvent;
            }
            ApplicationInitialization.Refresh += HandleInitializedEvent;
		}

        void OnDestroy()
        {
            ApplicationInitialization.InitializedEvent -= HandleInitializedEvent;
            ApplicationInitialization.Refresh -= HandleInitializedEvent;
        }




        bool CanDisplayBuildInformation()
        {
            return BuildInfo != null && ( BuildInfo.BuildType == BuildInfoType.DEVELOPMENT || PluginManagerUtil.GetRemoteParamBool( RemoteParamName.DISPLAY_BUILD_INFO, false ) );
        }

        void HandleInitializedEvent()
        {
            // Drops the one-shot initialization subscription; the Refresh subscription stays until
            // OnDestroy.
            ApplicationInitialization.InitializedEvent -= HandleInitializedEvent;

            if( CanDisplayBuildInformation() && gameObject.GetComponent<BuildVersionGUI>() == null )
            {
                gameObject.AddComponent<BuildVersionGUI>();
            }
        }
	}
}
