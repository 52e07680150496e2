/*
 * Plays the level from text. Each input line becomes a key built from its command word, its count
 * of numeric arguments and its word count, and that key picks an action. The action sets the
 * virtual stick or button, ends the tutorial, or runs frames and prints one status line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Does the host's part: loads the level, then feeds typed commands to the game through the
/// input device, as a player's controller would, and runs the frames.
/// </summary>
public static class Program
{
    public const string Stick = "<Gamepad>/leftStick";
    public const string Button = "<Gamepad>/buttonSouth";
    const string Usage = "commands: move X Y, hold, release, tutorial, wait S";

    public static void Main() => Run(Console.In, Console.Out);

    public static void Run(TextReader input, TextWriter output)
    {
        // The invariant culture makes float.TryParse accept 2.5 and makes the status line print
        // dots on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        GameScene scene = GameScene.Level();
        // A zero-length frame runs Start on every script without moving the clock.
        Host.Frame(0);
        for (string line; (line = input.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Words that are not finite numbers become NaN, which keeps argument positions but
            // leaves them out of the count.
            float[] numbers = words.Skip(1).Select(word => float.TryParse(word, out float number) && float.IsFinite(number) ? number : float.NaN).ToArray();
            // The command word, then how many numbers and how many words the line holds.
            switch (words.FirstOrDefault() + numbers.Count(float.IsFinite) + words.Length)
            {
                // "move 0.5 -1" gives move23. "move 1" gives move12 and "wait x" gives wait02, and
                // both fall to default, while an empty line gives 00.
                case "move23":
                    VirtualDevice.Set(Stick, new Vector2(Mathf.Clamp(numbers[0], -1, 1), Mathf.Clamp(numbers[1], -1, 1)));
                    break;
                case "hold01":
                case "release01":
                    VirtualDevice.Set(Button, words[0] == "hold" ? 1f : 0f);
                    break;
                case "tutorial01":
                    UnityEngine.Object.FindObjectOfType<TutorialScript>().TutorialEnd();
                    break;
                // Negative waits fall to default, and Host.Run rounds the seconds to whole 0.02 s
                // frames.
                case "wait12" when numbers[0] >= 0:
                    Host.Run(numbers[0]);
                    Vector3 position = scene.player.transform.position;
                    output.WriteLine($"t={Time.time:F2} pos={position.x:F2},{position.z:F2} batteries={scene.batteryCount.text} progress={scene.progressBar.value:F1} "
                        + $"radiation={scene.radiationTimer.value:F1}/{scene.radiationTimer.maxValue:F0} converted={scene.tiles.Count(t => t.isConverted)} "
                        + $"locked={scene.tiles.Count(t => t.isLocked)} light={scene.sun.colorTemperature:F0} end={(scene.success.activeSelf ? "success" : scene.lose.activeSelf ? "lose" : "none")}");
                    break;
                default:
                    output.WriteLine($"skipped '{line}': {Usage}");
                    break;
            }
        }
    }
}
