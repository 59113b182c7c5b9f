/*
 * The host's part that the Unity editor and player do: builds the scenes MainMenu and Maze in code,
 * and turns each typed command into the UI event, key or axis a player would give, then a frame.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    // Registers both scenes and loads MainMenu.
    public static void Start()
    {
        Engine.AddScene("MainMenu", BuildMainMenu);
        Engine.AddScene("Maze", BuildMaze);
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
    }

    // Runs one command in a frame, as the UI's events come, then `wait`'s further frames; false once
    // the program is to end.
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        int frames = 1;
        Engine.Frame(() =>
        {
            try
            {
                frames = Apply(words[0], words.Length > 1 ? words[1].Trim() : "");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        });
        for (int i = 1; i < frames; i++)
            Engine.Frame();
        Engine.SetKey(KeyCode.Escape, false);
        if (words[0] == "show")
            Console.Write(Engine.Screen());
        return !Engine.Quitting;
    }

    // Gives the active scene one command, as its UI events, keys and axes would; returns the frames it takes.
    private static int Apply(string verb, string argument)
    {
        UI_Input ui = Engine.Find<UI_Input>();
        switch (verb)
        {
            case "rows":
                ui.rowInput.text = argument;
                ui.SetRows(argument);
                break;
            case "columns":
                ui.columnInput.text = argument;
                ui.SetColumns(argument);
                break;
            case "delay":
                ui.delayInput.text = argument;
                ui.SetDelay(argument);
                break;
            case "algorithm":
                ui.SetAlgorithmIndex(int.Parse(argument));
                break;
            case "visuals":
                ui.showAdvancedVisuals.isOn = argument == "on";
                ui.AdvancedVisualsToggle();
                break;
            case "start":
                Engine.Find<MenuController>().NextScene();
                break;
            case "quit":
                if (Engine.Find<MenuController>() is MenuController menu)
                    menu.QuitApp();
                else
                    Application.Quit();
                break;
            case "restart":
                Engine.Find<GameManager>().RestartScene();
                break;
            case "play":
                Engine.Find<GameManager>().ChangeGameMode();
                break;
            case "camera":
                Engine.Find<CameraController>().SwitchCameras();
                break;
            case "panel":
                Engine.Find<UI_PanelController>().OpenPanel();
                break;
            case "fade":
                Engine.Find<UI_PanelController>().Fade();
                break;
            case "escape":
                Engine.SetKey(KeyCode.Escape, true);
                break;
            case "turn":
                Engine.SetAxis("Horizontal", float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "walk":
                Engine.SetAxis("Vertical", float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "wait":
                return (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / Engine.deltaTime);
            case "show":
                break;
            default:
                Console.WriteLine("Unknown command: " + verb);
                break;
        }
        return 1;
    }

    private static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null)
            gameObject.transform.SetParent(parent.transform, false);
        return gameObject.AddComponent<T>();
    }

    private static UI_Input AddSettings(string name)
    {
        UI_Input input = Add<UI_Input>(name);
        input.rowInput = Add<InputField>("Rows", input.gameObject);
        input.columnInput = Add<InputField>("Columns", input.gameObject);
        input.delayInput = Add<InputField>("Delay", input.gameObject);
        input.algorithmsDropdown = Add<Dropdown>("Algorithm", input.gameObject);
        input.showAdvancedVisuals = Add<Toggle>("Advanced Visuals", input.gameObject);
        return input;
    }

    private static void BuildMainMenu()
    {
        Add<DontDestroyObject>("Music").gameObject.tag = "Music";
        Add<MenuController>("Menu");
        AddSettings("Settings");
    }

    private static GameObject Block(string name, string material, Vector3 scale)
    {
        GameObject block = Engine.Prefab(new GameObject(name));
        block.AddComponent<Renderer>().material = Resources.Load(material, typeof(Material)) as Material;
        block.AddComponent<BoxCollider>();
        block.transform.localScale = scale;
        return block;
    }

    private static void BuildMaze()
    {
        MazeLoader maze = Engine.Prefab(new GameObject("Maze")).AddComponent<MazeLoader>();
        maze.wallPrefab = Block("Wall", "Wall Material", new Vector3(6, 6, 0.6f));
        maze.floorPrefab = Block("Floor", "Floor Material", new Vector3(6, 0.2f, 6));

        GameManager manager = Add<GameManager>("GameManager");
        CameraController cameras = manager.gameObject.AddComponent<CameraController>();
        manager.maze = maze;

        cameras.mazeCamera = Add<Camera>("Maze Camera");
        cameras.mazeCamera.gameObject.tag = "MainCamera";
        cameras.mazeCamera.gameObject.AddComponent<MazeCamera>();

        PlayerController player = Add<PlayerController>("Player");
        player.gameObject.AddComponent<Animator>();
        player.transform.position = new Vector3(0, -2.5f, 0);
        cameras.playerCamera = Add<Camera>("Player Camera", player.gameObject);
        cameras.playerCamera.gameObject.AddComponent<CameraCollision>();
        cameras.playerCamera.transform.localPosition = new Vector3(0, 2, -5);
        player.playerCamera = cameras.playerCamera.transform;
        player.gameObject.SetActive(false);
        manager.player = player.gameObject;

        UI_Input ui = AddSettings("UI");
        UI_PanelController panels = ui.gameObject.AddComponent<UI_PanelController>();
        panels.dropdownPanel = Add<Animator>("Dropdown Panel", ui.gameObject).gameObject;
        panels.horizontalPanel = Add<Animator>("Horizontal Panel", ui.gameObject).gameObject;
        panels.horizontalPanel.AddComponent<CanvasGroup>();
    }
}
