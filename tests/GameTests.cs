using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads scene 0 as the start does, holds inputs and steps frames.
public class GameTests
{
    static WorldController World => Engine.objects.Select(o => o.GetComponent<WorldController>()).First(w => w != null);

    static PlayerController Player(string slot) => Engine.objects.First(o => o.name == "PC_" + slot).GetComponent<PlayerController>();

    static PlayerController Drawer(params string[] slots) => slots.Select(Player).Single(p => !p.ControlledPawn.IsSpectator);

    static PlayerController Guesser(params string[] slots) => slots.Select(Player).First(p => p.ControlledPawn.IsSpectator);

    static string[] Answers(Question q) => new[] { q.Answer1, q.Answer2, q.Answer3, q.Answer4 };

    static Vector3 Spot(Component c) => new Vector3(c.transform.position.x, c.transform.position.y, 0f);

    static WorldController Load()
    {
        Scene.Load();
        Scene.Hold(3.1f);
        return World;
    }

    static void Press(string button, params string[] slots)
    {
        foreach (var slot in slots)
            Scene.Hold(0.1f, slot + button);
    }

    // The players join and get ready; the round is set up when the camera's move ends.
    static WorldController StartMatch(params string[] slots)
    {
        var world = Load();
        Press("_Jump", slots);
        Press("_Jump", slots);
        Scene.Hold(2.1f);
        return world;
    }

    static WorldController PlayRound(params string[] slots)
    {
        var world = StartMatch(slots);
        Scene.Hold(12.2f);
        Assert.Equal(GameState.Playing, world.CurrentState);
        return world;
    }

    static void WalkOnto(PlayerController player, AnswerButton button)
    {
        for (var i = 0; i < 300 && player.CurrentAnswer != button; i++)
        {
            var way = Spot(button) - Spot(player.ControlledPawn);
            Scene.Hold(0.02f, $"{player.InputPrefix}_Horizontal={Math.Sign(way.x)}", $"{player.InputPrefix}_Vertical={Math.Sign(Math.Round(way.y))}");
        }
        Scene.Hold(0.1f, player.InputPrefix + "_Jump");
    }

    [Fact]
    public void IntroShowsThenTheJoinMenu()
    {
        Scene.Load();
        Scene.Hold(0.1f);
        var world = World;
        Assert.True(world.IntroScreen.activeSelf);
        Assert.Equal(string.Empty, world.Infotext.text);
        Scene.Hold(3f);
        Assert.False(world.IntroScreen.activeSelf);
        Assert.Equal("Press any key to join", world.Infotext.text);
    }

    [Fact]
    public void ControllerSlotsJoinUpToFour()
    {
        var world = Load();
        Scene.Hold(0.1f, "K2_Horizontal=1");
        var pawn = Player("K2").ControlledPawn;
        var slot = world.AviableCharacterSlots[0];
        Assert.Equal(Spot(slot), Spot(pawn));
        Assert.Equal("K2", slot.PlayerInfo.text);
        Assert.Contains(pawn.CurrentCharacter, world.AviableCharacters);
        Assert.Equal("Waiting for other players", world.Infotext.text);

        Press("_Jump", "J1", "K1", "J3");
        Assert.Equal(Spot(world.AviableCharacterSlots[1]), Spot(Player("J1").ControlledPawn));
        Assert.Equal("Press ACTION when ready to play", world.Infotext.text);
        Assert.Equal(4, new[] { "K2", "J1", "K1", "J3" }.Select(s => Player(s).ControlledPawn.CurrentCharacter).Distinct().Count());
        Press("_Jump", "J4");
        Assert.Null(Player("J4").ControlledPawn);
        Press("_Jump=", "J1");
        Press("_Jump=x", "K1");
        Assert.Equal(PlayerMatchState.WaitingForMatch, Player("J1").MatchState);
        Assert.Equal(PlayerMatchState.WaitingForMatch, Player("K1").MatchState);
    }

    [Fact]
    public void VerticalInputSwapsTheCharacterOncePerPush()
    {
        var world = Load();
        Press("_Jump", "K1");
        var pawn = Player("K1").ControlledPawn;
        var first = pawn.CurrentCharacter;
        Input.Set("K1_Vertical", 1f);
        Scene.Hold(0.02f);
        var second = pawn.CurrentCharacter;
        Assert.NotSame(first, second);
        Scene.Hold(0.5f);
        Assert.Same(second, pawn.CurrentCharacter);
        Input.Set("K1_Vertical", 0f);
        Scene.Hold(0.02f);
        Scene.Hold(0.02f, "K1_Vertical=-1");
        Assert.NotSame(second, pawn.CurrentCharacter);
        Assert.Contains(pawn.CurrentCharacter, world.AviableCharacters);
    }

    [Fact]
    public void JumpMarksThePlayerReady()
    {
        var world = Load();
        var player = Player("K1");
        Press("_Jump", "K1");
        Assert.Equal(PlayerMatchState.SelectingAvatar, player.MatchState);
        Press("_Jump", "K1");
        Assert.Equal(PlayerMatchState.WaitingForMatch, player.MatchState);
        Assert.Equal("X", player.ControlledPawn.PawnInfo.TextMesh.text);
        Assert.Same(player.ControlledPawn.CurrentCharacter.ConfirmClip, player.AvatarPlace.ConfirmSource.clip);
        Assert.True(player.AvatarPlace.ConfirmSource.isPlaying);
        Assert.Equal(GameState.WaitForStart, world.CurrentState);
    }

    [Fact]
    public void ConfirmOpensTheControlsAndCancelClosesThemOrQuits()
    {
        var world = Load();
        Scene.Hold(0.1f, "Confirm");
        Assert.True(world.ControlsScreen.activeSelf);
        Assert.Equal(GameState.Controls, world.CurrentState);
        Scene.Hold(0.1f, "Cancel");
        Assert.False(world.ControlsScreen.activeSelf);
        Assert.False(Application.quitRequested);
        Scene.Hold(0.1f, "Cancel");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ReadyPlayersStartTheMatchAfterTheCameraMove()
    {
        var world = Load();
        Press("_Jump", "K1", "J1");
        Press("_Jump", "K1", "J1");
        Assert.Equal(GameState.MovingToCanvas, world.CurrentState);
        Assert.All(world.AviableCharacterSlots, s => Assert.Null(s.SpriteRenderrer.sprite));
        Assert.All(world.AviableCharacterSlots, s => Assert.Equal(string.Empty, s.PlayerInfo.text));
        Scene.Hold(1.5f);
        Assert.Equal(GameState.MovingToCanvas, world.CurrentState);
        Scene.Hold(0.6f);
        Assert.Equal(GameState.PreGame, world.CurrentState);

        var pawns = new[] { "K1", "J1" }.Select(s => Player(s).ControlledPawn).ToList();
        var starts = world.aviableStarts.Select(Spot).ToList();
        Assert.Contains(pawns, p => Spot(p).Equals(starts[0]));
        Assert.All(pawns, p => Assert.Contains(Spot(p), starts));
        Assert.NotEqual(Spot(pawns[0]), Spot(pawns[1]));
        Assert.All(pawns, p => Assert.Equal("0", p.PawnInfo.TextMesh.text));
    }

    [Fact]
    public void RoundOpensWithTheSolutionForTheDrawerThenPlay()
    {
        var world = StartMatch("K1", "J1");
        var closeEyes = world.MainGameSequence;
        var solution = (ShowSolution)closeEyes.Continuation;
        var drawer = new[] { "K1", "J1" }.Select(Player).Single(p => Spot(p.ControlledPawn).Equals(Spot(world.aviableStarts[0])));
        var ownPawn = drawer.ControlledPawn;
        Scene.Hold(0.1f);
        Assert.True(closeEyes.gameObject.activeSelf);
        Scene.Hold(3f);
        Assert.True(solution.gameObject.activeSelf);
        var answer = solution.Text.text;
        Assert.Contains(world.AviableQuestions, q => Answers(q).Contains(answer));
        Scene.Hold(3f);
        Assert.True(solution.Continuation.gameObject.activeSelf);
        Assert.Equal("6", world.SnakeCount.Text.text);
        Assert.False(drawer.ControlledPawn.IsSpectator);
        Assert.Equal(Spot(ownPawn), Spot(drawer.ControlledPawn));
        Assert.False(ownPawn.gameObject.activeSelf);

        Scene.Hold(6.1f);
        Assert.Equal(GameState.Playing, world.CurrentState);
        var texts = world.AnswerButtons.Select(b => b.Text.text).ToList();
        var question = world.AviableQuestions.Single(q => Answers(q).OrderBy(a => a).SequenceEqual(texts.OrderBy(a => a)));
        Assert.Equal(question.order.Select(i => Answers(question)[i]), texts);
        Assert.Equal(answer, world.AnswerButtons.Single(b => b.IsValidAnswer).Text.text);
        Assert.Equal("60", world.SnakeCount.Text.text);
        Scene.Hold(1f);
        Assert.Equal("59", world.SnakeCount.Text.text);
    }

    [Fact]
    public void DrawingLeavesPathsUnlessActionIsHeldAndStaysInsideTheWalls()
    {
        var world = PlayRound("K1", "J1");
        var drawer = Drawer("K1", "J1");
        var paths = world.Painter.PathContainer.transform.Cast<Transform>();
        Scene.Hold(1f, drawer.InputPrefix + "_Horizontal=1");
        var drawn = paths.Where(p => p.gameObject.activeSelf).ToList();
        Assert.True(drawn.Count > 5);
        Assert.All(drawn, p => Assert.Equal(0f, p.position.y));
        Assert.True(drawn.Max(p => p.position.x) > 3f);

        Scene.Hold(1f, drawer.InputPrefix + "_Horizontal=1", drawer.InputPrefix + "_Jump");
        Assert.Equal(drawn.Count, paths.Count(p => p.gameObject.activeSelf));
        Scene.Hold(2f, drawer.InputPrefix + "_Horizontal=1");
        Assert.InRange(drawer.ControlledPawn.transform.position.x, 7f, 7.75f);
    }

    [Fact]
    public void RightGuessScoresAndTheNextRoundHasAnotherDrawer()
    {
        var world = PlayRound("K1", "J1");
        var guesser = Guesser("K1", "J1");
        var valid = world.AnswerButtons.Single(b => b.IsValidAnswer);
        var answer = valid.Text.text;
        WalkOnto(guesser, valid);
        var pawn = guesser.ControlledPawn;
        Assert.Equal(1, guesser.Score);
        Assert.Equal("1", pawn.PawnInfo.TextMesh.text);
        Assert.Same(pawn.PawnResponse.SuccessSprite, pawn.PawnResponse.SpriteRenderer.sprite);

        Scene.Hold(2.1f);
        var endRoundSolution = (ShowSolution_EndRoundBtn)world.SnakeCount.Continuation;
        Assert.True(endRoundSolution.gameObject.activeSelf);
        Assert.Equal(answer, endRoundSolution.Text.text);
        Assert.All(world.AnswerButtons, b => Assert.Equal(string.Empty, b.Text.text));
        Assert.Null(pawn.PawnResponse.SpriteRenderer.sprite);
        Scene.Hold(3f);
        Assert.Equal(GameState.PreGame, world.CurrentState);
        Assert.Equal(Spot(world.aviableStarts[0]), Spot(pawn));
    }

    [Fact]
    public void WrongGuessFreezesTheGuesserAndEndsTheRoundWhenAllAreWrong()
    {
        var world = PlayRound("K1", "J1", "K2");
        var guessers = new[] { "K1", "J1", "K2" }.Select(Player).Where(p => p.ControlledPawn.IsSpectator).ToList();
        AnswerButton nearestWrong(PlayerController p, AnswerButton taken) => world.AnswerButtons.Where(b => !b.IsValidAnswer && b != taken)
            .OrderBy(b => Vector3.Distance(Spot(b), Spot(p.ControlledPawn))).First();
        var first = nearestWrong(guessers[0], null);
        WalkOnto(guessers[0], first);
        var pawn = guessers[0].ControlledPawn;
        Assert.Same(pawn.PawnResponse.FailureSprite, pawn.PawnResponse.SpriteRenderer.sprite);
        var at = Spot(pawn);
        Scene.Hold(0.5f, guessers[0].InputPrefix + "_Horizontal=1");
        Assert.Equal(at, Spot(pawn));
        Assert.NotEqual(string.Empty, world.SnakeCount.Text.text);

        WalkOnto(guessers[1], nearestWrong(guessers[1], first));
        Assert.Equal(string.Empty, world.SnakeCount.Text.text);
        Assert.True(world.SnakeCount.Continuation.gameObject.activeSelf);
    }

    [Fact]
    public void TimerWarnsOnceAndEndsTheRoundAtZero()
    {
        var world = PlayRound("K1", "J1");
        var snake = world.SnakeCount;
        Scene.Hold(49f);
        Assert.Equal("11", snake.Text.text);
        Assert.False(snake.Remaining10Seconds.isPlaying);
        Scene.Hold(1f);
        Assert.Equal("10", snake.Text.text);
        Assert.True(snake.Remaining10Seconds.isPlaying);
        snake.Remaining10Seconds.Stop();
        Scene.Hold(5f);
        Assert.False(snake.Remaining10Seconds.isPlaying);
        Scene.Hold(5f);
        Assert.True(snake.Continuation.gameObject.activeSelf);
        Scene.Hold(3f);
        Assert.Equal(GameState.PreGame, world.CurrentState);
    }

    [Fact]
    public void ReachingTheTargetScoreShowsTheWinnerThenTheIntro()
    {
        var world = PlayRound("K1", "J1");
        var guesser = Guesser("K1", "J1");
        guesser.Score = world.TargetScore - 1;
        WalkOnto(guesser, world.AnswerButtons.Single(b => b.IsValidAnswer));
        Scene.Hold(2.1f);
        Assert.True(world.winSeq.gameObject.activeSelf);
        Assert.Same(guesser.ControlledPawn.CurrentCharacter.Avatar, world.winSeq.WinnerSprite.sprite);
        Assert.Equal(world.TargetScore.ToString(), world.winSeq.TextMesh.text);
        Scene.Hold(5f);
        Assert.NotSame(world, World);
        Assert.True(World.IntroScreen.activeSelf);
    }

    [Fact]
    public void CancelDuringARoundReturnsToTheMenu()
    {
        var world = PlayRound("K1", "J1");
        Scene.Hold(0.1f, "Cancel");
        Assert.NotSame(world, World);
        Assert.True(World.IntroScreen.activeSelf);
    }

    [Fact]
    public void SequencesChainExpireAndReset()
    {
        var world = StartMatch("K1", "J1");
        var closeEyes = world.MainGameSequence;
        var countDown = (CountDown)closeEyes.Continuation.Continuation;
        Scene.Hold(3.1f);
        Assert.True(closeEyes.Continuation.IsRunning());
        Assert.False(closeEyes.IsRunning());
        Assert.False(closeEyes.gameObject.activeSelf);

        // CountDown outlasts the moment it starts play by one second, and starts it only once.
        Scene.Hold(10.6f);
        Assert.Equal("59", world.SnakeCount.Text.text);
        Assert.False(countDown.gameObject.activeSelf);

        closeEyes.ResetSequence();
        closeEyes.BeginSequence();
        Assert.True(closeEyes.IsRunning());
        Assert.True(closeEyes.gameObject.activeSelf);
    }

    [Fact]
    public void PainterKeepsItsMinimumDistanceAndReusesPathsPastPathsMax()
    {
        var world = Load();
        world.Painter.PathsMax = 5;
        Press("_Jump", "K1", "J1");
        Press("_Jump", "K1", "J1");
        Scene.Hold(14.3f);
        var drawer = Drawer("K1", "J1");
        var paths = world.Painter.PathContainer.transform;
        Scene.Hold(0.5f);
        Assert.Single(paths.Cast<Transform>(), p => p.gameObject.activeSelf);

        Scene.Hold(0.3f, drawer.InputPrefix + "_Horizontal=1");
        var drawn = paths.Cast<Transform>().Where(p => p.gameObject.activeSelf).Select(p => p.position.x).ToList();
        Assert.InRange(drawn.Count, 2, 4);
        Assert.All(drawn.Skip(1).Zip(drawn), d => Assert.True(d.First - d.Second >= world.Painter.minDistance));

        Scene.Hold(1f, drawer.InputPrefix + "_Horizontal=1");
        Assert.Equal(5, paths.childCount);
        Assert.True(paths.GetChild(0).position.x > paths.GetChild(4).position.x);
    }

    [Fact]
    public void QuestionOrderStaysAPermutationAndOrdersTheAnswers()
    {
        var question = Load().AviableQuestions[0];
        for (var i = 0; i < 50; i++)
        {
            question.GenerateRandomOrder();
            Assert.Equal(new[] { 0, 1, 2, 3 }, question.order.OrderBy(n => n));
        }
        question.order = new[] { 3, 2, 1, 0 };
        Assert.Equal(Answers(question).Reverse(), Enumerable.Range(0, 4).Select(question.GetOrdered));
    }
}
