/*
 * Checks when BuildVersion adds its BuildVersionGUI. A development build adds it as soon as the
 * application is initialized. Any other build adds it only when the DISPLAY_BUILD_INFO parameter
 * is "true" and the application regains focus, and nothing is added when BuildVersion.xml is
 * missing. Each test starts and ends without that file or any plugin parameters.
 */
using System;
using System.IO;
using BuildVersionInfo;
using UnityEngine;
using Xunit;

public class BuildVersionTests : IDisposable
{
    private readonly string file = Application.streamingAssetsPath + "/BuildVersion/BuildVersion.xml";

    public BuildVersionTests()
    {
        Engine.Reset();
        PluginManager.Parameters.Clear();
        // IsInitialized is a static property, so it is reset through reflection with a null target
        // to make each test begin uninitialized.
        typeof(ApplicationInitialization).GetProperty("IsInitialized").SetValue(null, false);
        if (File.Exists(file))
        {
            File.Delete(file);
        }
    }

    public void Dispose()
    {
        if (File.Exists(file))
        {
            File.Delete(file);
        }
        PluginManager.Parameters.Clear();
        StatsTracking.Stop();
    }

    private static GameObject StartBuildVersion()
    {
        GameObject go = new GameObject("BuildVersion");
        go.AddComponent<BuildVersion>();
        return go;
    }

    private static void InitializeApplication()
    {
        // ApplicationInitialization is created alongside a MenuManager, and one frame lets it run
        // its start-up so the build info can react to it.
        new GameObject("Init", typeof(MenuManager)).AddComponent<ApplicationInitialization>();
        Engine.Frame();
    }

    [Fact]
    public void DevelopmentBuildShowsItsInfoOnceTheApplicationIsInitialized()
    {
        BuildInfoDataManager.SaveBuildInfo(new BuildInfoDefinition(BuildInfoType.DEVELOPMENT, new DateTime(2020, 5, 4, 3, 2, 0), 7, "2.3"));
        GameObject go = StartBuildVersion();

        // The definition's type, version and build number come back first, then its date as
        // year/month/day and the time as hour:minute.
        Assert.Equal("DEVELOPMENT BUILD, version 2.3, build 7, 2020/05/04 03:02", BuildVersion.Instance.BuildInfo.ToString());
        Assert.Null(go.GetComponent<BuildVersionGUI>());
        InitializeApplication();
        Assert.NotNull(go.GetComponent<BuildVersionGUI>());

        // A repeated focus event must not add a second GUI.
        GameObject.Find("Init").SendMessage("OnApplicationFocus", true);
        Assert.Single(go.GetComponents<BuildVersionGUI>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OtherBuildShowsItsInfoOnlyWhenTheRemoteFlagIsOnOnceTheApplicationComesBackToTheFront()
    {
        BuildInfoDataManager.SaveBuildInfo(new BuildInfoDefinition());
        InitializeApplication();
        GameObject go = StartBuildVersion();
        Assert.Null(go.GetComponent<BuildVersionGUI>());

        PluginManager.Parameters["DISPLAY_BUILD_INFO"] = "true";
        // Losing focus is not enough: the flag only takes effect when focus comes back (true).
        GameObject.Find("Init").SendMessage("OnApplicationFocus", false);
        Assert.Null(go.GetComponent<BuildVersionGUI>());
        GameObject.Find("Init").SendMessage("OnApplicationFocus", true);
        Assert.NotNull(go.GetComponent<BuildVersionGUI>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MissingBuildFileShowsNothing()
    {
        InitializeApplication();

        GameObject go = StartBuildVersion();

        // Without the file, no BuildInfo is loaded and no GUI is added, and no exception is
        // logged.
        Assert.Null(BuildVersion.Instance.BuildInfo);
        Assert.Null(go.GetComponent<BuildVersionGUI>());
        Assert.Empty(Engine.Exceptions);
    }
}
