// The host's part, standing for the Unity player with the game's first scene: points dataPath at the
// package and persistentDataPath at the device folder, makes the scene's objects, and runs frames.
using System;
using System.IO;
using System.Threading;
using Context;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- <device folder>");
            return 2;
        }
        Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
        Application.persistentDataPath = Path.GetFullPath(args[0]);
        MakeScene();
        Run(16);
        return 0;
    }

    /// <summary>The first scene's objects; the last carries GameMain, whose Awake starts the game.</summary>
    public static GameObject MakeScene()
    {
        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.AddComponent<UIRoot>();
        GameObject uiCamera = NGUITools.AddChild(uiRoot);
        uiCamera.name = "Camera";
        uiCamera.AddComponent<Camera>();
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("Camera1").AddComponent<Camera>();
        new GameObject("UpdateViewDefault").AddComponent<Camera>();
        GameObject main = new GameObject("GameMain");
        main.AddComponent<GameMain>();
        return main;
    }

    /// <summary>
    /// Runs frames until Application.Quit or until nothing is left running; if an alert is up
    /// then, taps its confirm button.
    /// </summary>
    public static void Run(int frameMilliseconds)
    {
        while (!Application.quitRequested && Player.Frame())
            Thread.Sleep(frameMilliseconds);
        GameObject alert = GameObject.Find("alertContainer");
        if (alert != null && !Application.quitRequested)
            alert.transform.FindChild("btnConfirm").gameObject.SendMessage("OnClick");
    }
}
