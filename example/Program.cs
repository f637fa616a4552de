// The host's part: builds the scene, runs frames, reads typed commands and prints what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static int frame;

    public static void Main()
    {
        // The builder must be set before LoadScene, which clears the scene and then calls it.
        // Command("") runs one frame and prints the first status before any input is read.
        SceneManager.builder = Build;
        SceneManager.LoadScene(0);
        Console.WriteLine(Command(""));
        // The loop ends when input runs out or Application.quit is set.
        for (string line; !Application.quit && (line = Console.ReadLine()) != null;)
            Console.WriteLine(Command(line));
    }

    // Clicks a shown button, or holds the horizontal axis for some frames (else one frame).
    public static string Command(string line)
    {
        // Two words set the axis and a frame count: "1 2" holds the axis at 1 for 2 frames. The
        // axis stays set for later commands until another two-word command.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        // Find only matches active objects, so a hidden button's name is ignored. A matching name
        // calls the public UI method of that name, and one frame still runs.
        if (words.Length == 2 && float.TryParse(words[0], out var axis) && int.TryParse(words[1], out frames))
            Input.horizontal = axis;
        else if (words.Length == 1 && words[0] is "Play" or "Retry" or "Exit" && GameObject.Find(words[0]))
            typeof(UI).GetMethod(words[0]).Invoke(GameObject.Find("UI").GetComponent<UI>(), null);
        for (int i = 0; i < frames && !Application.quit; i++, frame++)
            MonoBehaviour.RunFrame();

        var player = GameObject.FindGameObjectWithTag("Player").transform;
        // Platforms and power-ups in play, in creation order, each with its x,y position.
        var inPlay = GameObject.inPlay.Where(g => g.GetComponent<Platform>() || g.GetComponent<PowerUp>()).Select(g => $"{g.name}({g.transform.position})");
        // Only the UI objects are built with a parent, so this lists the shown buttons and boxes;
        // Text objects add their quoted text, as in Score:"0".
        var shown = GameObject.inPlay.Where(g => g.transform.parent && g.activeInHierarchy)
            .Select(g => g.GetComponent<Text>() is Text text ? $"{g.name}:\"{text.text}\"" : g.name);
        // When no effect is on, TrimEnd removes the space after "effects".
        return $"frame {frame} | player ({player.position}) scale {player.localScale.y:0.00} | camera {Camera.main.transform.position.y:0.00}"
            + $" | in play {string.Join(" ", inPlay)} | effects {(Player.isSlowMo ? "slow-mo " : "")}{(Player.isPowerJump ? "power-jump " : "")}{(Player.isBig ? "big" : "")}".TrimEnd()
            + $" | shown {string.Join(" ", shown)}";
    }

    /// <summary>
    /// Ignores buildIndex. The creation order here is also the order in which RunFrame updates the
    /// scripts.
    /// </summary>
    public static void Build(int buildIndex)
    {
        new GameObject("Camera").AddComponent<Camera>();

        var ui = new GameObject("UI").AddComponent<UI>();
        // The parent is set through the new object's transform.
        GameObject Child(string name, GameObject parent) => new GameObject(name) { transform = { parent = parent.transform } };
        ui.PlayObject = Child("Play", ui.gameObject);
        ui.ExitObject = Child("Exit", ui.gameObject);
        ui.RetryObject = Child("Retry", ui.gameObject);
        ui.ScoreBoxObject = Child("ScoreBox", ui.gameObject);
        // Score sits under ScoreBox, so hiding the box hides the score through activeInHierarchy.
        ui.ScoreObject = Child("Score", ui.ScoreBoxObject);
        ui.ScoreObject.AddComponent<Text>();
        ui.EndGameBoxObject = Child("EndGameBox", ui.gameObject);
        // A second object named Score; Find("Score") returns the first active one in creation
        // order.
        Child("Score", ui.EndGameBoxObject).AddComponent<Text>();

        // A box 20 wide and 0.5 high, whose top is at y 0.25.
        var ground = Box("Ground", 20, true).GetComponent<Platform>();
        ground.isStatic = true;
        ground.randomStartPosition = false;

        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<CharacterController>();
        player.AddComponent<Player>().jumpSpeed = 18;

        var level = new GameObject("Level").AddComponent<Level>();
        level.transform.position = new Vector3(0, 6, 0);
        level.playerObject = player;
        // Made out of play, so they act only as patterns that are copied with Instantiate. Index 1
        // is made static and index 2 breakable.
        level.platforms = new[] { Box("Moving", 3, false), Box("Static", 3, false), Box("Breakable", 3, false) };
        level.platforms[1].GetComponent<Platform>().isStatic = true;
        level.platforms[2].GetComponent<Platform>().isBreakable = true;
        // Each power-up has a trigger collider, so the player's Move meets it without being
        // stopped.
        level.powerups = new[] { "SlowMo", "PowerJump", "Big" }.Select(name => new GameObject(name, false)).ToArray();
        foreach (var prefab in level.powerups) {
            prefab.AddComponent<Collider>().isTrigger = true;
            prefab.AddComponent<PowerUp>();
        }
        level.powerups[0].GetComponent<PowerUp>().SlowMotionTime = 4;
        level.powerups[1].GetComponent<PowerUp>().PowerJumpTime = 2;
        level.powerups[2].GetComponent<PowerUp>().BigTime = 6;
    }

    /// <summary>
    /// Every box gets a solid collider and a Platform with movementSpeed 2.
    /// </summary>
    static GameObject Box(string name, float width, bool inPlay)
    {
        var box = new GameObject(name, inPlay);
        box.transform.localScale = new Vector3(width, 0.5f, 1);
        box.AddComponent<Collider>();
        box.AddComponent<Platform>().movementSpeed = 2;
        return box;
    }
}
