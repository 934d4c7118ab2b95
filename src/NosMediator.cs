/*
 * Connects the NOS button view to the controller's nosInput, to the exhaust animation requests and
 * to the NOS slider that serves as the tank gauge. On level start, or when the view requests it
 * from its Start, it caches the VehicleController and Rigidbody and hands the Rigidbody to the
 * view. It also sizes the slider from the controller's tank capacity and refill rate. The view's
 * Pressed and Released events set nosInput to 1 or 0. Update drains the slider while the button is
 * held, maps the Space key onto the view's pointer handlers, and forces a release when the gauge
 * is nearly empty.
 */
using Assets.Scripts.Config;
using Assets.Scripts.Event;
using Assets.Scripts.Model;
using JetBrains.Annotations;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using EVP;

namespace Assets.Scripts.View.Game.Control {
    public class NosMediator:EventMediator {
        private VehicleController _controller;

    [Inject]
    public NosView view { get; set; }
    [Inject]
    public IVehicleModel vehicleModel { get; set; }          
    [Inject]
    public ISceneModel sceneModel { get; set; }
    [Inject]
    public IGameModel gameModel { get; set; }
    
    public override void OnRegister() {
        view.dispatcher.AddListener(NosPedalEvent.Pressed, NosPressed);
        view.dispatcher.AddListener(NosPedalEvent.Released, NosReleased);
        // NosView dispatches this from its Start, so a view created after level start still
        // receives the vehicle's values.
        view.dispatcher.AddListener(NosUIEvents.UpdateVehicleSpecificNosProperties, OnStartLevel);
        dispatcher.AddListener(GameEvent.AttractNosButton, OnAttractNosButton);
        dispatcher.AddListener(GameEvent.NosCollected, OnNosCollected);
        dispatcher.AddListener(GameEvent.StartLevel, OnStartLevel);
        if (vehicleModel.Vehicle != null)
            OnStartLevel();
    }

    private void OnAttractNosButton(IEvent payload)
    {
        view.AttractNosButton();
    }
    private void OnNosCollected(IEvent payload)
    {
        if (view != null)
            view.NosCollected();
    }

    bool buttonState = false;
    private void NosReleased(IEvent payload) {
        buttonState = false;
        dispatcher.Dispatch(CarExhaustEvents.RequestStopExhaustAnim);
        _controller.nosInput = 0f;
    }

    private void NosPressed(IEvent payload) {
        buttonState = true;
        dispatcher.Dispatch(CarExhaustEvents.RequestPlayExhaustAnim);
        _controller.nosInput = 1f; 
    }

    private Rigidbody mVehicleRigidbody;
    private void OnStartLevel() {
        if(sceneModel.CarLoaded) {
            _controller = vehicleModel.Vehicle.GetComponent<VehicleController>();
            mVehicleRigidbody = vehicleModel.Vehicle.GetComponent<Rigidbody>();
            view.mVehicleRigidbody = mVehicleRigidbody;
            //Setup NOS
            view.NosSlider.minValue = 0;
            view.NosSlider.maxValue = _controller.nosTankCapacity;
            view.NosRefillRate = _controller.nosRefillRate;
            // The gauge starts empty. NosView.Update refills it every frame, so the button stays
            // locked until the gauge reaches a quarter of maxValue.
            view.NosSlider.value = 0;
        }

    }

    [UsedImplicitly]
    private void Update() {
        if (gameModel.State != Enum.GameState.Playing || _controller == null)
        {
            return;
        }
        #region Nos button Keyboard Controls
        // The key goes through the view's own handlers with null event data. It faces the same
        // quarter-gauge and speed checks and produces the same Pressed and Released events as a
        // touch.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            view.OnPointerDown(null);
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            view.OnPointerUp(null);
        }
        #endregion
        #region While Holding Button
        if (buttonState)
        {
            // The drain is a fixed 0.5 per frame while the view adds NosRefillRate per frame, so
            // the net loss depends on frame rate. For example, with capacity 100 and rate 0.15,
            // the gauge loses 0.35 per frame and empties in about 286 frames.
            view.NosSlider.value -= 0.5f;
        

        }
        #endregion

        // Forces a release once the gauge is empty. OnPointerUp returns early when the button is
        // not held, so calling it every frame only refreshes the pedal visuals.
        if (view.NosSlider.value < 0.01f)
        {
            view.OnPointerUp(null);
        }
    }
    
    public override void OnRemove() {
        _controller = null;
        view.dispatcher.RemoveListener(NosPedalEvent.Pressed, NosPressed);
        view.dispatcher.RemoveListener(NosPedalEvent.Released, NosReleased);
        view.dispatcher.RemoveListener(NosUIEvents.UpdateVehicleSpecificNosProperties, OnStartLevel);
        dispatcher.RemoveListener(GameEvent.AttractNosButton, OnAttractNosButton);
        dispatcher.RemoveListener(GameEvent.NosCollected, OnNosCollected);
        dispatcher.RemoveListener(GameEvent.StartLevel, OnStartLevel);
    }
}
}
