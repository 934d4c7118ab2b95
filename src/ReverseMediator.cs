/*
 * Forwards the reverse pedal's Reverse events from its view to the shared dispatcher and stores
 * the latest Forward flag. It caches the VehicleController at level start, or at registration when
 * a vehicle already exists, and clears it on removal.
 */
using Assets.Scripts.Config;
using Assets.Scripts.Event;
using Assets.Scripts.Model;
using DG.Tweening;
using JetBrains.Annotations;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using EVP;

namespace Assets.Scripts.View.Game.Control {
    public class ReverseMediator:EventMediator {
        private VehicleController _controller;

        [Inject]
        public ReverseView view { get; set; }
        [Inject]
        public IVehicleModel vehicleModel { get; set; }
        [Inject]
        public ISceneModel sceneModel { get; set; }
        [Inject]
        public IGameModel gameModel { get; set; }
    
        public override void OnRegister() {
            view.dispatcher.AddListener(GameEvent.Reverse, OnReverse);
            dispatcher.AddListener(GameEvent.Forward, OnForward);
            dispatcher.AddListener(GameEvent.StartLevel, OnStartLevel);

            if (vehicleModel.Vehicle != null)
                OnStartLevel();

        }

        private bool _forward;
        private void OnForward(IEvent payload)
        {
            // The payload must be a boxed bool. A different type throws InvalidCastException, and
            // null throws NullReferenceException when it is unboxed.
            _forward = (bool) payload.data;
        }

        private void OnReverse(IEvent payload) {
            dispatcher.Dispatch(GameEvent.Reverse, payload.data);
        }
        private void OnStartLevel() {
            // Both conditions must hold; otherwise any previously cached controller stays in
            // place.
            if (sceneModel.CarLoaded && vehicleModel.Vehicle != null)
                _controller = vehicleModel.Vehicle.GetComponent<VehicleController>();
        }

        [UsedImplicitly]
        private void Update()
        {
            
        }
    
        public override void OnRemove() {
            _controller = null;
            view.dispatcher.RemoveListener(GameEvent.Reverse, OnReverse);
            dispatcher.RemoveListener(GameEvent.StartLevel, OnStartLevel);
            dispatcher.RemoveListener(GameEvent.Forward, OnForward);
        }
    }
}
