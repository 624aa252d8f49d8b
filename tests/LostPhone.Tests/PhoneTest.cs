using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests that drive the phone: a new save folder, the scene loaded, and no error printed by the end.
public abstract class PhoneTest : IDisposable {
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "lostphone-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();
    readonly StringWriter errors = new StringWriter();
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;

    protected PhoneTest() {
        Environment.SetEnvironmentVariable("LOSTPHONE_DATA", saveFolder);
        Console.SetError(errors);
        Restart();
        LocalizationManager.Instance.SwitchLanguage("En");
        Console.SetOut(log);
    }

    // A new start of the program on the same save folder.
    protected void Restart() {
        Player.Load(PhoneScene.Build);
    }

    protected void Open(string icon) {
        Assert.True(Player.Click("Phone/Home/" + icon + "Icon"));
        Player.Wait(1.2f);
    }

    // Taps the input, types the digits on the full-screen keyboard, presses Enter, then taps the button.
    protected static void Type(string input, string digits, string button) {
        Assert.True(Player.Click(input));
        foreach (char c in digits) Player.Key(KeyCode.Alpha0 + (c - '0'));
        Player.Key(KeyCode.Return);
        Assert.True(Player.Click(button));
    }

    // Each part appears on the screen after the previous one; quoted texts only once.
    protected static void AssertInOrder(params string[] parts) {
        string s = Player.Screen();
        int at = 0;
        foreach (string p in parts) {
            int i = s.IndexOf(p, at);
            Assert.True(i >= 0, "missing in order: " + p);
            Assert.True(!p.StartsWith("\"") || s.IndexOf(p, i + 1) < 0, "twice: " + p);
            at = i + p.Length;
        }
    }

    protected static string CurrentApp {
        get { return FakeOS.Instance.GetCurrentApp() == null ? null : FakeOS.Instance.GetCurrentApp().name; }
    }

    protected static string TextOf(string path) {
        return Player.Find(path).GetComponent<Text>().text;
    }

    public void Dispose() {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        Assert.Equal(string.Empty, errors.ToString());
    }
}
