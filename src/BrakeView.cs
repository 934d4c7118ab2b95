/*
 * Turns pointer input on the brake pedal into events on the view's own dispatcher and tracks in
 * State whether the pedal is held. Every pointer down dispatches BrakePress and every up
 * dispatches BrakeRelease, even when State does not change. Brake and the Pressed/Released pedal
 * events fire only on a real change of State. Leaving the pedal while it is held counts as a
 * release.
 */
using Assets.Scripts.Config;
using Assets.Scripts.Event;
using DG.Tweening;
using JetBrains.Annotations;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.View.Game.Control {
    public class BrakeView : BasePedalView, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IDragHandler {
    
        public bool State { get; protected set; }
    
        public void OnPointerDown(PointerEventData eventData) {
            SetPedalPressedState();
            // Dispatched before State changes and before Brake, so the mediator decides on reverse
            // mode first. The payload is the State from before this press.
            dispatcher.Dispatch(GameEvent.BrakePress, State);
            if (State)
                return;
        
            State = true;
        
            dispatcher.Dispatch(GameEvent.Brake, State);
            dispatcher.Dispatch(BrakePedalEvent.Pressed, eventData);
        }
    
        public void OnPointerUp(PointerEventData eventData) {
            SetPedalReleasedState();
            dispatcher.Dispatch(GameEvent.BrakeRelease, State);
            if (!State)
                return;
        
            State = false;

            dispatcher.Dispatch(GameEvent.Brake, State);
            dispatcher.Dispatch(BrakePedalEvent.Released, eventData);
        }

        public void OnPointerExit(PointerEventData eventData) {
            SetPedalReleasedState();
            if (State)
                OnPointerUp(eventData);
        }
    
        /// <summary>
        /// Each drag movement sends Pressed again with the new pointer data.
        /// </summary>
        public void OnDrag(PointerEventData eventData) {
            dispatcher.Dispatch(BrakePedalEvent.Pressed, eventData);
        }
        private void Update()
        {
              
        }
    }
}
