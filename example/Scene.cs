// The scene as the engine would load it, built from the game's own classes in src/, with every
// field that the scripts use set as the scene sets it. Missing art is a blank placeholder with a
// name. The example and the tests both start from here.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a reference to each script the program and the tests drive, so they reach components
/// without searching the scene.
/// </summary>
public class Scene
{
    public GameManager GameManager;
    public LookAtCamera Camera;
    public GSF_GameController Controller;
    public CrewMaterial CrewMaterial;
    public TaskManager TaskManager;
    public Fuel Fuel;
    public Tires Tires;
    public Wheel Wheel;
    public Windshield Windshield;
    public Radiator Radiator;

    /// <summary>
    /// The order gives each view the index LookAtCamera documents for Targets, 0 for the overview
    /// up to 9 for the radiator; the tests check CurrentTarget against these numbers.
    /// </summary>
    static readonly string[] Views = { "Overview", "Fuel", "Jack Left", "Wheel 1", "Wheel 2", "Jack Right", "Wheel 3", "Wheel 4", "Windshield", "Radiator" };

    /// <summary>Clears the engine stand-in and builds the scene for this level and team.</summary>
    public static Scene Build(int level, string team)
    {
        // Clearing first keeps objects of an earlier Build out of the scene, where lookups by type
        // or tag would otherwise find the old ones first.
        EngineLoop.NewScene();
        Scene scene = new Scene();

        scene.GameManager = new GameObject("GameManager").AddComponent<GameManager>();
        // Set before any frame runs, so the scripts already see the level and team when
        // EngineLoop.Frame first gives them Awake and Start.
        scene.GameManager.CurrentLevel = level;
        scene.GameManager.CurrentTeam = team;

        // FindGameObjectWithTag returns the first object with a given tag, so this tag and
        // GameController below are each given to one object only.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        scene.Camera = camera.AddComponent<LookAtCamera>();
        scene.Camera.Targets = new Transform[Views.Length];
        for (int i = 0; i < Views.Length; i++)
        {
            scene.Camera.Targets[i] = new GameObject("View " + Views[i]).transform;
            // Each view gets its own x so the camera's position differs per target; rotations keep
            // their zero default.
            scene.Camera.Targets[i].position = new Vector3(i, 2, -5);
        }

        GameObject controller = new GameObject("GameController") { tag = "GameController" };
        scene.Controller = controller.AddComponent<GSF_GameController>();

        GameObject crew = new GameObject("Crew");
        scene.CrewMaterial = crew.AddComponent<CrewMaterial>();
        // One material per team, named after it; members keep Plain Suit when the team matches
        // none of these, as UnknownTeamLeavesCrewOutfits expects.
        scene.CrewMaterial.CrewTextures = new[] { Material("Blasters"), Material("Fazbro"), Material("Rogue"), Material("Toucans") };
        scene.CrewMaterial.Crew = new CrewMember[4];
        for (int i = 0; i < scene.CrewMaterial.Crew.Length; i++)
        {
            CrewMember member = scene.CrewMaterial.Crew[i] = Child<CrewMember>(crew, "Crew Member " + i);
            member.body = Child<Renderer>(member.gameObject, "Body");
            member.Helmet = Child<Renderer>(member.gameObject, "Helmet");
            // Body and helmet share one placeholder per member until a team material replaces it.
            member.body.material = member.Helmet.material = Material("Plain Suit");
        }

        GameObject car = new GameObject("Car");
        GameObject canvas = new GameObject("Canvas");
        GameObject manager = new GameObject("TaskManager");
        manager.AddComponent<AudioSource>();
        TaskManager tasks = scene.TaskManager = manager.AddComponent<TaskManager>();
        // The order matters to the board: every board image starts on index 1, Ready, and the
        // tests look for Complete and Not Ready by name.
        tasks.TaskStates = Sprites("Complete", "Ready", "Not Ready");
        tasks.Clips = new[] { new AudioClip { name = "Task Complete" }, new AudioClip { name = "Pitwall Feedback" } };
        tasks.TaskStatus = Child<Animator>(canvas, "Task Status");
        // Program's Popup reads and then clears this text, and the tests check it for the status
        // words.
        tasks.TaskStatus_text = Child<Text>(tasks.TaskStatus.gameObject, "Text");
        tasks.TimerStatus = Child<Animator>(canvas, "Timer Status");
        tasks.TimerStatus_text = Child<Text>(tasks.TimerStatus.gameObject, "Text");
        tasks.RaceButton = Child<Image>(canvas, "Race Button");
        tasks.RaceButton.sprite = new Sprite { name = "Race Button" };
        // Starts disabled; TasksStartInLevelOrderThenGoRaceIsReady expects it enabled once every
        // task is done.
        tasks.RaceButton.gameObject.AddComponent<Animator>().enabled = false;
        tasks.GoRaceImg = new Sprite { name = "Go Race" };

        Fuel fuel = scene.Fuel = Child<Fuel>(manager, "Fuel");
        // Only the fuel controls start visible; every other task's controls start hidden, and a
        // hidden parent hides all its children through activeInHierarchy.
        fuel.FuelControls = Child(canvas, "Fuel Controls", true);
        fuel.FuelButton = Child(fuel.FuelControls, "Fuel Button", true);
        fuel.FuelButtonHighlight = Child(fuel.FuelButton, "Highlight", true);
        fuel.FuelBar = Child(fuel.FuelControls, "Fuel Bar", true);
        fuel.FuelFill = Child<Image>(fuel.FuelBar, "Fill");
        // An Image starts full at 1 here, so the fuel bar is emptied before the first frame.
        fuel.FuelFill.fillAmount = 0;
        fuel.FuelSound = fuel.gameObject.AddComponent<AudioSource>();

        Tires tires = scene.Tires = Child<Tires>(manager, "Tires");
        tires.TireControls = Child(canvas, "Tire Controls", false);
        tires.Jack = Child(tires.TireControls, "Jack", false);
        tires.JackSlider = Child<Slider>(tires.Jack, "Jack Slider");
        // Starts midway, between the 0.1 and 0.9 that the tests use as the two ends of a jack
        // stroke.
        tires.JackSlider.value = 0.5f;
        tires.StockBody = car.AddComponent<Animator>();
        tires.JackSound = tires.gameObject.AddComponent<AudioSource>();

        // The wheel's object hangs under the tires' object rather than under the task manager.
        Wheel wheel = scene.Wheel = Child<Wheel>(tires.gameObject, "Wheel");
        wheel.Wheels = Child(tires.TireControls, "Wheels", false);
        wheel.Wheels.AddComponent<Animator>();
        wheel.HighlightNut = Child(wheel.Wheels, "Highlight Nut", false);
        wheel.HighlightNut.AddComponent<Animator>();
        wheel.NutStates = Sprites("Nut Loose", "Nut Tight", "Nut");
        wheel.Nuts = new GameObject[6];
        for (int i = 0; i < wheel.Nuts.Length; i++)
        {
            Image nut = Child<Image>(wheel.Wheels, "Nut " + i);
            // Index 2 of NutStates is the plain Nut sprite, shown before any nut is worked.
            nut.sprite = wheel.NutStates[2];
            wheel.Nuts[i] = nut.gameObject;
        }
        wheel.Drill = Child(tires.TireControls, "Drill", false);
        wheel.DrillLooseObj = Child(wheel.Drill, "Drill Loose", false);
        wheel.DrillTightObj = Child(wheel.Drill, "Drill Tight", false);
        wheel.MachineButton = Child(wheel.Drill, "Machine Button", false);
        wheel.DrillSlider = Child<Slider>(wheel.Drill, "Drill Slider");
        wheel.NutChange = wheel.gameObject.AddComponent<AudioSource>();

        Windshield windshield = scene.Windshield = Child<Windshield>(manager, "Windshield");
        windshield.WindshieldControls = Child(canvas, "Windshield Controls", false);
        windshield.ShieldPanel = Child(windshield.WindshieldControls, "Shield Panel", false);
        // Three panel parts; the wiper test presses the button once for each.
        windshield.PanelParts = new Animator[3];
        for (int i = 0; i < windshield.PanelParts.Length; i++)
            windshield.PanelParts[i] = Child<Animator>(windshield.ShieldPanel, "Panel Part " + i);
        windshield.ViperButton = Child(windshield.WindshieldControls, "Wiper Button", false);
        windshield.Viper = Child(windshield.WindshieldControls, "Wiper", false);
        windshield.Viper.AddComponent<Animator>();
        windshield.ViperSound = windshield.gameObject.AddComponent<AudioSource>();

        Radiator radiator = scene.Radiator = Child<Radiator>(manager, "Radiator");
        radiator.RadiatorControls = Child(canvas, "Radiator Controls", false);
        radiator.RadiatorPanel = Child(radiator.RadiatorControls, "Radiator Panel", false);
        radiator.Bolts = Child<Animator>(radiator.RadiatorPanel, "Bolts");
        radiator.RadiatorButton = Child(radiator.RadiatorControls, "Blower Button", false);
        radiator.Blower = Child(radiator.RadiatorControls, "Blower", false);

        Image[] board = new Image[4];
        for (int i = 0; i < board.Length; i++)
        {
            // Casting the index to Pitstop names each board after its task, and the array order
            // matches the Tasks fields below, 0 fuel to 3 radiator.
            board[i] = Child<Image>(canvas, "Board " + (Pitstop)i);
            board[i].sprite = tasks.TaskStates[1];
        }
        tasks.PitstopTasks = new Tasks { FuelLoginc = fuel, TireLogic = tires, Fuel = board[0], Tires = board[1], Windshield = board[2], Radiator = board[3] };
        return scene;
    }

    /// <summary>
    /// The GameObject constructor adds the object to the scene, so it takes part in frames and
    /// lookups; set inactive, it and all its children read as hidden through activeInHierarchy.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// The child is always active, so whether it shows depends on its parents; the component takes
    /// the child's name.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        return Child(parent, name, true).AddComponent<T>();
    }

    static Material Material(string name)
    {
        return new Material { name = name };
    }

    static Sprite[] Sprites(params string[] names)
    {
        return System.Array.ConvertAll(names, name => new Sprite { name = name });
    }
}
