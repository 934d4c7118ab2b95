/*
 * Connects the on-screen brake pedal to the vehicle's VehicleController, turning the view's pedal
 * events into brake, reverse and throttle inputs and passing them on to the shared dispatcher.
 * OnStartLevel caches the controller once the scene reports the car loaded, and the press, release
 * and Update paths all use that cached controller. A press at low forward speed switches into
 * reverse mode, where holding the pedal drives throttle to -1 instead of braking. Each frame while
 * Playing, Update writes the view's held State into either brakeInput or throttleInput, depending
 * on reverseMode.
 */
using Assets.Scripts.Config;
using Assets.Scripts.Event;
using Assets.Scripts.Model;
using DG.Tweening;
using JetBrains.Annotations;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using EVP;

namespace Assets.Scripts.View.Game.Control {
    public class BrakeMediator:EventMediator {
        private VehicleController _controller;
        [Inject]
        public BrakeView view { get; set; }
        [Inject]
        public IVehicleModel vehicleModel { get; set; }
        [Inject]
        public ISceneModel sceneModel { get; set; }
        [Inject]
        public IGameModel gameModel { get; set; }
    
        public override void OnRegister() {
            view.dispatcher.AddListener(BrakePedalEvent.Pressed, OnBrakePedalPressed);
            dispatcher.AddListener(GameEvent.StartLevel, OnStartLevel);
            view.dispatcher.AddListener(GameEvent.Brake,OnBrake);
            view.dispatcher.AddListener(GameEvent.BrakePress,OnBrakePress);
            view.dispatcher.AddListener(GameEvent.BrakeRelease,OnBrakeRelease);
            // Covers a mediator that registers while a vehicle already exists; the controller is
            // still assigned only if the scene reports the car loaded.
            if (vehicleModel.Vehicle != null)
                OnStartLevel();
        }

        /// <summary>
        /// Passes the pedal's pointer data on to the shared dispatcher, so listeners outside the
        /// view receive it.
        /// </summary>
        private void OnBrakePedalPressed(IEvent payload) {
            dispatcher.Dispatch(BrakePedalEvent.Pressed, payload.data);
        }

        /// <summary>
        /// Set by a press at low speed and cleared by release or by forward motion above
        /// reverseTreshold. It decides whether Update drives the pedal into throttleInput or into
        /// brakeInput, and it makes OnBrake broadcast false.
        /// </summary>
        bool reverseMode;
        private void OnBrakeRelease(IEvent payload)
        {
            dispatcher.Dispatch(GameEvent.Reverse, false);
            dispatcher.Dispatch(GameEvent.Brake, false);
            reverseMode = false;
            // Both inputs are zeroed because Update writes only one of them in each mode, so a
            // value set in the other mode would otherwise stay in place.
            _controller.brakeInput = 0f;
            _controller.throttleInput = 0f;
                        _controller.reverseMode = false;
        }

        private void OnBrakePress(IEvent payload)
        {
            // Velocity is turned into vehicle-local space, so z is forward speed. Its absolute
            // value means slow backward motion also qualifies. For example, z = 0.5 gives 0.5 <=
            // 0.82, so reverse mode starts; z = -3 leaves the mode unchanged.
            if (Mathf.Abs(vehicleModel.Vehicle.transform.InverseTransformDirection(vehicleModel.Vehicle.GetComponent<Rigidbody>().velocity).z) <= reverseTreshold)
            {
                dispatcher.Dispatch(GameEvent.Reverse, true);
                dispatcher.Dispatch(GameEvent.Brake, false);
                reverseMode = true;
                _controller.brakeInput = 0f;
                                _controller.reverseMode = true;

            }
        }

        /// <summary>
        /// The view dispatches BrakePress before Brake(true), so OnBrakePress has already set
        /// reverseMode by the time this runs. A low-speed press therefore broadcasts Brake false
        /// instead of true.
        /// </summary>
        private void OnBrake(IEvent payload) {
            if (!reverseMode)
            {
                dispatcher.Dispatch(GameEvent.Brake,payload.data);
            }
            else
            {
                dispatcher.Dispatch(GameEvent.Brake, false);
            }
        }
        private void OnStartLevel() {
            if(sceneModel.CarLoaded)
                _controller = vehicleModel.Vehicle.GetComponent<VehicleController>();
        }
        float reverseCountDown = 0;
        /// <summary>
        /// Compared against local forward velocity, in the same units as Rigidbody.velocity.
        /// </summary>
        float reverseTreshold = 0.82f;
        [UsedImplicitly]
        private void Update()
        {

            // Update can run before OnStartLevel has the controller, also while Playing if the car
            // has not loaded. Past this guard, vehicleModel.Vehicle and _controller are dereferenced.
            if (gameModel.State != Enum.GameState.Playing || _controller == null)
            {
                return;
            }
            #region Reverse mode at the car start
            // If the car moves forward faster than the threshold while the pedal is held, reverse
            // mode ends and the pedal brakes again. Throttle is zeroed so the -1 set in reverse
            // does not persist. For example, z = 1.2 > 0.82 broadcasts Brake true, and these
            // dispatches repeat every frame while both conditions hold.
            if (vehicleModel.Vehicle.transform.InverseTransformDirection(vehicleModel.Vehicle.GetComponent<Rigidbody>().velocity).z > reverseTreshold)
            {
                if (view.State)
                {
                    reverseMode = false;
                    dispatcher.Dispatch(GameEvent.Reverse, false);
                    dispatcher.Dispatch(GameEvent.Brake, true);
                    _controller.throttleInput = 0f;
                }
            }
            #endregion
            if (_controller != null)
            {
                #region Throttle Brake Logic
                // A held pedal gives throttle -1 in reverse or brake 1 otherwise; a released pedal
                // gives 0 in whichever input the current mode drives.
                if (reverseMode)
                {
                    _controller.throttleInput = view.State ? -1f : 0f;
                }
                else
                {
                    _controller.brakeInput = view.State ? 1f : 0f;
                }
                #endregion
            }
        }
    
        /// <summary>
        /// Clearing the controller makes the Update guard return early after removal.
        /// </summary>
        public override void OnRemove() {
            _controller = null;
            dispatcher.RemoveListener(GameEvent.StartLevel, OnStartLevel);
            view.dispatcher.RemoveListener(GameEvent.Brake, OnBrake);
            view.dispatcher.RemoveListener(BrakePedalEvent.Pressed, OnBrakePedalPressed);
            view.dispatcher.RemoveListener(GameEvent.BrakePress, OnBrakePress);
            view.dispatcher.RemoveListener(GameEvent.BrakeRelease, OnBrakeRelease);
        }
    }
}
