// Scene 0 of the game, built in code as the Unity scene holds it; art and sounds are named blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scene
{
    /// <summary>
    /// Build must be registered under index 0 before LoadScene(0) asks for that index.
    /// </summary>
    public static void Load()
    {
        SceneManager.Register(0, Build);
        SceneManager.LoadScene(0);
    }

    // Runs the game for that many seconds in frames of 1/50 s, with inputs NAME or NAME=VALUE held (1 if VALUE is no number).
    public static void Hold(float seconds, params string[] inputs)
    {
        // Each input splits at '=': Jump gives 1, Horizontal=-1 gives -1, Jump=x gives 1 because x
        // is no number, and a name given twice keeps its later value.
        var held = inputs.Select(i => i.Split('=')).ToList();
        foreach (var input in held)
            Input.Set(input[0], input.Length > 1 && float.TryParse(input[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 1f);
        // The step count is seconds times 50, rounded: 2.5 gives 125 steps of 0.02 s, while a time
        // under 0.01 s or a negative one gives none.
        for (var frames = (int)Math.Round(seconds * 50f); frames > 0; frames--)
            Engine.Step(0.02f);
        // Every input goes back to 0 afterwards, so nothing stays held into the next command, and
        // holding it again counts as a new press.
        foreach (var input in held)
            Input.Set(input[0], 0f);
    }

    /// <summary>
    /// Makes every object of the scene and links them through public fields, most of them on the
    /// WorldController; screens, sequences, pawns and the Path object start inactive.
    /// </summary>
    static void Build()
    {
        var camera = Make("StartCamera", 0f, 0f);
        var cameraMove = camera.AddComponent<Animator>();
        // StartGame lasts 2 s and then calls PrintEvent with MoveDone on the camera's object, but
        // SetTrigger ignores triggers while this Animator is disabled, so nothing is scheduled
        // until something enables it.
        cameraMove.enabled = false;
        cameraMove.AddEvent("StartGame", 2f, "PrintEvent", "MoveDone");
        var world = Make("WorldController", 0f, 0f).AddComponent<WorldController>();
        camera.AddComponent<CameraEventer>().WC = world;
        world.StartCamera = camera.AddComponent<Camera>();

        world.IntroScreen = Screen("Intro", 13f, "DRAW & RUN\nOne draws, the others run to the answer");
        world.ControlsScreen = Screen("Controls", 13f, "Move: stick or arrows, ACTION: jump\nCancel: back");
        world.TutScreen = new[] { Screen("Tutorial1", 13f, "The drawer draws the answer"), Screen("Tutorial2", 13f, "Run to the right answer") };
        world.Infotext = Text(Make("Infotext", 0f, 10f), string.Empty);
        world.AviableCharacterSlots = Enumerable.Range(1, 4).Select(i =>
        {
            // Slot i stands at x = i * 4 - 10, which gives -6, -2, 2 and 6, with its PlayerInfo
            // text 2 below it.
            var slot = Make("AvatarPlace" + i, i * 4f - 10f, 13f);
            var place = slot.AddComponent<AvatarPlace>();
            place.SpriteRenderrer = Picture(slot, "EmptySlot");
            place.ArrowsSprite = Art<Sprite>("Arrows");
            place.SelectSource = Sound(slot, "Select");
            // Both sources sit on the slot's object, so GetComponent<AudioSource> there finds the
            // Select one; this one starts without a clip, so Play prints the slot's name until a
            // clip is set.
            place.ConfirmSource = Sound(slot, null);
            place.PlayerInfo = Text(Make("PlayerInfo", 0f, -2f, slot), string.Empty);
            return place;
        }).ToArray();
        world.AviableCharacters = new[] { "Cat", "Dog", "Fox", "Owl", "Frog", "Bear" }.Select(name =>
        {
            var character = ScriptableObject.CreateInstance<PlayableCharacter>();
            character.Avatar = Art<Sprite>(name);
            character.ConfirmClip = Art<AudioClip>(name + "Confirm");
            return character;
        }).ToArray();
        world.AviableQuestions = new[] { "House Tree Sun Boat", "Fish Star Car Heart", "Moon Flower Key Cloud", "Cat Apple Rocket Hat" }.Select(answers =>
        {
            // The words fill Answer1 to Answer4 in order, so the first question has House as
            // Answer1 and Boat as Answer4; each string needs at least four words.
            var words = answers.Split(' ');
            var question = ScriptableObject.CreateInstance<Question>();
            question.Answer1 = words[0];
            question.Answer2 = words[1];
            question.Answer3 = words[2];
            question.Answer4 = words[3];
            return question;
        }).ToArray();

        // The canvas: 16 x 9 inside four walls; the answer buttons stand outside them.
        var canvas = Make("Canvas", 0f, 0f);
        Picture(canvas, "Canvas");
        // Walls are 0.5 thick and centred 0.25 past the edge they guard: the top one spans y 4.5
        // to 5 and the right one x 8 to 8.5, and the lengths 17 and 10 close the corners.
        Wall(canvas, 0f, 4.75f, 17f, 0.5f);
        Wall(canvas, 0f, -4.75f, 17f, 0.5f);
        Wall(canvas, -8.25f, 0f, 0.5f, 10f);
        Wall(canvas, 8.25f, 0f, 0.5f, 10f);
        world.aviableStarts = new[] { (0f, 0f), (-5f, 2.5f), (5f, 2.5f), (0f, -2.5f) }.Select(p => Make("Start", p.Item1, p.Item2, canvas).transform).ToArray();
        world.AnswerButtons = Enumerable.Range(0, 4).Select(i =>
        {
            // Buttons 1 and 2 sit at x -11 and buttons 3 and 4 at x 11, with odd-numbered ones at
            // y 2.5 and even ones at -2.5; each is a 3 by 3 trigger, which reports entries instead
            // of blocking.
            var button = Make("AnswerButton" + (i + 1), i < 2 ? -11f : 11f, i % 2 == 0 ? 2.5f : -2.5f);
            var area = button.AddComponent<BoxCollider2D>();
            area.isTrigger = true;
            area.size = new Vector2(3f, 3f);
            Sound(button, "Press");
            var answer = button.AddComponent<AnswerButton>();
            answer.Text = Text(button, string.Empty);
            answer.WC = world;
            return answer;
        }).ToArray();
        world.Painter = canvas.AddComponent<CanvasPainter>();
        world.Painter.minDistance = 0.2f;
        world.Painter.PathContainer = Make("Paths", 0f, 0f, canvas);
        // Path starts inactive and without a parent, and Instantiate copies activeSelf, so its
        // copies start inactive too.
        world.Painter.PathPrefab = Picture(Make("Path", 0f, 0f, null, false), "Dot");

        world.DrawingPawn = Body(Make("DrawingPawn", 0f, 0f, null, false), "Pencil");
        // The 0.25 scale also shrinks the 2 by 2 collider from Body to 0.5 by 0.5, because overlap
        // tests multiply size by localScale.
        world.DrawingPawn.transform.localScale = Vector3.one * 0.25f;
        var spectator = Make("PawnSpectator", 0f, 0f, null, false);
        spectator.AddComponent<Animator>();
        // Info and Response below are children of the spectator, so Instantiate copies them along
        // with it and points a copy's PawnInfo and PawnResponse at the copy's own children.
        world.PawnSpectatorPrefab = Body(spectator, null);
        world.PawnSpectatorPrefab.IsSpectator = true;
        var info = Make("Info", 0f, 0f, spectator);
        var pawnInfo = world.PawnSpectatorPrefab.PawnInfo = info.AddComponent<PawnInfo>();
        pawnInfo.TextMesh = Text(info, string.Empty);
        pawnInfo.LocalPositionMenu = new Vector3(0f, -2.5f, 0f);
        pawnInfo.LocalPositionSmall = new Vector3(1f, 1.5f, 0f);
        pawnInfo.LocalPositionSmallFlip = new Vector3(-1f, 1.5f, 0f);
        var response = Make("Response", 0f, 1.5f, spectator);
        var pawnResponse = world.PawnSpectatorPrefab.PawnResponse = response.AddComponent<PawnResponseInfo>();
        pawnResponse.SpriteRenderer = Picture(response, null);
        pawnResponse.SuccessSprite = Art<Sprite>("Success");
        pawnResponse.FailureSprite = Art<Sprite>("Failure");

        // A round: close eyes, the drawer sees the answer, the countdown, play with the timer, then the solution.
        var closeEyes = Sequence<CloseEyesSeq>("CloseEyes", 3f, "Close your eyes, all but the drawer!");
        var solution = Sequence<ShowSolution>("Solution", 3f, string.Empty);
        var countDown = Sequence<CountDown>("CountDown", 4f, "Get ready!");
        var snake = Sequence<SnakeCount>("SnakeCount", 60f, string.Empty);
        var endRoundSolution = Sequence<ShowSolution_EndRoundBtn>("EndRoundSolution", 3f, string.Empty);
        // Continuation links CloseEyes to Solution to CountDown, and SnakeCount to
        // EndRoundSolution; CountDown holds SnakeCount in its Snake field instead, and each
        // sequence is an inactive screen at y 0.
        closeEyes.Continuation = solution;
        solution.Continuation = countDown;
        solution.WC = endRoundSolution.WC = snake.WC = countDown.WC = world;
        // Screen adds the TextMesh before Sequence adds the component, so GetComponent finds that
        // text.
        solution.Text = solution.GetComponent<TextMesh>();
        endRoundSolution.Text = endRoundSolution.GetComponent<TextMesh>();
        countDown.WaitDelay = 3f;
        countDown.DurationToCallMethod = 3;
        countDown.Snake = snake;
        Sound(countDown.gameObject, "Go");
        snake.Continuation = endRoundSolution;
        snake.WaitUntil = 10;
        snake.Remaining10Seconds = Sound(snake.gameObject, "TenSeconds");
        snake.Text = Text(Make("Timer", 0f, 5.5f), string.Empty);
        world.MainGameSequence = closeEyes;
        world.SnakeCount = snake;
        world.winSeq = Sequence<WinnerSeq>("Winner", 5f, string.Empty);
        world.winSeq.WC = world;
        world.winSeq.TextMesh = world.winSeq.GetComponent<TextMesh>();
        world.winSeq.WinnerSprite = Picture(world.winSeq.gameObject, null);
        world.winSeq.AudioSource = Sound(world.winSeq.gameObject, "Fanfare");

        world.GameAudio = Sound(Make("GameAudio", 0f, 0f), "Music");
        world.SoundAnimator = Make("SoundAnimator", 0f, 0f).AddComponent<Animator>();
        world.ConfirmClip = Art<AudioClip>("Confirm");
    }

    /// <summary>
    /// Parenting comes before localPosition, so x and y count from the parent; a new GameObject is
    /// already active, so SetActive only acts when active is false.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        made.transform.localPosition = new Vector3(x, y, 0f);
        made.SetActive(active);
        return made;
    }

    static T Art<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    static SpriteRenderer Picture(GameObject owner, string sprite)
    {
        var renderer = owner.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite == null ? null : Art<Sprite>(sprite);
        return renderer;
    }

    static TextMesh Text(GameObject owner, string text)
    {
        var mesh = owner.AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    static AudioSource Sound(GameObject owner, string clip)
    {
        var source = owner.AddComponent<AudioSource>();
        source.clip = clip == null ? null : Art<AudioClip>(clip);
        return source;
    }

    static GameObject Screen(string name, float y, string text)
    {
        var screen = Make(name, 0f, y, null, false);
        Text(screen, text);
        return screen;
    }

    static void Wall(GameObject canvas, float x, float y, float width, float height)
    {
        var wall = Make("Wall", x, y, canvas);
        wall.tag = "canvasBorder";
        wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    /// <summary>
    /// Each pawn gets drag 8, a 2 by 2 collider and a force multiplier of 40; Physics2D keeps 1 /
    /// (1 + seconds * 8) of the velocity per step, about 86% for a 0.02 s step.
    /// </summary>
    static Pawn Body(GameObject owner, string sprite)
    {
        owner.AddComponent<Rigidbody2D>().drag = 8f;
        owner.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        Picture(owner, sprite);
        var pawn = owner.AddComponent<Pawn>();
        pawn.forceMultipl = 40f;
        return pawn;
    }

    static T Sequence<T>(string name, float duration, string text) where T : EventSequence, new()
    {
        var sequence = Screen(name, 0f, text).AddComponent<T>();
        sequence.Duration = duration;
        return sequence;
    }
}
