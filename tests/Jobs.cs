// One test a job of JOBS.md, driven through the example's scenes and typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Jobs
{
    /// <summary>
    /// Snapshots every public field of Data once, when the class loads, reading each with a null
    /// target. Each test's constructor writes these values back, so one test's settings never leak
    /// into the next.
    /// </summary>
    private static readonly Dictionary<FieldInfo, object> firstData = typeof(Data).GetFields().ToDictionary(f => f, f => f.GetValue(null));

    // Engine state and Data are static: each test starts from a fresh engine and Data's first values.
    public Jobs()
    {
        // Engine.Reset runs before Data is restored, and Host.Start runs after it. The program
        // therefore starts on a cleared engine and reads Data's first values, not values a
        // previous test left behind.
        Engine.Reset();
        foreach ((FieldInfo field, object value) in firstData)
            field.SetValue(null, value);
        Host.Start();
    }

    /// <summary>
    /// Feeds each line to Host.Command in the given order, as if typed. The bool that Command
    /// returns is ignored here; QuitEndsTheProgram checks it directly.
    /// </summary>
    private static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Host.Command(line);
    }

    /// <summary>
    /// Sends Console output into a StringWriter while the lines run. The finally block puts the
    /// real console back even if a command throws, so later tests do not keep writing into this
    /// log.
    /// </summary>
    private static string Logged(params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Run(lines);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// Looks up the live MazeLoader each time it is read, so after a restart it returns the new
    /// one. It is null once the maze scene has been left.
    /// </summary>
    private static MazeLoader Maze => Engine.Find<MazeLoader>();

    // The screen's map, below the camera line.
    private static string Map => Engine.Screen().Split('\n', 2)[1];

    /// <summary>
    /// Passes when actual lies within 0.01 of expected on either side. For example, an expected
    /// 55.33 accepts anything from 55.32 to 55.34.
    /// </summary>
    private static void AssertNear(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);

    // Every cell visited and reachable from (0,0), rows x columns - 1 walls removed, outer walls standing.
    private static void AssertPerfectMaze(int rows, int columns)
    {
        // Checks the grid's shape first. The later steps index paths by each cell's own row and
        // column, so a cell outside those bounds would fail there.
        MazeCell[,] cells = Maze.mazeCells;
        Assert.Equal(new[] { rows, columns }, new[] { cells.GetLength(0), cells.GetLength(1) });
        // Builds an adjacency list for each cell, holding the neighbours reachable through removed
        // walls.
        List<(int, int)>[,] paths = new List<(int, int)>[rows, columns];
        foreach (MazeCell cell in cells)
            paths[cell.row, cell.column] = new List<(int, int)>();
        int removed = 0;
        foreach (MazeCell cell in cells)
        {
            Assert.True(cell.visited);
            // Each edge cell must keep its outer wall. The north and west checks also guarantee
            // that the row + 1 and column + 1 indices used below stay inside the grid.
            Assert.True(cell.row > 0 || cell.southWall != null);
            Assert.True(cell.column > 0 || cell.eastWall != null);
            Assert.True(cell.row < rows - 1 || cell.northWall != null);
            Assert.True(cell.column < columns - 1 || cell.westWall != null);
            // Only north and west walls are counted. Each inner wall is therefore seen once, from
            // the cell below or to the east of it, and both cells get a link.
            if (cell.northWall == null)
            {
                removed++;
                paths[cell.row, cell.column].Add((cell.row + 1, cell.column));
                paths[cell.row + 1, cell.column].Add((cell.row, cell.column));
            }
            if (cell.westWall == null)
            {
                removed++;
                paths[cell.row, cell.column].Add((cell.row, cell.column + 1));
                paths[cell.row, cell.column + 1].Add((cell.row, cell.column));
            }
        }
        // Walks depth-first from (0,0). Here reached.Add is used as the filter: it returns false
        // for a cell already seen, so marking and filtering happen in one step.
        HashSet<(int, int)> reached = new HashSet<(int, int)> { (0, 0) };
        Stack<(int, int)> open = new Stack<(int, int)>(reached);
        while (open.Count > 0)
        {
            (int row, int column) = open.Pop();
            foreach ((int, int) next in paths[row, column].Where(reached.Add))
                open.Push(next);
        }
        // Every cell reached with exactly n - 1 walls removed means the openings form a spanning
        // tree: one path between any two cells and no loops. For a 5 by 7 grid that is 35 cells
        // and 34 removed walls.
        Assert.Equal(rows * columns, reached.Count);
        Assert.Equal(rows * columns - 1, removed);
    }

    [Fact]
    public void StartLoadsTheMazeSceneWhoseGameManagerBuildsAPerfectMaze()
    {
        // Starting moves the active scene to build index 1, and the menu's controller no longer
        // exists.
        Run("rows 5", "columns 7", "delay 0", "start");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(Engine.Find<MenuController>());
        Run("show");
        AssertPerfectMaze(5, 7);
        Assert.True(Maze.GetComponent<HuntAndKillAlgorithm>().isAlgorithmDone);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Assert.False(Host.Command("quit"));
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void SizeFollowsRowsAndColumnsAndAnEmptyFieldIsLeftAlone()
    {
        // The bare "rows" has no value, so rows stays 4. The text map has 2 * 4 + 1 = 9 lines,
        // each 2 * 6 + 1 = 13 characters wide.
        Run("rows 4", "columns 6", "rows", "delay 0", "start", "show");
        Assert.Equal(4, Data.mazeRows);
        AssertPerfectMaze(4, 6);
        Assert.Equal("Floor 3,5", Maze.mazeCells[3, 5].floor.name);
        Vector3 bounds = Maze.mazeBounds.transform.position;
        Assert.Equal((9f, -3f, 15f), (bounds.x, bounds.y, bounds.z));
        Assert.Equal(Enumerable.Repeat(13, 9), Map.Split('\n').Where(l => l.Length > 0).Select(l => l.Length));
    }

    [Fact]
    public void DelayCarvesOverGameTimeAndChangesDuringGenerationThroughTheEvent()
    {
        // The bare "delay" likewise keeps 100. Algorithm 1 is recursive backtracking, and the grid
        // is left at its default 9 by 16.
        Run("delay 100", "delay", "algorithm 1", "start", "wait 1");
        Assert.Equal(100f, Data.generatorStepDelay);
        RecursiveBacktrackingAlgorithm algorithm = Maze.GetComponent<RecursiveBacktrackingAlgorithm>();
        Assert.Contains(Maze.mazeCells.Cast<MazeCell>(), c => !c.visited);
        Run("wait 1");
        Assert.False(algorithm.isAlgorithmDone);
        // Setting the delay to 0 while carving is in progress finishes the maze within 0.2
        // seconds. This shows that the change reaches the algorithm already running.
        Run("delay 0", "wait 0.2");
        Assert.True(algorithm.isAlgorithmDone);
        AssertPerfectMaze(9, 16);
    }

    [Fact]
    public void DropdownListsTheThreeAlgorithmsAndTheChoicePicksOne()
    {
        string log = Logged("algorithm 2", "delay 0", "start", "show");
        // The dropdown lists the options in index order 0, 1, 2, which matches the algorithm
        // numbers used in EachAlgorithmCarvesAPerfectMaze.
        Assert.Equal(new[] { "Hunt and Kill", "Recursive Backtracking", "Randomized Prims" }, Engine.Find<UnityEngine.UI.Dropdown>().options.ToArray());
        Assert.Contains("Randomized Prim's Algorithm started", log);
        Assert.NotNull(Maze.GetComponent<RandomizedPrimsAlgorithm>());
    }

    [Theory]
    [InlineData(0, typeof(HuntAndKillAlgorithm))]
    [InlineData(1, typeof(RecursiveBacktrackingAlgorithm))]
    [InlineData(2, typeof(RandomizedPrimsAlgorithm))]
    public void EachAlgorithmCarvesAPerfectMaze(int index, Type algorithm)
    {
        Run("rows 4", "columns 6", "delay 10", "algorithm " + index, "start", "wait 30", "show");
        AssertPerfectMaze(4, 6);
        // The one component of exactly the given type must report that it has finished.
        Assert.True(((MazeAlgorithms)Maze.gameObject.components.Single(c => c.GetType() == algorithm)).isAlgorithmDone);
        Assert.DoesNotContain('.', Map);
    }

    [Fact]
    public void AdvancedVisualsShowRedWhileCarvingAndTurnOffInGame()
    {
        // While recursive backtracking carves, the map shows '*' cells.
        Run("algorithm 1", "start", "wait 1");
        Assert.Contains('*', Map);
        // Turning visuals off removes the '*' cells at once, and none come back while carving goes
        // on.
        Run("visuals off");
        Assert.False(Data.showAdvancedVisuals);
        Assert.DoesNotContain('*', Map);
        Run("wait 1");
        Assert.DoesNotContain('*', Map);
    }

    [Fact]
    public void HuntAndKillSweepsInRedAndLeavesNoneWhenDone()
    {
        Run("rows 4", "columns 6", "delay 20", "start");
        bool sawRed = false;
        // Polls 300 times at 0.2 each. Red must appear at some point during carving, and none may
        // be left once the hunt-and-kill algorithm finishes.
        for (int step = 0; step < 300; step++)
        {
            Run("wait 0.2");
            sawRed |= Map.Contains('*');
        }
        Assert.True(sawRed && Maze.GetComponent<HuntAndKillAlgorithm>().isAlgorithmDone);
        Assert.DoesNotContain('*', Map);
    }

    [Fact]
    public void MazeCameraFramesTheMazeFromAboveForWideAndTallMazes()
    {
        // Uses 5 rows with the default 16 columns.
        Run("rows 5", "delay 0", "start", "show");
        Camera camera = Camera.main;
        Assert.Equal("Maze Camera", camera.gameObject.name);
        // The camera has no parent, so its local position is also its world position.
        Assert.Null(camera.transform.parent);
        Vector3 position = camera.transform.position;
        (float x, float y, float z) = (position.x, position.y, position.z);
        Assert.Equal((12f, 45f), (x, z));
        AssertNear(55.33f, y);
        // A point one unit ahead lies one unit lower, so the camera looks straight down.
        Vector3 ahead = camera.transform.TransformPoint(new Vector3(0, 0, 1));
        AssertNear(y - 1, ahead.y);
        // After restart with a 4 by 6 maze, the same camera object is moved rather than replaced.
        Run("rows 4", "columns 6", "restart");
        Assert.Equal(camera, Camera.main);
        AssertNear(26.68f, camera.transform.position.y);
        Assert.Equal(9f, camera.transform.position.x);
    }

    [Fact]
    public void RestartReplacesTheMazeAndLeavesNothingOfTheOldOneRunning()
    {
        Run("algorithm 1", "start", "wait 1");
        MazeLoader old = Maze;
        GameObject oldBlocks = old.buildingBlocks;
        // Objects destroyed by the restart compare equal to null.
        Run("restart", "visuals off");
        Assert.True(old == null && oldBlocks == null);
        // Every coroutine left running belongs to the new maze.
        Assert.NotEmpty(Engine.coroutines);
        Assert.All(Engine.coroutines, c => Assert.Equal(Maze.gameObject, c.owner.gameObject));
        // Reads the private static event by reflection. It must hold exactly one handler, the new
        // algorithm, so the destroyed algorithm no longer receives visuals changes.
        Delegate handlers = (Delegate)typeof(UI_Input).GetField("changeOfVisualsEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Equal(Maze.GetComponent<RecursiveBacktrackingAlgorithm>(), handlers.GetInvocationList().Single().Target);
        Run("delay 0", "wait 0.2");
        AssertPerfectMaze(9, 16);
    }

    [Fact]
    public void PlayGoesFirstPersonAndCameraSwitchesBetweenTheTwo()
    {
        // Play places the player at (0, -2.5, 0) and enables only the player camera. The screen's
        // first line names the active camera.
        Run("delay 0", "start", "play");
        CameraController cameras = Engine.Find<CameraController>();
        PlayerController player = Engine.Find<PlayerController>();
        Assert.Equal((0f, -2.5f, 0f), (player.transform.position.x, player.transform.position.y, player.transform.position.z));
        Assert.True(cameras.playerCamera.enabled && !cameras.mazeCamera.enabled);
        Assert.StartsWith("Camera: Player Camera", Engine.Screen());
        // Each "camera" command swaps which of the two cameras is enabled.
        Run("camera");
        Assert.True(cameras.mazeCamera.enabled && !cameras.playerCamera.enabled);
        Run("camera");
        Assert.True(cameras.playerCamera.enabled && !cameras.mazeCamera.enabled);
    }

    [Fact]
    public void EscapeReturnsToTheMainMenuKeepingTheSettings()
    {
        // Escape returns to scene 0 and destroys the game objects. The rows setting of 5 survives,
        // so the next start builds a 5 by 16 maze.
        Run("rows 5", "delay 0", "start", "show", "escape", "show");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(Engine.Find<GameManager>());
        Assert.Null(Maze);
        Run("start", "show");
        AssertPerfectMaze(5, 16);
    }

    [Fact]
    public void PlayerTurnsWithHorizontalInputAndHandsVerticalInputToItsAnimator()
    {
        Run("delay 0", "start", "play", "walk 1", "turn 1");
        PlayerController player = Engine.Find<PlayerController>();
        Vector3 ahead = player.transform.TransformPoint(new Vector3(0, 0, 1));
        // Takes the heading in degrees from the forward vector. One "turn 1" must turn the player
        // by rotationRate times one frame's deltaTime.
        float turned = (float)(Math.Atan2(ahead.x, ahead.z) * 180 / Math.PI);
        AssertNear(player.rotationRate * Engine.deltaTime, turned);
        Assert.Equal(1f, player.GetComponent<Animator>().parameters["verticalInput"]);
        // Turning by -1 for the same time cancels the earlier turn, so the heading returns to
        // straight ahead.
        Run("turn -1", "turn 0");
        ahead = player.transform.TransformPoint(new Vector3(0, 0, 1));
        AssertNear(0, ahead.x);
    }

    [Fact]
    public void FollowCameraIsPulledInFrontOfAWallAndEasesOutWhenClear()
    {
        Run("delay 0", "start", "play", "wait 1");
        CameraCollision follow = Engine.Find<CameraCollision>();
        float hit = 2.7f / (5 / MathF.Sqrt(29) * 4) * 4;
        // The follow camera is held at 0.8 of the wall-hit distance, both in its stored distance
        // and in its actual offset.
        AssertNear(0.8f * hit, follow.distance);
        AssertNear(0.8f * hit, follow.transform.localPosition.magnitude);
        // Destroying that wall clears the line of sight. After a second, the distance is back at
        // maxDistance.
        UnityEngine.Object.Destroy(Maze.mazeCells[0, 0].eastWall);
        Run("wait 1");
        Assert.Equal(follow.maxDistance, follow.distance);
        AssertNear(follow.maxDistance, follow.transform.localPosition.magnitude);
    }

    [Fact]
    public void OptionsPanelOpensAndClosesAndTheHorizontalPanelFades()
    {
        Run("delay 0", "start");
        UI_PanelController panels = Engine.Find<UI_PanelController>();
        CanvasGroup group = panels.horizontalPanel.GetComponent<CanvasGroup>();
        // The horizontal panel starts fully transparent.
        Assert.Equal(0f, group.alpha);
        // Each "panel" command flips the open flag on both panels' animators together.
        Run("panel");
        Assert.True(panels.dropdownPanel.GetComponent<Animator>().GetBool("open") && panels.horizontalPanel.GetComponent<Animator>().GetBool("open"));
        Run("panel");
        Assert.False(panels.dropdownPanel.GetComponent<Animator>().GetBool("open") || panels.horizontalPanel.GetComponent<Animator>().GetBool("open"));
        // One "fade" leaves the alpha partway between 0 and 1. After half a second the panel is
        // fully shown and interactable; a second fade reverses this.
        Run("fade");
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        Run("wait 0.5");
        Assert.True(group.alpha == 1 && group.interactable);
        Run("fade", "wait 0.5");
        Assert.True(group.alpha == 0 && !group.interactable);
    }

    [Fact]
    public void MusicOutlivesSceneLoadsAndASecondOneIsRemoved()
    {
        // Exactly one Music-tagged object exists after Host.Start, and that same object is still
        // the only one after each scene load.
        GameObject music = GameObject.FindGameObjectsWithTag("Music").Single();
        Run("delay 0", "start", "show");
        Assert.Equal(music, GameObject.FindGameObjectsWithTag("Music").Single());
        Run("escape", "show");
        Assert.Equal(music, GameObject.FindGameObjectsWithTag("Music").Single());
    }
}
