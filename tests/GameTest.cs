using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, on fresh saves, and drives it with the start's
/// own commands. Any error the engine logs fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string O = "OutDoor/CameraOutDoor";
    protected const string P = "OutDoor/UI/Panel_Common";
    protected const string K = "KitchenRoom/CameraKitchenRoom";
    protected const string Ui = GameScene.Ui;
    protected const string Info = GameScene.Ui + "/Info";

    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Log);
        PlayerPrefs.DeleteAll();
        PlayerPrefsKey.IsInChristmas = false;
        PlayerPrefsKey.IsMouseOverUI = false;
        Application.productName = "";
        GameScene.Build();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Error:", Log.ToString());
    }

    protected static string Do(string line)
    {
        string result = Example.Execute(line);
        Assert.DoesNotContain("failed", result);
        return result;
    }

    protected static void Restart(string productName = "")
    {
        Application.productName = productName;
        Do("restart");
    }

    protected static GameObject Obj(string path)
    {
        return Example.Find(path);
    }

    protected static T Get<T>(string path)
    {
        return Obj(path).GetComponent<T>();
    }

    protected static void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    /// <summary>
    /// Opens the room's furniture window and taps a category's button.
    /// </summary>
    protected static void OpenCategory(string panel, string type)
    {
        Do(Ui + " _Show");
        Do(GameScene.Window + "/" + panel + "/FunitureButton(" + type + ") ButtonClick");
    }

    /// <summary>
    /// Holds these foods and opens the kitchen until its tray is filled.
    /// </summary>
    protected static void OpenKitchen(string foods)
    {
        PlayerPrefs.SetString("CurrentFood", foods);
        Do("UIRoot OpenKitchenScene");
        Wait(1.1f);
    }

    /// <summary>
    /// Presses the food, brings it into the mouth and lets it go there.
    /// </summary>
    protected static void Feed(string food)
    {
        Do(food + " OnMouseDown");
        Do(K + "/MouseZoon OnTriggerEnter " + food);
        Do(food + " OnMouseUp");
    }

    protected static string Shown()
    {
        return Get<UILabel>(Info + "/LabelName").text;
    }
}
