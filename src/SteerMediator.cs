/*
 * Feeds steering into the VehicleController each frame while the game is Playing. While A or D is
 * held, the keyboard eases steerInput toward -1 or +1; otherwise the on-screen wheel's Value is
 * written directly. The controller is cached at level start and cleared on removal.
 */
using Assets.Scripts.Event;
using Assets.Scripts.Model;
using JetBrains.Annotations;
using strange.extensions.mediation.impl;
using UnityEngine;
using EVP;

namespace Assets.Scripts.View.Game.Control {
    public class SteerMediator:EventMediator {
        private VehicleController _controller;

        [Inject]
        public SteerView view { get; set; }
        [Inject]
        public IVehicleModel vehicleModel { get; set; }
        [Inject]
        public IPlayerModel playerModel { get; set; }
        [Inject]
        public ISceneModel sceneModel { get; set; }
        [Inject]
        public IGameModel gameModel { get; set; }
    
        public override void OnRegister() {
            dispatcher.AddListener(GameEvent.StartLevel, OnStartLevel);
            if (vehicleModel.Vehicle != null)
                OnStartLevel();
        }

        private void OnStartLevel() {
            if(sceneModel.CarLoaded)
                _controller = vehicleModel.Vehicle.GetComponent<VehicleController>();
        }

        private bool down = false;
        /// <summary>
        /// Reset at the start of every Playing frame, so they reflect only the current frame's
        /// keys.
        /// </summary>
        public bool leftSide = false;
        public bool rightSide = false;
        [UsedImplicitly]
        private void Update()
        {
            if (gameModel.State != Enum.GameState.Playing || _controller == null)
            {
                return;
            }
            #region PC SUPPORT
            leftSide = false;
            rightSide = false;
            down = false;
            if (Input.GetKey(KeyCode.A))
            {
                leftSide = true;
                down = true;
            }
            if (Input.GetKey(KeyCode.D))
            {
                rightSide = true;
                down = true;
            }
            // For example, steerInput 0 and deltaTime 0.02 give a factor of 0.06, so one frame
            // holding A moves steerInput to -0.06.
            if (down)
            {
                // When A and D are both held, left is checked first and wins.
                if (leftSide)
                {
                    _controller.steerInput = Mathf.Lerp(_controller.steerInput, -1, Time.deltaTime * 3);
                }
                else
                {
                    _controller.steerInput = Mathf.Lerp(_controller.steerInput, +1, Time.deltaTime * 3);
                }
            }
            else
            {
                // With no key held, this easing is overwritten a few lines below by view.Value in
                // the same frame.
                _controller.steerInput = Mathf.Lerp(_controller.steerInput, 0, Time.deltaTime * 4.5f);
                
            }
            // Returning here keeps the wheel's value from overriding keyboard steering.
            if (Input.GetKey(KeyCode.A) || (Input.GetKey(KeyCode.D)))
            {
                return;
            }
            #endregion
            if (_controller != null)
            {
                _controller.steerInput = view.Value;
            }
        }
    
        public override void OnRemove() {
            _controller = null;
            dispatcher.RemoveListener(GameEvent.StartLevel, OnStartLevel);
        }
    }
}
