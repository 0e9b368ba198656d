// The host's part: puts together the objects of the scenes that the scripts load by name, as
// Unity's scene files would, loads "MainMenu" and runs frames from standard input.
// Each line is one frame, or N frames when it starts with a number N; its words are the keys held
// (w a s d, space, h b c q r m), mouse0 for the left button, and x,y to move the mouse to pixels.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        for (string line; !Application.hasQuit && (line = Console.ReadLine()) != null;) Run(line);
        // Unity writes PlayerPrefs out when the program ends.
        PlayerPrefs.Save();
    }

    // Loads "MainMenu" and shows its first frame before any input.
    public static void Start()
    {
        SceneManager.scenes["MainMenu"] = MainMenu;
        SceneManager.scenes["GameScene"] = GameScene;
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        bool counted = words.Length > 0 && int.TryParse(words[0], out _);
        Input.held.Clear();
        foreach (string word in counted ? words[1..] : words)
        {
            string[] xy = word.Split(',');
            if (xy.Length == 2) Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
            else Input.held.Add(word);
        }
        for (int i = counted ? int.Parse(words[0]) : 1; i > 0 && !Application.hasQuit; i--) Engine.Frame();
    }

    static void MainMenu()
    {
        var menu = new GameObject("gameController").AddComponent<gameController>();
        menu.main = Page("Main", "space: play\nh: help\nc: clear score\nq: quit").gameObject;
        menu.help = Page("Help", "w a s d: move\nmouse: aim\nmouse0: fire\nb: back").gameObject;
        menu.cleared = Page("Cleared", "");
    }

    static void GameScene()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 7;

        var arena = new GameObject("Arena");
        var spawner = new GameObject("Spawner");
        spawner.transform.parent = arena.transform;
        spawner.AddComponent<AudioSource>();
        var spawnerController = spawner.AddComponent<SpawnerController>();
        spawnerController.RotateSpeed = 0.5f;
        spawnerController.Radius = 9;
        spawnerController.tower = Tower();

        Text timer = Page("Timer", "");
        timer.gameObject.AddComponent<UITimer>().display = timer;
        Text gameover = Page("GameOver", "");

        var player = new GameObject("Player") { tag = "player" };
        player.AddComponent<Rigidbody2D>();
        Circle(player, 0.5f, true);
        player.AddComponent<AudioSource>();
        var playerController = player.AddComponent<PlayerController>();
        playerController.speed = 5;
        playerController.fireSpeed = 0.2f;
        playerController.map = arena;
        playerController.bullet = Bullet();
        playerController.gameover = gameover.gameObject;
        playerController.gameovertext = gameover;
        playerController.timeDisp = timer.gameObject;
        playerController.hiScore = Page("HiScore", "");

        var handNoise = new GameObject("HandNoise");
        handNoise.AddComponent<handyhelperController>();
        handNoise.AddComponent<AudioSource>();
    }

    static GameObject Bullet()
    {
        var bullet = new GameObject("Bullet", false) { tag = "bullet" };
        bullet.AddComponent<Rigidbody2D>();
        Circle(bullet, 0.1f, false);
        bullet.AddComponent<bulletController>();
        return bullet;
    }

    // towerController removes a tower once it has no children left: its eyes are its children.
    static GameObject Tower()
    {
        var tower = new GameObject("Tower", false) { tag = "tower" };
        Circle(tower, 0.6f, false);
        tower.AddComponent<AudioSource>();
        var towerController = tower.AddComponent<towerController>();
        towerController.speed = 1;
        towerController.movespeed = 0.01f;
        towerController.hand = Hand();
        foreach (float x in new[] { -0.8f, 0.8f })
        {
            var eye = new GameObject("Eye", false);
            eye.transform.parent = tower.transform;
            eye.transform.localPosition = new Vector3(x, 0, 0);
            eye.AddComponent<eyeController>().speed = 3;
            Circle(eye, 0.3f, true);
        }
        return tower;
    }

    static GameObject Hand()
    {
        var hand = new GameObject("Hand", false) { tag = "hand" };
        hand.AddComponent<Rigidbody2D>();
        Circle(hand, 0.4f, true);
        hand.AddComponent<handController>();
        return hand;
    }

    static Text Page(string name, string text)
    {
        Text page = new GameObject(name).AddComponent<Text>();
        page.text = text;
        return page;
    }

    static void Circle(GameObject obj, float radius, bool isTrigger)
    {
        var collider = obj.AddComponent<Collider2D>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
    }
}
