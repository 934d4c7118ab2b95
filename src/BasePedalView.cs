using Assets.Scripts.Config;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Scripts.View.Game.Control {
    /// <summary>
    /// Base of the brake and boost pedals. Like ReverseView, it tilts Pedal to GameConfig.PedalAngle
    /// when pressed and back to zero when released, here at once.
    /// </summary>
    public class BasePedalView : EventView {
        public Transform Pedal;

        protected void SetPedalPressedState() {
            Pedal.localEulerAngles = new Vector3(GameConfig.PedalAngle, 0);
        }

        protected void SetPedalReleasedState() {
            Pedal.localEulerAngles = Vector3.zero;
        }
    }
}
