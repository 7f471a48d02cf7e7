// The host's part of the game: builds its scene in the Unity stand-in, plays it with keys read
// from standard input and prints what the screen shows. A line "<seconds> [keys]" holds the keys
// named (w, a, s, d, space) for that much time; "restart" clicks the end screen's restart button.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

SceneManager.Register(0, GameScene.Build);
SceneManager.LoadScene(0);
var shown = new Dictionary<TMP_Text, string>();
int frames = 0;
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    if (words[0] == "restart")
    {
        // The button is on the end screen, which is only found while it shows.
        var endScreen = UnityEngine.Object.FindAnyObjectByType<EndGameUI>();
        if (endScreen == null) Console.WriteLine("(there is no restart button on the screen)");
        else endScreen.RestartGame();
        continue;
    }
    if (!float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        Console.WriteLine($"(not understood: {line})");
        continue;
    }
    var keys = words.Skip(1).Select(name => Keyboard.current[name]).ToList();
    keys.ForEach(key => key.Press());
    for (int i = (int)Math.Round(seconds / Engine.FrameTime); i > 0; i--)
    {
        Engine.Frame();
        ShowTexts();
        if (++frames % Engine.FramesPerSecond == 0) ShowStatus();
    }
    keys.ForEach(key => key.Release());
}

// Every text but the HUD's, when it appears, changes or goes.
void ShowTexts()
{
    var onScreen = UnityEngine.Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None)
        .Where(t => t.text != "" && t != GameScene.TimerText && t != GameScene.HpText && t != GameScene.EnergyText).ToList();
    foreach (var text in shown.Keys.Except(onScreen).ToList())
    {
        Console.WriteLine($"[gone] {Plain(shown[text])}");
        shown.Remove(text);
    }
    foreach (var text in onScreen.Where(t => !shown.TryGetValue(t, out var was) || was != t.text))
    {
        shown[text] = text.text;
        Console.WriteLine($"[screen] {Plain(text.text)}");
    }
}

void ShowStatus()
{
    var ship = UnityEngine.Object.FindAnyObjectByType<ShipController>().GetComponent<Rigidbody2D>();
    var rocks = UnityEngine.Object.FindObjectsByType<Asteroid>(FindObjectsSortMode.None);
    int comets = rocks.Count(rock => rock is Comet);
    Console.WriteLine($"{GameScene.TimerText.text} | {GameScene.HpText.text} | {GameScene.EnergyText.text} | ship at {ship.position}, speed {ship.linearVelocity.magnitude:F1} | asteroids {rocks.Length - comets}, comets {comets}");
}

static string Plain(string text) => Regex.Replace(text, "<[^>]+>", "").Replace("\n", " ");
