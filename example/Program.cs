/*
 * Each input line is split into words and handed to Run, which picks an action by the first word.
 * A failing line prints an error, and the loop goes on to the next line. After each command line,
 * the events the scene recorded from the context dispatcher are printed and then cleared, so each
 * line shows only what it set off. Only a frames command moves time forward and prints the car and
 * control state through Print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Event;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example {
    /// <summary>
    /// Plays the host: builds the scene, then feeds the commands on standard input, one a line, into
    /// it as the engine would (see the README), and prints what the car and the controls show. A line
    /// starting with # is printed as it is.
    /// </summary>
    public static class Program {
        public static void Main() {
            var scene = new Scene();
            scene.AddControls();
            // These names can be the second word of pointer commands and of destroy. Destroy
            // removes its name, so later lookups of that name throw and print an error.
            var controls = new Dictionary<string, EventView> {
                { "brake", scene.Brake }, { "reverse", scene.Reverse }, { "nos", scene.Nos }, { "steer", scene.Steer }
            };
            string line;
            while ((line = Console.ReadLine()) != null) {
                if (line.StartsWith("#")) {
                    Console.WriteLine(line);
                    continue;
                }
                // Runs of spaces count as one, so a blank or all-space line gives no words and is
                // skipped without printing events.
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try {
                    // Exceptions from bad numbers, enum names or control names end only this line,
                    // and events dispatched before the throw are still printed below.
                    Run(scene, controls, words);
                } catch (Exception e) {
                    Console.WriteLine("error: " + e.Message);
                }
                if (scene.Events.Count > 0)
                    Console.WriteLine("  events: " + string.Join(", ", scene.Events.Select(e => e.Value is bool ? e.Key + " " + e.Value : e.Key)));
                scene.Events.Clear();
            }
        }

        private static void Run(Scene scene, Dictionary<string, EventView> controls, string[] words) {
            // Any first word not matched here is taken as a pointer event on the control named by
            // the second word, for example "drag steer 250 150".
            switch (words[0]) {
                case "velocity":
                    scene.Root.Car.GetComponent<Rigidbody>().velocity = Vector(words);
                    break;
                case "rotate":
                    scene.Root.Car.transform.localEulerAngles = Vector(words);
                    break;
                case "key":
                    // The third word must be exactly "down" to press; any other word releases the
                    // key, for example "key Space up".
                    Engine.SetKey(System.Enum.Parse<KeyCode>(words[1]), words[2] == "down");
                    break;
                case "event":
                    // An optional third word becomes boxed bool data, for example "event Brake
                    // true"; without it the data is null.
                    scene.Root.context.dispatcher.Dispatch(System.Enum.Parse<GameEvent>(words[1]), words.Length > 2 ? bool.Parse(words[2]) : null);
                    break;
                case "destroy":
                    // OnDestroy runs before this returns and calls the mediator's OnRemove;
                    // dropping the name afterwards makes later uses of it fail.
                    UnityEngine.Object.Destroy(controls[words[1]].gameObject);
                    controls.Remove(words[1]);
                    break;
                case "frames":
                    // Each step is 1/60 s, so "frames 30" moves half a second at timeScale 1, and
                    // the state is printed once, after the last step.
                    for (var i = int.Parse(words[1]); i > 0; i--)
                        Engine.Step(1 / 60f);
                    Print(scene);
                    break;
                default:
                    // The control lookup runs first: an unknown command with a valid control
                    // reaches Point's error, while one with no second word throws
                    // IndexOutOfRangeException.
                    Point(controls[words[1]], words);
                    break;
            }
        }

        private static Vector3 Vector(string[] words) {
            // Needs three numbers after the command word, for example "rotate 0 90 0"; float.Parse
            // reads them in the current culture.
            return new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
        }

        /// <summary>Sends a pointer event to the control, if it handles that kind, as the EventSystem does.</summary>
        private static void Point(EventView view, string[] words) {
            var data = new PointerEventData();
            // Both coordinates must be given, as the third and fourth words; otherwise the
            // position stays at zero.
            if (words.Length > 3)
                data.position = new Vector2(float.Parse(words[2]), float.Parse(words[3]));
            switch (words[0]) {
                // A control that lacks the handler for this kind skips the call through ?., so
                // nothing happens and no error is printed.
                case "down": (view as IPointerDownHandler)?.OnPointerDown(data); break;
                case "up": (view as IPointerUpHandler)?.OnPointerUp(data); break;
                case "exit": (view as IPointerExitHandler)?.OnPointerExit(data); break;
                case "drag": (view as IDragHandler)?.OnDrag(data); break;
                case "enddrag": (view as IEndDragHandler)?.OnEndDrag(data); break;
                default: throw new ArgumentException("unknown command " + words[0]);
            }
        }

        private static void Print(Scene scene) {
            var car = scene.Controller;
            var nos = scene.Nos;
            var color = nos.FillImage.color;
            // Steering input shows three decimals and angles one; the wheel's Z angle is negated,
            // so -45 prints as 45.
            Console.WriteLine($"steer {car.steerInput:0.###} throttle {car.throttleInput} brake {car.brakeInput} nos {car.nosInput} reverseMode {car.reverseMode}"
                + $" | gauge {nos.NosSlider.value:0.##}/{nos.NosSlider.maxValue} full {nos.FullNosBackground.activeSelf}"
                + $" fill {nos.FillImage.sprite?.name} ({color.r:0.##} {color.g:0.##} {color.b:0.##}) attract {nos.AttractNosAnimation.isPlaying}"
                + $" | pedals brake {scene.Brake.Pedal.localEulerAngles.x:0.#} reverse {scene.Reverse.Pedal.localEulerAngles.x:0.#}"
                + $" nos {nos.Pedal.localEulerAngles.x:0.#} | wheel {-scene.Steer.transform.localEulerAngles.z:0.#}");
        }
    }
}
