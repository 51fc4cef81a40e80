// Starts the game here, doing the engine's part and no more: builds the scene, runs its frames on
// the game clock and hands each of the player's actions, read one a line from standard input, to
// the handler that the scene's UI would call. Usage: dotnet run --project example -- LEVEL TEAM
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

// Printed in place of the screen whenever Act rejects a line, so the player sees which actions are
// understood.
const string Actions = "actions: wait SECONDS | fuel press | fuel release | jack VALUE | drill VALUE | nut | wiper | blower | race | cache";

int level = args.Length > 0 ? int.Parse(args[0]) : 1;
string team = args.Length > 1 ? args[1] : "Rogue";
Scene scene = Scene.Build(level, team);
// One frame lets every script's Awake and Start run, so the crew materials printed next already
// show the team.
EngineLoop.Frame();
Console.WriteLine("Level " + level + ", team " + team + "; crew materials: "
    + string.Join(", ", scene.CrewMaterial.Crew.Select(m => m.body.material.name + "/" + m.Helmet.material.name)));
Console.WriteLine(Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    // A missing argument becomes the empty string, which fails the number parse, so a bare wait,
    // jack or drill is rejected.
    if (Act(words[0], words.Length > 1 ? words[1] : ""))
        Console.WriteLine(Screen());
    else
        Console.WriteLine(Actions);
}

bool Act(string action, string argument)
{
    // The invariant culture keeps the point as the decimal separator whatever the machine's
    // locale, so wait 0.5 is half a second, which EngineLoop.Run turns into 25 frames.
    bool number = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
    switch (action)
    {
        case "wait" when number:
            EngineLoop.Run(value);
            return true;
        case "fuel" when argument == "press":
            return Press(scene.Fuel.FuelButton, scene.Fuel.ActivateFuelBar);
        case "fuel" when argument == "release":
            return Press(scene.Fuel.FuelButton, scene.Fuel.DeactivateFuelBar);
        case "jack" when number:
            return Slide(scene.Tires.JackSlider, value, scene.Tires.GetJackValue);
        case "drill" when number:
            return Slide(scene.Wheel.DrillSlider, value, scene.Wheel.GetDrillValue);
        case "nut":
            return Press(scene.Wheel.MachineButton, scene.Wheel.ActivateNutState);
        case "wiper":
            return Press(scene.Windshield.ViperButton, scene.Windshield.ActivateViper);
        case "blower":
            return Press(scene.Radiator.RadiatorButton, scene.Radiator.ActivateBlower);
        case "race":
            return Press(scene.TaskManager.RaceButton.gameObject, scene.TaskManager.GoRace);
        // Caching needs no visible control, so it bypasses Press.
        case "cache":
            scene.TaskManager.CacheTasks();
            return true;
    }
    // Reached by an unknown action or by a case whose guard failed, such as fuel with neither
    // press nor release.
    return false;
}

// The UI only passes on what the player can see.
bool Press(GameObject control, Action handler)
{
    if (control.activeInHierarchy)
        handler();
    else
        Console.WriteLine("(" + control.name + " is not shown)");
    // True even for a hidden control, so the screen is reprinted with the note instead of the
    // action list.
    return true;
}

bool Slide(UnityEngine.UI.Slider slider, float value, Action handler)
{
    // The value is written only when the slider is visible, and before the handler reads it; the
    // Slider clamps it to 0..1, so jack 2 stores 1.
    return Press(slider.gameObject, () =>
    {
        slider.value = value;
        handler();
    });
}

string Screen()
{
    TaskManager tasks = scene.TaskManager;
    Tasks board = tasks.PitstopTasks;
    // Once every task is done the task field reads done instead of the current task; the board
    // fields are the names of each task's sprite.
    string shown = string.Format(CultureInfo.InvariantCulture, "[{0:0.00}s] task {1} | view {2} | board Fuel:{3} Tires:{4} Windshield:{5} Radiator:{6} | level time {7:0.00}s",
        Time.time, tasks.TasksCompleted ? "done" : board.CurrentTask.ToString(), scene.Camera.CurrentTarget,
        board.Fuel.sprite.name, board.Tires.sprite.name, board.Windshield.sprite.name, board.Radiator.sprite.name, scene.Controller.LevelTime);
    shown += Popup(" | status ", tasks.TaskStatus_text) + Popup(" | timer ", tasks.TimerStatus_text);
    // Each part below is added only while its controls are visible through all their parents.
    if (scene.Fuel.FuelControls.activeInHierarchy)
        shown += string.Format(CultureInfo.InvariantCulture, " | fuel {0:0.000}", scene.Fuel.FuelFill.fillAmount);
    if (scene.Tires.Jack.activeInHierarchy)
        shown += " | jack pumps " + scene.Tires.jackValue + " of 6";
    // Wheel and nut indexes count from zero, so the first nut of the first wheel shows as wheel 1
    // nut 1.
    if (scene.Wheel.Wheels.activeInHierarchy)
        shown += " | wheel " + (scene.Wheel.index + 1) + (scene.Wheel.Loose ? " loosen" : " tighten") + " nut " + (scene.Wheel.NutIndex + 1) + " of " + scene.Wheel.Nuts.Length;
    return shown;
}

// A status shows once, then its pop-up is gone, as when its animation ends.
string Popup(string label, UnityEngine.UI.Text text)
{
    // The lazy pattern removes each rich text tag on its own, so <b>PERFECT</b> gives PERFECT; a
    // null text counts as empty.
    string shown = string.IsNullOrEmpty(text.text) ? "" : label + Regex.Replace(text.text, "<.*?>", "");
    text.text = "";
    return shown;
}
