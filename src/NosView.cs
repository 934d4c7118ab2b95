/*
 * Drives the NOS button and its slider gauge. Update refills the slider each frame, swaps the fill
 * sprite and fades its color as the level crosses a quarter of capacity, and shows
 * FullNosBackground when the gauge is full. Pointer down starts NOS only when the gauge is at
 * least a quarter full and the car's speed is at most 20; it then dispatches Pressed once. Up,
 * exit and end-drag all release the button and dispatch Released once. Collecting a pickup fills
 * the gauge after a short delay.
 */
using Assets.Scripts.Event;
using DG.Tweening;
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.View.Game.Control {
    public class NosView : BasePedalView, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IEndDragHandler {

        public GameObject FullNosBackground;
        public float NosTankCapacity = 100;
        public float NosRefillRate = 0.15f;
        public Animation AttractNosAnimation;
        public Sprite NosActiveImage;
        public Color NosActiveColor;
        public Image FillImage;
        public Sprite NosPassiveImage;
        public Color NosPassiveColor;

        [HideInInspector]
        internal Rigidbody mVehicleRigidbody;
        public Slider NosSlider;
		
		public bool State { get; protected set; }

        protected override void Start()
        {
            dispatcher.Dispatch(NosUIEvents.UpdateVehicleSpecificNosProperties);
        }

        /// <summary>
        /// Time since the gauge last crossed the quarter mark, clamped to 0..1 and used as the Lerp
        /// factor, so each color fade takes one second.
        /// </summary>
        float colorLerpTimer = 0;
        /// <summary>
        /// True while the gauge is at or above a quarter. Flipping it on each crossing resets the
        /// fade timer exactly once per crossing.
        /// </summary>
        bool changedRecently;
        void Update()
        {
            colorLerpTimer += Time.deltaTime;
            colorLerpTimer = Mathf.Clamp(colorLerpTimer, 0, 1);
            #region Color Animation
            // For example, with maxValue 100, a value of 24 shows the passive sprite and fades
            // toward the passive color; 25 switches to active.
            if (NosSlider.value < NosSlider.maxValue * 0.25f)
            {
                if (changedRecently)
                {
                    changedRecently = !changedRecently;
                    colorLerpTimer = 0;
                }
                FillImage.sprite = NosPassiveImage;
                FillImage.color = Color.Lerp(NosActiveColor, NosPassiveColor, colorLerpTimer);
            }
            else
            {
                if (!changedRecently)
                {
                    changedRecently = !changedRecently;
                    colorLerpTimer = 0;
                }
                FillImage.sprite = NosActiveImage;
                FillImage.color = Color.Lerp(NosPassiveColor, NosActiveColor, colorLerpTimer);
            }
            #endregion
            #region Slider Controller
            if (NosSlider.value < NosSlider.maxValue)
            {
                FullNosBackground.SetActive(false);

                // The step is per frame and not scaled by deltaTime. Slider clamps the value, so
                // it cannot overshoot maxValue.
                NosSlider.value += NosRefillRate;
            }
            else
            {
                FullNosBackground.SetActive(true);

            }
            #endregion
        }

        internal void AttractNosButton()
        {
            if (!AttractNosAnimation.isPlaying)
            {
                AttractNosAnimation.Play();
            }
        }

        public void NosCollected()
        {
            StartCoroutine(WaitForParticleSystemAnimationFinish());
        }
        IEnumerator WaitForParticleSystemAnimationFinish()
        {            
            // Waits 0.4 seconds of scaled time before filling the gauge to maxValue.
            yield return new WaitForSeconds(0.4f);
            if (NosSlider != null)
            {
                NosSlider.value = NosSlider.maxValue;
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            // For example, with maxValue 100, a value of 20 ignores the press, and so does a
            // velocity magnitude of 25.
            if (NosSlider.value < NosSlider.maxValue * 0.25f)
            {
                return;
            }
            else if (mVehicleRigidbody.velocity.magnitude > 20)
            {
                return;
            }
            // The visuals update before the State check, so a repeated down refreshes them without
            // dispatching Pressed again.
            SetPedalPressedState();
            if (State)
                return;
			
            State = true;

            dispatcher.Dispatch(NosPedalEvent.Pressed, eventData);
        }
	
        public void OnPointerUp(PointerEventData eventData) {
            SetPedalReleasedState();
            if (!State)
                return;
			
            State = false;

            dispatcher.Dispatch(NosPedalEvent.Released, eventData);
        }

        public void OnPointerExit(PointerEventData eventData) {
            OnPointerUp(eventData);
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            OnPointerUp(eventData);
        }
    }
}
