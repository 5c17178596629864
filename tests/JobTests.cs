/*
 * Tests that drive a whole Game through lines of scripted input and then check the scene it
 * leaves: player movement, camera and hand, piece placement and deletion with the links between
 * neighbouring pieces, carts riding the track, the HUD images, and two spinning objects. Every
 * test either starts a fresh Game or keeps feeding the same one, so state such as placed pieces,
 * the current mode and the view carries from one Play call to the next. The two track scripts are
 * shared starting points that several tests extend.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test builds the example's scene and types lines into it as a user would.
public class JobTests
{
    // IO (0, 0) turned once, Rail (0, 1) turned once, IO (0, 2) turned three times; then out of build
    // mode, looking at the first end piece.
    static readonly string[] straightTrack =
    {
        "10", "1 Alpha1", "1 Scroll=-1", "1 R", "1 MouseY=-20", "1 Mouse0",
        "1 Scroll=1", "1 R", "1 MouseY=8", "1 Mouse0",
        "1 Scroll=-1", "1 R", "1 R", "1 R", "1 MouseY=4", "1 Mouse0", "1 Alpha1", "1 MouseY=-10"
    };

    // RailEdge (0, 1) joining back and right, IO (0, 0) and IO (1, 1); then looking at the first IO.
    static readonly string[] cornerTrack =
    {
        "10", "1 Alpha1", "1 Scroll=1", "1 R", "1 R", "1 MouseY=-12", "1 Mouse0",
        "1 Scroll=-1", "1 Scroll=-1", "1 R", "1 MouseY=-8", "1 Mouse0",
        "1 Scroll=1", "1 Scroll=-1", "1 MouseX=21.8 MouseY=9.5", "1 Mouse0", "1 Alpha1", "1 MouseX=-21.8 MouseY=-7.5"
    };

    /// <summary>
    /// Starts from a new Game, so nothing from an earlier test's Game is reused.
    /// </summary>
    static Game Play(params string[] lines) => Play(new Game(), lines);

    /// <summary>
    /// Hands each line to Game.Run in order and returns the same game, so a test can keep scripting
    /// it after asserting.
    /// </summary>
    static Game Play(Game game, params string[] lines)
    {
        foreach (string line in lines) game.Run(line);
        return game;
    }

    /// <summary>
    /// Output is collected only while these lines run; the finally puts the original writer back
    /// even if Run throws, so later tests still write to the real console.
    /// </summary>
    static string Logged(Game game, params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { Play(game, lines); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// Yields null when no piece is at the cell, which the deletion tests rely on, and throws if
    /// two pieces share one cell.
    /// </summary>
    static ObjectData Piece(Game game, int x, int z) => game.Pieces().SingleOrDefault(p => p.gridPosX == x && p.gridPosZ == z);

    /// <summary>
    /// The range is inclusive at both ends: expected 1 with the default 0.05 accepts anything from
    /// 0.95 to 1.05.
    /// </summary>
    static void Near(float expected, float actual, float within = 0.05f) => Assert.InRange(actual, expected - within, expected + within);

    [Fact]
    public void WalkSprintAndJump()
    {
        Game game = Play("10", "50 W");
        Transform player = game.player.transform;
        Assert.InRange(player.position.z, 4f, 5.1f);
        Play(game, "50 LeftShift W");
        Vector3 velocity = game.player.GetComponent<Rigidbody>().velocity;
        // The vertical part is dropped so that only ground speed is compared with 10.5.
        Near(10.5f, new Vector3(velocity.x, 0, velocity.z).magnitude);

        // Space held through the jump: no second jump in the air once the cooldown is over.
        Play(game, "25 Space");
        Assert.InRange(player.position.y, 1.4f, 1.7f);
        Play(game, "100");
        Near(1f, player.position.y);
        Near(1f, player.position.x);
    }

    [Fact]
    public void LookAround()
    {
        // The test expects the camera to end up pointing straight down while the hand stays level
        // and faces +x, so the hand takes the turn but not the pitch.
        Game game = Play("10", "1 MouseX=90 MouseY=-120");
        Near(-1f, game.camera.transform.forward.y);
        Near(1f, game.hand.transform.forward.x);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);

        Play(game, "50 W");
        Vector3 player = game.player.transform.position;
        Assert.True(player.x > 5f);
        // The camera must sit exactly on the player's position, while the hand sits 0.5 above it.
        Assert.Equal(player, game.camera.transform.position);
        Assert.Equal(player + Vector3.up * 0.5f, game.hand.transform.position);
    }

    [Fact]
    public void SwingArmOncePerClick()
    {
        Game game = Play("10", "5 Mouse0");
        Assert.Equal(new[] { "SwingArm" }, game.hand.GetComponent<Animator>().triggers);
        // Each click line adds exactly one trigger, even though the first click line spans 5
        // steps.
        Play(game, "1 Mouse0");
        Assert.Equal(2, game.hand.GetComponent<Animator>().triggers.Count);
    }

    [Fact]
    public void BuildStraightTrack()
    {
        Game game = Play(straightTrack);
        ObjectData start = Piece(game, 0, 0), rail = Piece(game, 0, 1), end = Piece(game, 0, 2);
        Assert.Equal((1, 1), (start.objectType, start.objectRotation));
        Assert.Equal((0, 1), (rail.objectType, rail.objectRotation));
        Assert.Equal((1, 3), (end.objectType, end.objectRotation));
        // The rail's order is the end piece first and then the start piece; Assert.Equal on arrays
        // checks that order.
        Assert.Equal(new[] { rail.objectNode }, start.ConnectedNodes);
        Assert.Equal(new[] { end.objectNode, start.objectNode }, rail.ConnectedNodes);
        Assert.Equal(new[] { rail.objectNode }, end.ConnectedNodes);
    }

    [Fact]
    public void BuildRules()
    {
        // With the sky in view there is no cell, so a click places nothing.
        Game game = Play("10", "1 Alpha1", "1 MouseY=30", "1 Mouse0");
        Assert.Empty(game.Pieces());

        // Scrolling up from Rail wraps to RailEdge, and down from RailEdge back to Rail; a click on an
        // occupied cell places nothing.
        Play(game, "1 Scroll=1", "1 MouseY=-50", "1 Mouse0", "1 Mouse0");
        // Assert.Single also shows that the second click on the same cell added nothing; type 2 is
        // the wrapped RailEdge.
        Assert.Equal(2, Assert.Single(game.Pieces()).objectType);
        Play(game, "1 Scroll=-1", "1 MouseY=8", "1 Mouse0");
        Assert.Equal(0, Piece(game, 0, 1).objectType);
        Assert.Equal(2, game.Pieces().Count());
    }

    [Fact]
    public void DeletePiece()
    {
        // With the sky in view a click deletes nothing.
        Game game = Play(straightTrack);
        // The trailing Alpha1 of the track script has already left build mode, so Alpha2 is
        // expected to enter delete mode.
        Play(game, "1 Alpha2", "1 MouseY=60", "1 Mouse0");
        Assert.Equal(3, game.Pieces().Count());

        Play(game, "1 MouseY=-54");
        Vector3 railPosition = Piece(game, 0, 1).transform.position;
        // The delete hologram counts only if its renderer is visible, uses the delete material and
        // sits exactly on the rail.
        Assert.Contains(PlayerLoop.scene, o => o.GetComponent<Renderer>() is Renderer r && r.enabled
            && r.material == game.spawn.HologramDeleteMaterial && o.transform.position.Equals(railPosition));

        Play(game, "1 Mouse0");
        Assert.Null(Piece(game, 0, 1));
        Assert.Null(Piece(game, 0, 0).objectNode.forward);
        // Each end piece keeps a single slot that now holds null rather than an empty list, the
        // one-neighbour shape that ObjectDataTests gives type 1.
        Assert.Equal(new GridDataNode[] { null }, Piece(game, 0, 0).ConnectedNodes);
        Assert.Equal(new GridDataNode[] { null }, Piece(game, 0, 2).ConnectedNodes);
    }

    [Fact]
    public void PlaceAndRemoveCart()
    {
        Game game = Play(straightTrack);
        Play(game, "1 MouseY=8", "1 C");
        Assert.Empty(game.Carts());

        Play(game, "1 MouseY=-8", "1 C");
        Transform cart = Assert.Single(game.Carts()).transform;
        // A cart placed on the first end piece takes that piece's cell position (1, 0, 1) and its
        // rotation.
        Assert.Equal(new Vector3(1, 0, 1), cart.position);
        Assert.Equal(Piece(game, 0, 0).transform.rotation, cart.rotation);

        Play(game, "1 MouseY=6", "1 V", "1");
        Assert.Empty(game.Carts());
    }

    [Fact]
    public void RideToTheFarEndAndBack()
    {
        Game game = Play(straightTrack);
        Play(game, "1 C", "1 B", "10");
        CartController cart = Assert.Single(game.Carts());
        Assert.True(cart.isMoving);

        Play(game, "50");
        Assert.False(cart.isMoving);
        // After the ride the cart must be stopped near the far end, not past it.
        Assert.InRange(cart.transform.position.z, 4.5f, 5f);

        Play(game, "1 MouseY=10", "1 B", "60");
        Assert.False(cart.isMoving);
        // Looking back along the track and pressing B again brings the cart back near the start.
        Assert.InRange(cart.transform.position.z, 1f, 1.5f);
    }

    [Fact]
    public void RideTurnsThroughCorner()
    {
        Game game = Play(cornerTrack);
        Play(game, "1 C", "1 B", "60");
        Transform cart = Assert.Single(game.Carts()).transform;
        Assert.InRange(cart.position.x, 2.5f, 3f);
        Near(3f, cart.position.z);
        // The absolute value is taken because a yaw of 180 and one of -180 are the same heading.
        Near(180f, Math.Abs(Game.Yaw(cart)), 0.5f);
    }

    [Fact]
    public void GapInTrackStopsCart()
    {
        Game game = Play(straightTrack);
        Play(game, "1 C", "1 Alpha2", "1 MouseY=6", "1 Mouse0", "1 Alpha2", "1 MouseY=-6");
        // The cart must stay where it was placed instead of moving into the gap.
        Assert.Contains("Incomplete Path", Logged(game, "1 B", "20"));
        CartController cart = Assert.Single(game.Carts());
        Assert.Equal(new Vector3(1, 0, 1), cart.transform.position);

        // A rail put back into the gap joins the track again.
        Play(game, "1 Alpha1", "1 R", "1 MouseY=6", "1 Mouse0", "1 Alpha1", "1 MouseY=-6", "1 B", "60");
        Assert.InRange(cart.transform.position.z, 4.5f, 5f);
    }

    [Fact]
    public void DeletingPathUnderMovingCartDestroysIt()
    {
        Game game = Play(straightTrack);
        // The delete click lands while the cart is still moving, five steps after B.
        Play(game, "1 C", "1 B", "5", "1 Alpha2", "1 Mouse0", "1");
        Assert.Empty(game.Carts());
    }

    [Fact]
    public void HudFollowsModeAndCart()
    {
        Game game = Play("10", "1 Alpha1");
        Assert.True(game.buildImage.enabled);
        Assert.Equal("build", game.buildImage.sprite.name);
        Play(game, "1 Alpha2");
        Assert.Equal("break", game.buildImage.sprite.name);
        Play(game, "1 Alpha2");
        Assert.False(game.buildImage.enabled);

        // The first line is skipped because this game has already run its opening step.
        Play(game, straightTrack.Skip(1).ToArray());
        Play(game, "1 C", "1");
        Assert.True(game.bImage.enabled);
        Play(game, "1 B", "1");
        Assert.False(game.bImage.enabled);
    }

    [Fact]
    public void SpinAboutEnabledAxes()
    {
        Game game = new Game();
        AutoRotate spin = game.spinner.GetComponent<AutoRotate>();
        spin.RotateOnX = spin.RotateOnZ = false;
        Play(game, "50");
        Vector3 forward = game.spinner.transform.forward;
        // A yaw of 5 degrees gives forward.x = sin 5° ≈ 0.0872, and forward.y stays 0 because X
        // and Z are switched off.
        Near((float)Math.Sin(5 * Math.PI / 180), forward.x, 0.001f);
        Near(0f, forward.y, 0.001f);
    }

    [Fact]
    public void WheelSpinsAndSetsMotionAmount()
    {
        Game game = Play("10", "10 UpArrow");
        Material material = game.wheel.GetComponent<Renderer>().material;
        Rigidbody body = game.wheel.GetComponent<Rigidbody>();
        Assert.True(body.angularVelocity.x < -5f);
        // The material's value is the wheel's spin divided by -100, so an angular velocity of -10
        // gives 0.1.
        Near(-body.angularVelocity.x / 100f, material.GetFloat("_MotionAmount"), 0.0001f);
        Play(game, "250 UpArrow");
        Near(-100f, body.angularVelocity.x);
        // At -100 the plain ratio would be 1, but the material must read 0.25, so the value is
        // capped; DownArrow must reach the opposite cap of -0.25.
        Assert.Equal(0.25f, material.GetFloat("_MotionAmount"));
        Play(game, "250 DownArrow");
        Assert.Equal(-0.25f, material.GetFloat("_MotionAmount"));
    }
}
