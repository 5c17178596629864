// The host's part: builds in code the scene that a Unity scene file would hold, then runs frames
// from typed input and prints what the scripts did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in its constructor and keeps the objects that Report reads back; Run
/// drives PlayerLoop frames from one line of input, and Main alternates the two, printing a report
/// after each line that parsed.
/// </summary>
public class Game
{
    /// <summary>
    /// Layer numbers, used both as GameObject.layer and as bit positions in masks: 1 &lt;&lt;
    /// Ground is 256, 1 &lt;&lt; Placed 512, 1 &lt;&lt; Cart 1024.
    /// </summary>
    public const int Ground = 8, Placed = 9, Cart = 10;
    /// <summary>
    /// Report indexes this by a piece's objectType, so type 0 prints as Rail and 2 as RailEdge; a
    /// type outside 0 to 2 throws.
    /// </summary>
    static readonly string[] pieceNames = { "Rail", "IO", "RailEdge" };
    /// <summary>
    /// Input words are split on spaces, so each axis gets a short name here that maps to the
    /// engine's name, which contains a space.
    /// </summary>
    static readonly Dictionary<string, string> axisNames = new Dictionary<string, string>
    {
        ["MouseX"] = "Mouse X", ["MouseY"] = "Mouse Y", ["Scroll"] = "Mouse ScrollWheel"
    };

    public readonly GameObject player, camera, hand, wheel, spinner;
    public readonly SpawnObjects spawn;
    public readonly Image buildImage, bImage;

    /// <summary>
    /// Every new GameObject adds itself to PlayerLoop.scene, and Live walks that list in order, so
    /// scripts run each frame in the order their objects are made here: player, then camera, then
    /// hand, then the rest.
    /// </summary>
    public Game()
    {
        // Clearing first empties the scene list, queued destroys, invokes, time and input, so
        // objects from an earlier Game take no part.
        PlayerLoop.Clear();
        // A centre at y -0.5 and a height of 1 put the ground's top face at y 0.
        GameObject ground = new GameObject("Ground") { layer = Ground };
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.center = new Vector3(0, -0.5f, 0);
        groundBox.size = new Vector3(200, 1, 200);

        Transform orientation = new GameObject("Orientation").transform;
        player = new GameObject("Player");
        // The player's 2-high box is centred on it, so at y 1 it spans y 0 to 2 and rests on the
        // ground's top face from the first frame.
        player.transform.position = new Vector3(1, 1, -2);
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.moveSpeed = 7;
        movement.groundDrag = 5;
        movement.jumpForce = 5;
        movement.jumpCooldown = 0.25f;
        movement.airMultiplier = 0.4f;
        movement.sprintMultiplier = 1.5f;
        movement.playerHeight = 2;
        movement.whatIsGround = 1 << Ground;
        // The same Orientation transform is handed to the movement, camera look and hand scripts.
        movement.orientation = orientation;

        // Mouse axes count in degrees a frame: 50 frames a second times 1/50.
        camera = new GameObject("Camera");
        CamMovement look = camera.AddComponent<CamMovement>();
        look.sensX = look.sensY = 1 / PlayerLoop.step;
        look.orientation = orientation;
        camera.AddComponent<MoveCamera>().playerPosition = player.transform;

        hand = new GameObject("Hand");
        HandMover handMover = hand.AddComponent<HandMover>();
        handMover.orientation = orientation;
        handMover.playerPosition = player.transform;
        hand.AddComponent<Animator>();
        hand.AddComponent<AnimateArm>();

        spawn = camera.AddComponent<SpawnObjects>();
        spawn.CameraPos = camera.transform;
        spawn.gridSize = 2;
        spawn.whatIsGround = 1 << Ground;
        spawn.placedObject = 1 << Placed;
        // The pieces and holograms are prefabs kept out of the scene; Instantiate's clones are new
        // GameObjects, so they join the scene.
        spawn.Rail = Piece("Rail");
        spawn.IO = Piece("IO");
        spawn.RailEdge = Piece("RailEdge");
        spawn.RailHolo = Prefab("RailHolo");
        spawn.IOHolo = Prefab("IOHolo");
        spawn.RailEdgeHolo = Prefab("RailEdgeHolo");
        spawn.HologramMaterial = new Material { name = "HologramMaterial" };
        spawn.HologramDeleteMaterial = new Material { name = "HologramDeleteMaterial" };

        // The cart is a template: it is fully set up, then deactivated, so Live skips its
        // components and Carts leaves it out of the report, though it stays in the scene list.
        GameObject cart = new GameObject("cart") { layer = Cart };
        BoxCollider cartBox = cart.AddComponent<BoxCollider>();
        cartBox.center = new Vector3(0, 0, 0.5f);
        cart.AddComponent<Renderer>();
        CartController controller = cart.AddComponent<CartController>();
        controller.speed = 3;
        controller.CameraTransform = camera.transform;
        controller.cartObject = 1 << Cart;
        cart.SetActive(false);
        CartSpawner cartSpawner = camera.AddComponent<CartSpawner>();
        cartSpawner.CameraTransform = camera.transform;
        cartSpawner.Cart = cart;
        cartSpawner.placedObject = 1 << Placed;

        buildImage = new GameObject("BuildImage").AddComponent<Image>();
        bImage = new GameObject("BImage").AddComponent<Image>();
        HandleGUI gui = camera.AddComponent<HandleGUI>();
        gui.spawnScript = spawn;
        gui.BuildImage = buildImage;
        gui.BImage = bImage;
        gui.buildIcon = new Sprite { name = "build" };
        gui.breakIcon = new Sprite { name = "break" };
        gui.CameraTransform = camera.transform;
        gui.cart = 1 << Cart;

        wheel = new GameObject("Wheel");
        wheel.transform.position = new Vector3(20, 1, 20);
        // The wheel has no BoxCollider, so Rigidbody.Step finds no floor under it; with gravity
        // on, it would fall without stopping.
        wheel.AddComponent<Rigidbody>().useGravity = false;
        Renderer motion = wheel.AddComponent<Renderer>();
        motion.material = new Material { name = "MotionVectors" };
        ExampleWheelController wheelController = wheel.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 50;
        wheelController.motionVectorRenderer = motion;

        spinner = new GameObject("Spinner");
        spinner.AddComponent<AutoRotate>();
    }

    // A prefab stays out of play; missing art is a blank renderer.
    static GameObject Prefab(string name)
    {
        // The GameObject constructor puts the object in the scene; removing it at once keeps its
        // components out of Live, so it gets no frame messages and ray casts cannot hit it.
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<Renderer>().material = new Material { name = name };
        PlayerLoop.scene.Remove(prefab);
        return prefab;
    }

    // An imported model's rotation, so that turning it about its z turns it about the vertical; its
    // pivot is the cell corner that SpawnObjects offsets per rotation, and its low box lies inside
    // the cell, clear of the corners where the neighbour probes start.
    static GameObject Piece(string name)
    {
        GameObject piece = Prefab(name);
        piece.layer = Placed;
        piece.transform.rotation = Quaternion.Euler(-90, 0, 0);
        // ObjectData is copied into every clone, which is how Pieces finds placed pieces.
        piece.AddComponent<ObjectData>();
        BoxCollider box = piece.AddComponent<BoxCollider>();
        // Traced through the quaternions: the -90 turn about x sends the model's z to world up and
        // its y to world -z, so at this rotation the box covers x 0.1 to 1.9, y 0 to 0.2 and z
        // -1.9 to -0.1 from the pivot, 0.1 inside each edge of a 2-unit cell.
        box.center = new Vector3(1, 1, 0.1f);
        box.size = new Vector3(1.8f, 1.8f, 0.2f);
        return piece;
    }

    /// <summary>
    /// Prefabs are out of the scene, so only placed copies are found, and only once their
    /// objectNode is set.
    /// </summary>
    public IEnumerable<ObjectData> Pieces() => PlayerLoop.scene.Select(o => o.GetComponent<ObjectData>()).Where(d => d != null && d.objectNode != null);

    public IEnumerable<CartController> Carts() => PlayerLoop.scene.Where(o => o.activeSelf).Select(o => o.GetComponent<CartController>()).Where(c => c != null);

    /// <summary>
    /// One input line: an optional frame count (1 if left out), then the keys held on those frames
    /// (KeyCode names, Mouse0 for the left button) and axis values such as MouseX=30. Keys are let go
    /// at the end of the line.
    /// </summary>
    public void Run(string line)
    {
        // A later number word replaces an earlier one, so "2 3 W" runs 3 frames; "0 W" runs none,
        // yet Main still prints a report.
        int frames = 1;
        // Clearing first releases the last line's keys and the record of what was held, so a key
        // named again is a fresh press: on "3 Space", GetKeyDown(Space) is true on the first frame
        // only and GetKey on all three.
        Input.Clear();
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] axis = word.Split('=');
            // An axis value holds on every frame of the line. A word whose name part is not a
            // known axis, such as "Foo=3", falls through to Enum.Parse and throws
            // ArgumentException; a bad number throws FormatException.
            if (axis.Length == 2 && axisNames.ContainsKey(axis[0])) Input.axes[axisNames[axis[0]]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            else if (char.IsDigit(word[0])) frames = int.Parse(word);
            else Input.held.Add(Enum.Parse<KeyCode>(word, true));
        }
        for (int i = 0; i < frames; i++) PlayerLoop.Frame();
    }

    public string Report()
    {
        StringBuilder text = new StringBuilder();
        Animator animator = hand.GetComponent<Animator>();
        Rigidbody wheelBody = wheel.GetComponent<Rigidbody>();
        string mode = spawn.isSpawning ? "build" : spawn.isDeleting ? "delete" : "none";
        text.AppendLine($"player {player.transform.position}  cursor {Cursor.lockState}, visible {Cursor.visible}");
        text.AppendLine($"camera {camera.transform.position} facing {camera.transform.forward}");
        text.AppendLine($"hand {hand.transform.position} facing {hand.transform.forward}");
        text.AppendLine($"tool {mode}  icon {(buildImage.enabled ? buildImage.sprite.name : "hidden")}  B prompt {(bImage.enabled ? "shown" : "hidden")}");
        foreach (ObjectData piece in Pieces())
        {
            // Each connected node prints as "-" when the slot is null, the neighbour's cell when
            // its object is alive, or "removed" when that object has been destroyed and so tests
            // false.
            string links = string.Join(" ", piece.ConnectedNodes.Select(n => n == null ? "-" : n.dataObject ? Cell(n.dataObject.GetComponent<ObjectData>()) : "removed"));
            text.AppendLine($"piece {pieceNames[piece.objectType]} cell {Cell(piece)} rotation {piece.objectRotation} links {links}");
        }
        foreach (CartController cart in Carts())
        {
            text.AppendLine($"cart {cart.transform.position} yaw {Yaw(cart.transform):F0} moving {cart.isMoving}");
        }
        text.AppendLine($"arm triggers {string.Join(" ", animator.triggers)}");
        // Adding 0f turns a negative zero into positive zero, so a zero prints as 0.000 rather
        // than -0.000.
        text.AppendLine($"wheel angular velocity {wheelBody.angularVelocity} _MotionAmount {(wheel.GetComponent<Renderer>().material.GetFloat("_MotionAmount") + 0f).ToString("F3", CultureInfo.InvariantCulture)}");
        text.Append($"spinner facing {spinner.transform.forward}");
        // Triggers are cleared once read, so each report lists only those set since the previous
        // report.
        animator.triggers.Clear();
        return text.ToString();
    }

    static string Cell(ObjectData piece) => $"({piece.gridPosX}, {piece.gridPosZ})";

    // Degrees the cart's model has turned about the vertical, from its x axis.
    public static float Yaw(Transform transform) => (float)Math.Atan2(-transform.right.z, transform.right.x) * Mathf.Rad2Deg;

    /// <summary>
    /// For a rotation of Euler(0, 90, 0), the right axis is (0, 0, -1) and Yaw gives Atan2(1, 0) =
    /// 90, the same sign as Euler's y.
    /// </summary>
    public static void Main()
    {
        Game game = new Game();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                game.Run(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                // Only bad input is caught: the message is printed, the report is skipped and the
                // next line is read. Any other exception leaves Main, while a script's exception
                // inside a frame is logged by MonoBehaviour.Call and never reaches here.
                Console.WriteLine($"not understood: {line} ({e.Message})");
                continue;
            }
            Console.WriteLine(game.Report());
        }
    }
}
