/*
 * Handles the reverse pedal. Pointer down and up toggle State and dispatch Reverse with the new
 * value, but only when it changes; leaving the pedal while held counts as a release. Each frame,
 * Update eases the pedal's local rotation toward GameConfig.PedalAngle on X while held, and back
 * to zero otherwise.
 */
using Assets.Scripts.Config;
using Assets.Scripts.Event;
using JetBrains.Annotations;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.View.Game.Control {
    public class ReverseView : EventView, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
        public Transform Pedal;
    
        public bool State { get; protected set; }
        private readonly Vector3 _rotateVector = new Vector3(GameConfig.PedalAngle, 0);
    
        [UsedImplicitly]
        private void Update() {
            // The Lerp factor uses Time.timeScale rather than deltaTime, so the easing runs per
            // frame and stops when timeScale is 0.
            Pedal.localEulerAngles = Vector3.Lerp(Pedal.localEulerAngles, State ? _rotateVector : Vector3.zero, Time.timeScale * GameConfig.PedalRotateSpeed);
        }        
    
        public void OnPointerDown(PointerEventData eventData) {
            if (State)
                return;
        
            State = true;
        
            dispatcher.Dispatch(GameEvent.Reverse, State);
        }
    
        public void OnPointerUp(PointerEventData eventData) {
            if (!State)
                return;
        
            State = false;

            dispatcher.Dispatch(GameEvent.Reverse, State);
        }

        public void OnPointerExit(PointerEventData eventData) {
            if (State)
                OnPointerUp(eventData);
        }
    }
}
