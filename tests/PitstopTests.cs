/*
 * Plays pit stops on scenes from Scene.Build, calling the handlers the UI would call and running
 * EngineLoop frames for the time between actions. Output catches what Debug.Log prints by
 * redirecting Console.Out, and Penalty measures added seconds as LevelTime's lead over Time.time.
 * Each test checks a task's timing, status text, board sprite or camera view against fixed numbers
 * of seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and one clock, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PitstopTests
{
    /// <summary>
    /// One frame runs every script's Awake and Start and moves the clock to 0.02 s before the test
    /// acts.
    /// </summary>
    static Scene Start(int level, string team = "Rogue")
    {
        Scene scene = Scene.Build(level, team);
        EngineLoop.Frame();
        return scene;
    }

    // The level's first task comes up 2 s after the start.
    static Scene FirstTaskShown(int level)
    {
        Scene scene = Start(level);
        EngineLoop.Run(2);
        return scene;
    }

    /// <summary>
    /// Debug.Log writes to standard output here, so redirecting Console.Out catches the win or loss
    /// message.
    /// </summary>
    static string Output(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            play();
        }
        finally
        {
            // Restored in finally, so a failing play leaves the console as it was for later tests.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // Seconds of penalty added to the level's clock so far.
    static float Penalty(Scene scene)
    {
        // LevelTime grows 0.02 per Update and Time.time is the frame count times 0.02, so with no
        // penalties they match up to float rounding; the asserts compare to two decimals for that.
        return scene.Controller.LevelTime - Time.time;
    }

    static void FillFuel(Scene scene, float seconds)
    {
        scene.Fuel.ActivateFuelBar();
        EngineLoop.Run(seconds);
        scene.Fuel.DeactivateFuelBar();
    }

    static void Jack(Scene scene, float value)
    {
        // Setting a Slider's value fires nothing here, so the handler is called next as the UI
        // would.
        scene.Tires.JackSlider.value = value;
        scene.Tires.GetJackValue();
    }

    static void Drill(Scene scene, float value)
    {
        scene.Wheel.DrillSlider.value = value;
        scene.Wheel.GetDrillValue();
    }

    // Six full strokes lift the car; the wheel comes in a second later.
    static void PumpJack(Scene scene)
    {
        for (int pump = 0; pump < 6; pump++)
        {
            Jack(scene, 0.9f);
            Jack(scene, 0.1f);
        }
        EngineLoop.Run(1);
    }

    static void Nuts(Scene scene)
    {
        // Each nut is pressed after 1 s, the timing NutTimingEarlyPerfectLate scores PERFECT with
        // no added time.
        for (int i = 0; i < 6; i++)
        {
            EngineLoop.Run(1);
            scene.Wheel.ActivateNutState();
        }
    }

    // Does the tire task as the player would, and gives the camera views that it went through.
    static List<int> ServiceWheels(Scene scene, int wheels)
    {
        List<int> views = new List<int>();
        for (int wheel = 0; wheel < wheels; wheel++)
        {
            // The jack shows only before the first wheel of each side, so the other wheel just
            // waits 1 s for its view; four wheels give views 2, 3, 4, 5, 6, 7.
            if (scene.Tires.Jack.activeSelf)
            {
                views.Add(scene.Camera.CurrentTarget);
                PumpJack(scene);
            }
            else
                EngineLoop.Run(1);
            views.Add(scene.Camera.CurrentTarget);
            // 0.1 is the drill end that opens the nuts for loosening and 0.9 the one for
            // tightening, so each wheel's six nuts are worked twice.
            Drill(scene, 0.1f);
            Nuts(scene);
            Drill(scene, 0.9f);
            Nuts(scene);
        }
        return views;
    }

    [Fact]
    public void TeamSetsCrewOutfits()
    {
        Scene scene = Start(1, "Fazbro");
        foreach (CrewMember member in scene.CrewMaterial.Crew)
        {
            Assert.Equal("Fazbro", member.body.material.name);
            Assert.Equal("Fazbro", member.Helmet.material.name);
        }
    }

    [Fact]
    public void UnknownTeamLeavesCrewOutfits()
    {
        Scene scene = Start(1, "Nobody");
        Assert.All(scene.CrewMaterial.Crew, member => Assert.Equal("Plain Suit", member.body.material.name));
    }

    [Fact]
    public void LevelSetsRequiredTasksAndBoard()
    {
        Scene scene = Start(4);
        Tasks tasks = scene.TaskManager.PitstopTasks;
        // Level 4 requires every task but the radiator; required tasks start on the Ready sprite
        // and the other on Not Ready.
        Assert.True(tasks.FuelRequired && tasks.TiresRequired && tasks.WindshieldRequired);
        Assert.False(tasks.RadiatorRequired);
        Assert.Equal("Ready", tasks.Windshield.sprite.name);
        Assert.Equal("Not Ready", tasks.Radiator.sprite.name);
    }

    [Fact]
    public void TasksStartInLevelOrderThenGoRaceIsReady()
    {
        Scene scene = Start(6);
        TaskManager manager = scene.TaskManager;
        Assert.Equal(Pitstop.Radiator, manager.PitstopTasks.CurrentTask);
        EngineLoop.Run(2);
        Assert.Equal(9, scene.Camera.CurrentTarget);
        foreach (Pitstop next in new[] { Pitstop.Fuel, Pitstop.Tires, Pitstop.Windshield })
        {
            // Completing the current task moves to the next in level 6's order: radiator, fuel,
            // tires, windshield.
            manager.TaskComplete(manager.PitstopTasks.CurrentTask);
            Assert.Equal(next, manager.PitstopTasks.CurrentTask);
        }
        Assert.False(manager.TasksCompleted);
        manager.TaskComplete(Pitstop.Windshield);
        Assert.True(manager.TasksCompleted);
        Assert.Equal("Go Race", manager.RaceButton.sprite.name);
        Assert.True(manager.RaceButton.GetComponent<Animator>().enabled);
        // Finishing the last task swaps in the Go Race sprite, enables its animator and returns
        // the camera to the overview.
        Assert.Equal(0, scene.Camera.CurrentTarget);
    }

    [Fact]
    public void FuelReleasedInWindowCompletesPerfect()
    {
        Scene scene = FirstTaskShown(1);
        Assert.Equal(1, scene.Camera.CurrentTarget);
        FillFuel(scene, 3);
        Assert.True(scene.TaskManager.PitstopTasks.FuelStatus);
        Assert.Contains("PERFECT", scene.TaskManager.TaskStatus_text.text);
        Assert.Equal("Complete", scene.TaskManager.PitstopTasks.Fuel.sprite.name);
        Assert.Equal("Not Ready", scene.TaskManager.PitstopTasks.Tires.sprite.name);
    }

    [Fact]
    public void FuelReleasedBelowWindowStaysOpenAndDrains()
    {
        Scene scene = FirstTaskShown(1);
        // Two seconds releases under the window: the task stays open and the fill drops over the
        // next second.
        FillFuel(scene, 2);
        float released = scene.Fuel.FuelFill.fillAmount;
        EngineLoop.Run(1);
        Assert.False(scene.TaskManager.PitstopTasks.FuelStatus);
        Assert.True(scene.Fuel.FuelFill.fillAmount < released);
        Assert.Null(scene.TaskManager.TaskStatus_text.text);
    }

    [Fact]
    public void OverFilledFuelAddsTimerPenaltyToLevelTime()
    {
        Scene scene = FirstTaskShown(1);
        // Half a second past the 3 s that gives PERFECT overfills and adds 2 s to the level time.
        FillFuel(scene, 3.5f);
        Assert.True(scene.TaskManager.PitstopTasks.FuelStatus);
        Assert.Contains("OVER FILLED", scene.TaskManager.TaskStatus_text.text);
        Assert.Contains("+2 SEC", scene.TaskManager.TimerStatus_text.text);
        Assert.Equal(2, Penalty(scene), 2);
    }

    [Fact]
    public void JackAndDrillCompleteTiresForFourWheels()
    {
        Scene scene = FirstTaskShown(3);
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, ServiceWheels(scene, 4));
        Assert.True(scene.TaskManager.PitstopTasks.TireStatus);
        Assert.Equal(0, Penalty(scene), 2);
    }

    [Fact]
    public void TwoWheelLevelsServiceOnePair()
    {
        Scene left = Start(2);
        // Completing the earlier tasks directly reaches the tire task, which then shows after 2 s
        // as a first task would.
        left.TaskManager.TaskComplete(Pitstop.Fuel);
        EngineLoop.Run(2);
        // Level 2 services the left pair behind the left jack, view 2; level 4 the right pair,
        // behind view 5.
        Assert.Equal(new[] { 2, 3, 4 }, ServiceWheels(left, 2));
        Assert.True(left.TaskManager.PitstopTasks.TireStatus);

        Scene right = Start(4);
        right.TaskManager.TaskComplete(Pitstop.Windshield);
        right.TaskManager.TaskComplete(Pitstop.Fuel);
        EngineLoop.Run(2);
        Assert.Equal(new[] { 5, 6, 7 }, ServiceWheels(right, 2));
        Assert.True(right.TaskManager.PitstopTasks.TireStatus);
    }

    [Fact]
    public void JackCountsOnlyFullStrokes()
    {
        Scene scene = FirstTaskShown(3);
        // The slider starts at 0.5: the drop to 0.1 counts nothing, the rise to 0.9 counts one,
        // the second 0.9 after only 0.5 adds none, and 0.1 then 0.9 makes two.
        Jack(scene, 0.1f);
        Assert.Equal(0, scene.Tires.jackValue);
        Jack(scene, 0.9f);
        Jack(scene, 0.5f);
        Jack(scene, 0.9f);
        Assert.Equal(1, scene.Tires.jackValue);
        Jack(scene, 0.1f);
        Jack(scene, 0.9f);
        Assert.Equal(2, scene.Tires.jackValue);
    }

    [Fact]
    public void DrillAtWrongEndStartsNoNut()
    {
        Scene scene = FirstTaskShown(3);
        PumpJack(scene);
        Drill(scene, 0.9f);
        Assert.False(scene.Wheel.MachineButton.activeSelf);
        Assert.False(scene.Wheel.HighlightNut.activeSelf);
        Drill(scene, 0.1f);
        Assert.True(scene.Wheel.MachineButton.activeSelf);
        Assert.True(scene.Wheel.HighlightNut.activeSelf);
    }

    [Fact]
    public void NutTimingEarlyPerfectLate()
    {
        Scene scene = FirstTaskShown(3);
        PumpJack(scene);
        Drill(scene, 0.1f);
        TaskManager manager = scene.TaskManager;
        (float wait, string status, float penalty)[] presses = { (0.5f, "EARLY", 1), (1, "PERFECT", 1), (1.5f, "LATE", 3) };
        foreach (var press in presses)
        {
            EngineLoop.Run(press.wait);
            scene.Wheel.ActivateNutState();
            Assert.Contains(press.status, manager.TaskStatus_text.text);
            Assert.Equal(press.penalty, Penalty(scene), 2);
        }
        Assert.Equal("Nut Loose", scene.Wheel.Nuts[0].GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void WiperCleansEachPanelPartThenCompletes()
    {
        Scene scene = FirstTaskShown(4);
        Assert.Equal(8, scene.Camera.CurrentTarget);
        // The wiper button appears 4 s after the windshield task is shown.
        EngineLoop.Run(4);
        Assert.True(scene.Windshield.ViperButton.activeSelf);
        for (int i = 0; i < scene.Windshield.PanelParts.Length; i++)
            scene.Windshield.ActivateViper();
        Assert.Contains("WINDSHIELD CLEANED", scene.TaskManager.TaskStatus_text.text);
        // Within 1.5 s of the cleaned status the task completes and moves on to fuel, next in
        // level 4's order.
        EngineLoop.Run(1.5f);
        Assert.True(scene.TaskManager.PitstopTasks.WindshieldStatus);
        Assert.Equal(Pitstop.Fuel, scene.TaskManager.PitstopTasks.CurrentTask);
    }

    [Fact]
    public void BlowerShownThenCleansRadiator()
    {
        Scene scene = FirstTaskShown(6);
        Assert.Equal(9, scene.Camera.CurrentTarget);
        // The blower button appears 5 s after the radiator task is shown: hidden at 4.9 s, visible
        // at 5.0 s.
        EngineLoop.Run(4.9f);
        Assert.False(scene.Radiator.RadiatorButton.activeSelf);
        EngineLoop.Run(0.1f);
        Assert.True(scene.Radiator.RadiatorButton.activeSelf);
        scene.Radiator.ActivateBlower();
        EngineLoop.Run(6.5f);
        Assert.True(scene.TaskManager.PitstopTasks.RadiatorStatus);
        Assert.Equal("Complete", scene.TaskManager.PitstopTasks.Radiator.sprite.name);
    }

    [Fact]
    public void GoRaceWinsWhenRequiredTasksAreDone()
    {
        Scene scene = FirstTaskShown(1);
        FillFuel(scene, 3);
        string verdict = Output(scene.TaskManager.GoRace);
        Assert.Contains("won", verdict);
        Assert.DoesNotContain("lost", verdict);
    }

    [Fact]
    public void GoRaceLosesForEachMissingTask()
    {
        Scene scene = FirstTaskShown(6);
        // With only the radiator done at level 6, GoRace reports one loss line per missing
        // required task, named through Pitstop.
        scene.TaskManager.TaskComplete(Pitstop.Radiator);
        string verdict = Output(scene.TaskManager.GoRace);
        Assert.Contains("Fuel not done", verdict);
        Assert.Contains("Tires not done", verdict);
        Assert.Contains("Windshield not done", verdict);
        Assert.DoesNotContain("Radiator", verdict);
        Assert.DoesNotContain("won", verdict);
    }
}
