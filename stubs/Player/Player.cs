// Stand-in for the Unity player: builds the objects that the scene files would hold (scenes are
// not written), runs the frame loop at 1/60 s and reads the player's commands from standard
// input, printing the screen as text after each one.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    private static readonly string[] GolemStates = { "walking", "pushing", "falling", "wait", "start", "rotate", "reposition", "vertical fall", "lost" };
    private static readonly string[] CubeStates = { "idle", "walking", "jumping", "falling" };
    private static bool _testScene;

    public static void Main(string[] args)
    {
        if (args.Contains("test")) BuildTestScene();
        else BuildGameScene();
        Console.WriteLine(Screen());
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0) Console.WriteLine(Run(line));
        }
    }

    /// <summary>The game scene: the main camera, the menu canvas and the backdrop.</summary>
    public static void BuildGameScene()
    {
        EngineLoop.Reset();
        _testScene = false;
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.transform.position = new Vector3(92, 11, 120.5f);
        camera.transform.rotation = Quaternion.Euler(45, -90, 0);

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        (canvas.transform as RectTransform).sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
        new GameObject("Result", typeof(RectTransform), typeof(Image)).transform.SetParent(canvas.transform, false);
        canvas.AddComponent<CMainMenu>();

        GameObject background = new GameObject("Background", typeof(RectTransform));
        GameObject backdrop = new GameObject("Backdrop", typeof(RectTransform), typeof(Image), typeof(CMenuBackground));
        backdrop.transform.SetParent(background.transform, false);
        background.AddComponent<CBackground>();
        EngineLoop.Frame();
    }

    /// <summary>The test scene: a camera, the ground, the test character and three targets.</summary>
    public static void BuildTestScene()
    {
        EngineLoop.Reset();
        _testScene = true;
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.transform.position = new Vector3(0, 6, -10);
        camera.transform.rotation = Quaternion.Euler(25, 0, 0);

        BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(40, 1, 40);

        GameObject cube = new GameObject("Cube");
        cube.transform.position = new Vector3(0, 0.5f, 0);
        CharacterController ctrl = cube.AddComponent<CharacterController>();
        ctrl.height = 1;
        cube.AddComponent<CCube>()._bulletAsset = Resources.LoadAll<CBullet>("Bullet")[0].gameObject;

        foreach (float x in new[] { -3f, 0, 3 })
        {
            GameObject target = new GameObject("Target", typeof(BoxCollider), typeof(CDestructible));
            target.transform.position = new Vector3(x, 0.5f, 6);
        }
        EngineLoop.Frame();
    }

    /// <summary>Runs one command and returns the screen after it.</summary>
    public static string Run(string command)
    {
        string[] words = command.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / EngineLoop.FrameTime);
                for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++) EngineLoop.Frame();
                break;
            case "click":
            case "hold":
            case "release":
                CMenuButton button = EngineLoop.FindAll<CMenuButton>().FirstOrDefault(b => Label(b) == arg);
                if (button == null) return "no button " + arg + "\n" + Screen();
                EngineLoop.Frame(() =>
                {
                    if (words[0] != "release") PointerInput.Down(button.gameObject);
                    if (words[0] != "hold") PointerInput.Up(button.gameObject);
                    if (words[0] == "click") PointerInput.Click(button.gameObject);
                });
                break;
            case "key":
            case "down":
            case "up":
                if (!Enum.TryParse(arg, out KeyCode key)) return "no key " + arg + "\n" + Screen();
                EngineLoop.SetKey(key, words[0] != "up");
                EngineLoop.Frame();
                if (words[0] == "key") EngineLoop.SetKey(key, false);
                break;
            case "tap":
                float[] p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                EngineLoop.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(p[0], p[1], p[2])));
                EngineLoop.SetKey(KeyCode.Mouse0, true);
                EngineLoop.Frame();
                EngineLoop.SetKey(KeyCode.Mouse0, false);
                break;
            default:
                return "unknown command " + words[0] + "\n" + Screen();
        }
        return Screen();
    }

    private static string Label(CMenuButton button) => string.IsNullOrEmpty(button.GetText()) ? button.name : button.GetText();

    public static string Screen()
    {
        var screen = new StringBuilder();
        if (EngineLoop.QuitRequested) return "quit";
        if (_testScene)
        {
            CCube cube = EngineLoop.FindAll<CCube>().FirstOrDefault();
            if (cube != null)
            {
                int state = (int)typeof(CCube).GetField("_state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cube);
                screen.AppendLine("cube " + cube.transform.position + " " + CubeStates[state]);
            }
            screen.AppendLine("bullets " + EngineLoop.FindAll<CBullet>().Count + ", targets " + EngineLoop.FindAll<CDestructible>().Count);
            return screen.ToString().TrimEnd();
        }
        screen.AppendLine("buttons: " + string.Join(" ", EngineLoop.FindAll<CMenuButton>().Select(b =>
            "[" + Label(b) + (b.GetComponent<Button>().interactable ? "" : " (disabled)") + "]")));
        CGolem golem = EngineLoop.FindAll<CGolem>().FirstOrDefault();
        CGameManager manager = EngineLoop.FindAll<CGameManager>().FirstOrDefault();
        if (golem != null && manager != null)
        {
            screen.AppendLine("level " + manager.getCurrentLevel() + ", time x" + Time.timeScale.ToString(CultureInfo.InvariantCulture));
            screen.AppendLine("golem " + golem.transform.position + " " + GolemStates[golem.getState()]);
            screen.AppendLine("villagers left " + EngineLoop.FindAll<CVillager>().Count(v => v.enabled));
            Grid grid = EngineLoop.FindAll<Grid>(true).FirstOrDefault();
            foreach (CDoorObject door in EngineLoop.FindAll<CDoorObject>().Where(d => d.enabled))
                screen.AppendLine("door " + Cell(grid, door) + (door.getState() == CDoorObject.STATE_OPEN ? " open" : " closed"));
            foreach (CEndDoorBlock door in EngineLoop.FindAll<CEndDoorBlock>().Where(d => d.enabled))
                screen.AppendLine("end door " + Cell(grid, door) + (door.getState() == CEndDoorBlock.STATE_OPEN ? " open" : " closed"));
            foreach (CEndDoorColider door in EngineLoop.FindAll<CEndDoorColider>())
                screen.AppendLine("end door " + Cell(grid, door) + " open");
        }
        return screen.ToString().TrimEnd();
    }

    private static string Cell(Grid grid, Component door)
    {
        Vector3Int cell = grid.WorldToCell(door.transform.parent.position);
        return "(" + cell.x + "," + cell.y + ")";
    }
}
