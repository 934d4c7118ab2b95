/*
 * Turns dragging on the on-screen steering wheel into a rotation angle and a normalized Value. The
 * pointer handlers only record the touch position and the hold state; Update does the math and
 * rotates the RectTransform. While held, the wheel turns by the frame-to-frame change in the
 * touch's angle around the center, clamped to plus or minus _maxAngle. When released, the wheel
 * returns to zero by a fixed step each frame.
 */
using Assets.Scripts.Config;
using JetBrains.Annotations;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.View.Game.Control {
    public class SteerView : EventView, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler {
        const float CenterDeadZoneRadius = 5f;
        private float _maxAngle;
        private float _wheelFreeSpeed;
        
        private RectTransform _wheelRect;
        private float _wheelAngle;
        private float _wheelTempAngle;
        private float _wheelNewAngle;
        private bool _isHold;
        private Vector2 _wheelCenter;
        private Vector2 _touchPos;

        /// <summary>
        /// The angle is clamped to plus or minus _maxAngle, so Value stays within plus or minus
        /// 1/1.1, about 0.91. For example, with _maxAngle 90 and an angle of 45, Value is 45/99,
        /// about 0.45.
        /// </summary>
        public float Value { get { return _wheelAngle / (_maxAngle * 1.1f); } }
    
        protected override void Start() {
            base.Start();
            _wheelRect = GetComponent<RectTransform>();
            // The center is captured once at Start, so later moves of the wheel are not reflected.
            _wheelCenter = _wheelRect.position;
            _maxAngle = GameConfig.SteerMaxAngle;
            // This is the return step, in degrees per frame.
            _wheelFreeSpeed = GameConfig.SteerRestoreSpeed * 100;
        }
    
        [UsedImplicitly]
        private void Update() {
            if (_wheelRect == null)
                return;
        
            if (_isHold) {
                // Vector2.Angle is unsigned (0..180), so the side of the center sets the sign. For
                // example, a touch on the right moving from 90 to 45 adds -45.
                _wheelNewAngle = Vector2.Angle(Vector2.up, (_touchPos - _wheelCenter));
                // Inside the dead zone the angle changes sharply for small movements, so no
                // rotation is applied there. _wheelTempAngle is still updated, so leaving the zone
                // causes no jump.
                if (Vector2.Distance(_touchPos, _wheelCenter) > CenterDeadZoneRadius) {
                    if (_touchPos.x > _wheelCenter.x)
                        _wheelAngle += _wheelNewAngle - _wheelTempAngle;
                    else
                        _wheelAngle -= _wheelNewAngle - _wheelTempAngle;
                }
                if (_wheelAngle > _maxAngle) {
                    _wheelAngle = _maxAngle;
                } else if (_wheelAngle < -_maxAngle) {
                    _wheelAngle = -_maxAngle;
                }
                _wheelTempAngle = _wheelNewAngle;
            } else if (!Mathf.Approximately(0, _wheelAngle)) {
                // Snaps to zero when one step would overshoot; for example, a step of 3 with an
                // angle of 2 gives 0.
                if (Mathf.Abs(_wheelFreeSpeed) > Mathf.Abs(_wheelAngle)) {
                    _wheelAngle = 0;
                } else if (_wheelAngle > 0)
                    _wheelAngle -= _wheelFreeSpeed;
                else
                    _wheelAngle += _wheelFreeSpeed;
            }
            // Negated because a positive Z rotation turns a transform counterclockwise, so a
            // positive _wheelAngle shows as a clockwise turn.
            _wheelRect.localEulerAngles = new Vector3(_wheelRect.localEulerAngles.x, _wheelRect.localEulerAngles.y, -_wheelAngle);
        }
    
        public void OnPointerDown(PointerEventData data) {
            data.Use();
            _isHold = true;
            _touchPos = data.position;
            // Sets the baseline angle at touch time, so the first held Update adds no rotation.
            _wheelTempAngle =  Vector2.Angle(Vector2.up, data.position - _wheelCenter);
        }

        public void OnDrag(PointerEventData data) {
            data.Use();
            _touchPos = data.position;
        }

        /// <summary>
        /// Lifting the finger releases the wheel, also after a tap without a drag.
        /// </summary>
        public void OnPointerUp(PointerEventData data) {
            data.Use();
            _isHold = false;
        }

        public void OnEndDrag(PointerEventData data) {
            data.Use();
            _isHold = false;
        }
    }
}
