using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests that drive the phone: a new save folder, the scene loaded, and no error printed by the end.
public abstract class PhoneTest : IDisposable {
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "lostphone-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter errors = new StringWriter();
    readonly TextWriter stderr = Console.Error;

    protected PhoneTest() {
        Environment.SetEnvironmentVariable("LOSTPHONE_DATA", saveFolder);
        Console.SetError(errors);
        Restart();
        LocalizationManager.Instance.SwitchLanguage("En");
    }

    // A new start of the program on the same save folder.
    protected void Restart() {
        Player.Load(PhoneScene.Build);
    }

    protected void Open(string icon) {
        Assert.True(Player.Click("Phone/Home/" + icon + "Icon"));
        Player.Wait(1.2f);
    }

    protected static string CurrentApp {
        get { return FakeOS.Instance.GetCurrentApp() == null ? null : FakeOS.Instance.GetCurrentApp().name; }
    }

    protected static string TextOf(string path) {
        return Player.Find(path).GetComponent<Text>().text;
    }

    public void Dispose() {
        Console.SetError(stderr);
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        Assert.Equal(string.Empty, errors.ToString());
    }
}
