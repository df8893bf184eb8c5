/*
 * Moves the character through move notifications posted on the shared center and through the
 * recorder's buttons, then checks where it stands on x and z. Moves() records every move posted
 * while a block runs, so a playback can be compared move for move and frame for frame with its
 * recording.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RecorderTests : SceneTest
{
    private static Transform Player => Controls.Instance.transform;

    private static void Post(Controls.MoveDirection direction, int times)
    {
        for (var i = 0; i < times; i++)
            NotificationCenter.defaultCenter.PostNotification(null, Controls.MoveNotification, new Hashtable {{Controls.MoveDirectionKey, direction}});
    }

    private static void AssertAt(float x, float z)
    {
        // Positions are compared to four decimal places, since the 0.05 steps add up float
        // rounding.
        Assert.Equal(x, Player.position.x, 4);
        Assert.Equal(0, Player.position.y, 4);
        Assert.Equal(z, Player.position.z, 4);
    }

    // Starts recording and holds W, W, D, then the Up and Right arrows together, one frame each.
    private static void Record()
    {
        Click("Start Recording");
        foreach (var keys in new[] {new[] {KeyCode.W}, new[] {KeyCode.W}, new[] {KeyCode.D}, new[] {KeyCode.UpArrow, KeyCode.RightArrow}})
        {
            Scene.HoldKeys(keys);
            Scene.RunFrame();
        }
    }

    // Each move posted while run() runs: its offset from run()'s first frame, and where it left
    // the character.
    private static List<string> Moves(Action run)
    {
        var moves = new List<string>();
        // The first frame run() runs is one frame later than now, so the offsets start at 0.00
        // there.
        var from = Time.time + Scene.FrameTime;
        Action<Notification> watch = n => moves.Add(string.Format("{0:0.00} ({1:0.00}, {2:0.00})", Time.time - from, Player.position.x, Player.position.z));
        NotificationCenter.defaultCenter.RegisterObserver(Controls.MoveNotification, watch);
        run();
        NotificationCenter.defaultCenter.RemoveObserver(Controls.MoveNotification, watch);
        return moves;
    }

    [Fact]
    public void EachMoveGoesOneStepOnItsAxisAndResetReturnsToTheStart()
    {
        Player.position = new Vector3(2, 0, 3);
        Scene.RunFrame();

        Post(Controls.MoveDirection.Forward, 20);
        // Twenty forward moves take z from 3 to 4, so each move is 0.05.
        AssertAt(2, 4);
        Post(Controls.MoveDirection.Backward, 4);
        Post(Controls.MoveDirection.Right, 3);
        Post(Controls.MoveDirection.Left, 1);
        // Four moves back give z = 4 - 0.2 = 3.8; three moves right and one left give x = 2 + 0.1
        // = 2.1.
        AssertAt(2.1f, 3.8f);

        Controls.Instance.Reset();
        // Reset goes back to where the character stood at its first frame, not to the origin.
        AssertAt(2, 3);
    }

    [Fact]
    public void MoveWithoutMoveDataIsLoggedAndMovesNothing()
    {
        Scene.RunFrame();
        NotificationCenter.defaultCenter.PostNotification(null, Controls.MoveNotification, new Hashtable());

        Assert.Contains("Error: Notification had no move data.", Log.ToString());
        AssertAt(0, 0);
    }

    [Fact]
    public void HeldKeysMoveTheCharacterWhileRecordingAndStopPutsItBack()
    {
        Scene.RunFrame();
        Assert.DoesNotContain("Playback", Scene.Buttons);

        Record();
        // W, W and Up give three forward steps (z = 0.15), and D and Right give two right steps (x
        // = 0.1).
        AssertAt(0.1f, 0.15f);

        Click("Stop Recording");
        AssertAt(0, 0);
        Scene.RunFrame();
        Assert.Contains("Playback", Scene.Buttons);
    }

    [Fact]
    public void PlaybackRetracesTheRecordingAtItsOffsetsAndEndsAtTheStart()
    {
        Scene.RunFrame();
        var recorded = Moves(Record);
        Click("Stop Recording");

        var played = Moves(() =>
        {
            Click("Playback");
            Frames(6);
        });

        // Four frames of keys give five moves, because the two arrows held together count as two.
        Assert.Equal(5, recorded.Count);
        // Equal strings mean the same moves at the same frame offsets, leading to the same
        // positions.
        Assert.Equal(recorded, played);
        AssertAt(0, 0);
        Assert.Equal(new[] {"New Dungeon", "Start Recording", "Playback"}, Scene.Buttons);
    }

    [Fact]
    public void StopPlaybackPutsTheCharacterBackAndPostsNoMore()
    {
        Scene.RunFrame();
        Record();
        Click("Stop Recording");
        Click("Playback");
        Frames(2);
        // By now the two recorded W moves have been replayed: z = 2 × 0.05.
        AssertAt(0, 0.1f);

        Click("Stop Playback");
        Frames(3);
        // Stopping puts the character back at the origin, and the three later frames do not move
        // it again.
        AssertAt(0, 0);
    }
}
