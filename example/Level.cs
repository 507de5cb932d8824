// The start: does the engine's part of loading the level (no scene file is written here), plays
// it from standard input and prints what the screen shows (see README).
using System;
using UnityEngine;
using TMPro;

public static class Level
{
    /// <summary>
    /// Static so that Step, Screen and the tests reach the level's objects; Load replaces them each
    /// time it runs.
    /// </summary>
    public static GameManager gameManager;
    public static finish exit;
    public static GameObject player;
    public static AudioSource fail, main, win;

    public static void Load()
    {
        // Must come first: it empties Engine.objects, and every GameObject built below registers
        // itself there, so calling it later would drop them.
        Engine.Load();
        GameObject mainCamera = new GameObject("Main Camera");
        // The three sources share one object, so only these fields tell them apart.
        fail = mainCamera.AddComponent<AudioSource>();
        main = mainCamera.AddComponent<AudioSource>();
        win = mainCamera.AddComponent<AudioSource>();
        new GameObject("TimerText").AddComponent<TMP_Text>();
        gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.IntroCanvasGroup = new GameObject("Intro").AddComponent<CanvasGroup>();
        gameManager.gameOverCanvasGroup = new GameObject("GameOver").AddComponent<CanvasGroup>();
        // Scale doesn't change the collider, which stays 1 by 1; resting on the ground box at y
        // -1, the player sits at -1 + (1 + 1) / 2 = 0.
        player = Box("Player", 0f, 0f, 1f, false);
        player.transform.localScale = new Vector3(2f, 2f, 1f);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<PlayerController>();
        Box("Ground", 0f, -1f, 100f, false);
        // The trigger touches the player once |x - 15| <= 1, so a player running right from 0
        // reaches it at x 14.
        exit = Box("Exit", 15f, 0f, 1f, true).AddComponent<finish>();
        exit.exitBackgroundImageCanvasGroup = new GameObject("ExitImage").AddComponent<CanvasGroup>();
        // Hidden at the start, as a new CanvasGroup starts at alpha 1.
        exit.exitBackgroundImageCanvasGroup.alpha = 0f;
        exit.player = player;
    }

    private static GameObject Box(string name, float x, float y, float width, bool isTrigger)
    {
        GameObject o = new GameObject(name) { tag = name };
        o.transform.position = new Vector3(x, y, 0f);
        Collider2D box = o.AddComponent<Collider2D>();
        box.size = new Vector2(width, 1f);
        box.isTrigger = isTrigger;
        return o;
    }

    public static void Step(string keys)
    {
        // Holding both right and left gives 0.
        Input.horizontal = (keys.Contains("right") ? 1f : 0f) - (keys.Contains("left") ? 1f : 0f);
        Input.spaceDown = keys.Contains("jump");
        Engine.Frame(1f / 60f);
    }

    public static string Screen()
    {
        Transform t = player.transform;
        Animator animator = player.GetComponent<Animator>();
        return $"t={Time.time:0.00} timer=\"{gameManager.timerText.text}\""
            + $" intro={gameManager.IntroCanvasGroup.alpha:0.00} gameover={gameManager.gameOverCanvasGroup.alpha:0.00}"
            + $" exit={exit.exitBackgroundImageCanvasGroup.alpha:0.00} x={t.position.x:0.00} y={t.position.y:0.00}"
            + $" facing={t.localScale.x} speed={animator.GetFloat("speed")} grounded={animator.GetBool("IsGrounded")}"
            + $" playing={(fail.isPlaying ? "fail," : "")}{(main.isPlaying ? "main," : "")}{(win.isPlaying ? "win," : "")}"
            + (Engine.quit ? " quit" : "");
    }

    public static void Main()
    {
        Load();
        while (!Engine.quit)
        {
            // At the end of input ReadLine gives null, so frames go on with no keys until
            // Engine.quit is set.
            Step(Console.ReadLine() ?? "");
            // Prints every 15th frame, four times a game second, and always the frame that quits.
            if (Time.frameCount % 15 == 0 || Engine.quit)
            {
                Console.WriteLine(Screen());
            }
        }
    }
}
