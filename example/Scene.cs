using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Event;
using Assets.Scripts.View.Game.Control;
using EVP;
using UnityEngine;
using UnityEngine.UI;

namespace Example {
    /// <summary>
    /// What the game's scene holds, built in code: the root with GameRoot, the car, and the four
    /// controls. It also records the events that reach the context dispatcher.
    /// </summary>
    public class Scene {
        public readonly GameRoot Root;
        public readonly VehicleController Controller;
        public BrakeView Brake;
        public ReverseView Reverse;
        public NosView Nos;
        public SteerView Steer;
        /// <summary>Each GameEvent, BrakePedalEvent and CarExhaustEvents sent, with its last data.</summary>
        public readonly Dictionary<object, object> Events = new Dictionary<object, object>();

        /// <summary>
        /// Builds the root, whose Awake creates the context, and the car as its prefab sets it up.
        /// The level starts on the first frame.
        /// </summary>
        public Scene() {
            Root = new GameObject("Root").AddComponent<GameRoot>();
            Root.Car = new GameObject("Car");
            Root.Car.AddComponent<Rigidbody>();
            Controller = Root.Car.AddComponent<VehicleController>();
            Controller.nosTankCapacity = 100;
            Controller.nosRefillRate = 0.15f;
            foreach (var type in new[] { typeof(GameEvent), typeof(BrakePedalEvent), typeof(CarExhaustEvents) })
                foreach (var evt in System.Enum.GetValues(type))
                    Root.context.dispatcher.AddListener(evt, payload => Events[payload.type] = payload.data);
        }

        /// <summary>Builds the four controls, before the level starts or after it.</summary>
        public void AddControls() {
            Brake = Control<BrakeView>("Brake", view => view.Pedal = new GameObject("BrakePedal").transform);
            Reverse = Control<ReverseView>("Reverse", view => view.Pedal = new GameObject("ReversePedal").transform);
            Nos = Control<NosView>("Nos", view => {
                view.Pedal = new GameObject("NosPedal").transform;
                view.NosSlider = new GameObject("NosSlider").AddComponent<Slider>();
                view.FillImage = new GameObject("NosFill").AddComponent<Image>();
                view.NosActiveImage = new Sprite { name = "NosActive" };
                view.NosActiveColor = new Color(1, 0.5f, 0);
                view.NosPassiveImage = new Sprite { name = "NosPassive" };
                view.NosPassiveColor = new Color(0.5f, 0.5f, 0.5f);
                view.FullNosBackground = new GameObject("FullNosBackground");
                view.AttractNosAnimation = new GameObject("AttractNos").AddComponent<Animation>();
            });
            Steer = Control<SteerView>("Steer", view => view.gameObject.AddComponent<RectTransform>().position = new Vector3(200, 150));
        }

        /// <summary>Fills the view in while its GameObject is inactive, then activates it, as Unity loads it.</summary>
        private static T Control<T>(string name, Action<T> fill) where T : Component {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            var view = gameObject.AddComponent<T>();
            fill(view);
            gameObject.SetActive(true);
            return view;
        }
    }
}
