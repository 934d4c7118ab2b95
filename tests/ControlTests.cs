/*
 * Tests the example's brake, reverse, boost and steering-wheel controls against a
 * VehicleController, stepping the level frame by frame at a fixed 1/60 s through Engine.Step.
 * Every test gets a fresh Scene whose controls are added before the first frame, and Dispose
 * releases the keys afterwards because key state outlives the test instance. A test sets the car's
 * velocity directly, presses a control through pointer events or keys, steps frames, then reads
 * the controller's inputs, the recorded events and the widgets' state.
 */
using System;
using Assets.Scripts.Config;
using Assets.Scripts.Enum;
using Assets.Scripts.Event;
using Assets.Scripts.Model;
using EVP;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine stand-in keeps its state (the context, GameObjects, keys, time) in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    /// <summary>
    /// Each test builds the example's scene with its controls, starts the level through GameRoot on
    /// the first frame, and drives it as the engine would.
    /// </summary>
    public class ControlTests : IDisposable {
        private readonly Scene scene = new Scene();
        /// <summary>
        /// One event object serves every press, release and drag; only its position is ever set,
        /// for the wheel.
        /// </summary>
        private readonly PointerEventData touch = new PointerEventData();
        private VehicleController Car { get { return scene.Controller; } }

        /// <summary>
        /// Controls are added before the first frame, so they register before GameRoot starts the
        /// level; the first test relies on this ordering for its before-start case.
        /// </summary>
        public ControlTests() {
            scene.AddControls();
            Frames(1);
        }

        /// <summary>
        /// Only these three keys are ever set by the tests, and a held key would otherwise carry
        /// into the next test.
        /// </summary>
        public void Dispose() {
            foreach (var key in new[] { KeyCode.A, KeyCode.D, KeyCode.Space })
                Engine.SetKey(key, false);
        }

        /// <summary>
        /// Each frame is 1/60 s, so the frame counts in the tests map to time, for example 60
        /// frames for one second.
        /// </summary>
        private static void Frames(int count) {
            for (; count > 0; count--)
                Engine.Step(1 / 60f);
        }

        /// <summary>
        /// Only the z component is set, and its sign gives forward or backward rolling.
        /// </summary>
        private static void Velocity(Scene on, float z) {
            on.Root.Car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, z);
        }

        private void Touch(float x, float y) {
            touch.position = new Vector2(x, y);
        }

        [Fact]
        public void ControlsGetTheCarBeforeOrAfterTheStartAndLeaveItAloneUnlessPlayingWithIt() {
            // The scene's controls registered before the level started, late's after it, paused is
            // no longer Playing, and unloaded's controls registered while Playing without the car.
            var late = new Scene();
            // Stepping a frame first starts late's level, so its controls at the next line
            // register after the start.
            Frames(1);
            late.AddControls();
            var unloaded = new Scene();
            Frames(1);
            // CarLoaded is cleared after the start, so unloaded's controls register while the game
            // is Playing but without the car.
            unloaded.Root.context.injectionBinder.GetInstance<ISceneModel>().CarLoaded = false;
            unloaded.AddControls();
            var paused = new Scene();
            paused.AddControls();
            Frames(1);
            // Switching away from Playing after paused's controls have the car shows that they
            // stop driving it.
            paused.Root.context.injectionBinder.GetInstance<IGameModel>().State = GameState.Loading;
            // Every scene gets the same speed, brake press and gauge, so only registration timing
            // decides the outcome.
            foreach (var each in new[] { scene, late, paused, unloaded }) {
                Velocity(each, 10);
                each.Brake.OnPointerDown(touch);
                each.Nos.NosSlider.value = 50;
            }
            scene.Nos.OnPointerDown(touch);
            late.Nos.OnPointerDown(touch);
            // Keys are global, so A and Space reach all four scenes at once, unlike the pointer
            // presses.
            Engine.SetKey(KeyCode.A, true);
            Engine.SetKey(KeyCode.Space, true);
            Frames(1);
            foreach (var car in new[] { Car, late.Controller }) {
                Assert.Equal(1, car.brakeInput);
                Assert.Equal(1, car.nosInput);
                Assert.True(car.steerInput < 0);
            }
            // All three inputs stay at zero for the scenes whose controls must leave the car
            // alone.
            foreach (var car in new[] { paused.Controller, unloaded.Controller }) {
                Assert.Equal(0, car.brakeInput);
                Assert.Equal(0, car.nosInput);
                Assert.Equal(0, car.steerInput);
            }
        }

        [Fact]
        public void BrakeAtSpeedBrakesWhileHeld() {
            // A speed of 10 is well above the reverse threshold, so the press brakes instead of
            // reversing.
            Velocity(scene, 10);
            scene.Brake.OnPointerDown(touch);
            // The event is recorded on the press itself, but the brake input reaches the car only
            // on the next frame.
            Assert.Equal(true, scene.Events[GameEvent.Brake]);
            Frames(1);
            Assert.Equal(1, Car.brakeInput);
            // The brake pedal reaches its full angle in a single frame, while the reverse pedal
            // eases toward it.
            Assert.Equal(GameConfig.PedalAngle, scene.Brake.Pedal.localEulerAngles.x);

            // Releasing clears both brake and throttle within one frame and returns the pedal to
            // 0.
            scene.Brake.OnPointerUp(touch);
            Frames(1);
            Assert.Equal(0, Car.brakeInput);
            Assert.Equal(0, Car.throttleInput);
            Assert.Equal(false, scene.Events[GameEvent.Brake]);
            Assert.Equal(0, scene.Brake.Pedal.localEulerAngles.x);
        }

        [Fact]
        public void BrakeNearStandstillReversesUntilReleasedOrRollingForward() {
            // 0.5 is below the threshold, so holding the brake puts the car into reverse with full
            // negative throttle.
            Velocity(scene, 0.5f);
            scene.Brake.OnPointerDown(touch);
            Frames(2);
            Assert.Equal(true, scene.Events[GameEvent.Reverse]);
            Assert.True(Car.reverseMode);
            Assert.Equal(-1, Car.throttleInput);

            scene.Brake.OnPointerUp(touch);
            Frames(1);
            Assert.Equal(false, scene.Events[GameEvent.Reverse]);
            Assert.False(Car.reverseMode);
            Assert.Equal(0, Car.throttleInput);

            // After pressing again, a forward speed of 2 must switch the car from reversing to
            // braking; clearing the events first proves that both were recorded in that frame.
            scene.Brake.OnPointerDown(touch);
            Frames(1);
            Velocity(scene, 2);
            scene.Events.Clear();
            Frames(1);
            Assert.Equal(false, scene.Events[GameEvent.Reverse]);
            Assert.Equal(true, scene.Events[GameEvent.Brake]);
            Assert.Equal(0, Car.throttleInput);
            Assert.Equal(1, Car.brakeInput);
        }

        /// <summary>
        /// The threshold lies between 0.82 and 0.83, and -0.83 does not reverse either, so the
        /// speed is judged by its magnitude.
        /// </summary>
        [Theory]
        [InlineData(0.82f, true)]
        [InlineData(0.83f, false)]
        [InlineData(-0.83f, false)]
        public void BrakeReversesOnlyWithinTheThresholdEitherWay(float speed, bool reverses) {
            Velocity(scene, speed);
            scene.Brake.OnPointerDown(touch);
            Frames(1);
            Assert.Equal(reverses, Car.reverseMode);
            Assert.Equal(reverses ? -1 : 0, Car.throttleInput);
            Assert.Equal(reverses ? 0 : 1, Car.brakeInput);
        }

        [Fact]
        public void ReversePedalSendsReverseAndEasesTowardItsAngle() {
            // The angle is 4 after one frame on the way up and 16 after one frame on the way down,
            // so the pedal moves part of the remaining distance each frame rather than snapping.
            scene.Reverse.OnPointerDown(touch);
            Assert.Equal(true, scene.Events[GameEvent.Reverse]);
            Frames(1);
            Assert.Equal(4, scene.Reverse.Pedal.localEulerAngles.x, 3);
            Frames(40);
            Assert.Equal(GameConfig.PedalAngle, scene.Reverse.Pedal.localEulerAngles.x, 2);

            scene.Reverse.OnPointerUp(touch);
            Assert.Equal(false, scene.Events[GameEvent.Reverse]);
            Frames(1);
            Assert.Equal(16, scene.Reverse.Pedal.localEulerAngles.x, 2);
        }

        [Fact]
        public void BoostByButtonOrSpaceDrainsTheGaugeWhileHeld() {
            scene.Nos.NosSlider.value = 50;
            scene.Nos.OnPointerDown(touch);
            Assert.Equal(1, Car.nosInput);
            Assert.True(scene.Events.ContainsKey(CarExhaustEvents.RequestPlayExhaustAnim));
            Frames(10);
            // Ten frames drain 3.5, so the gauge loses 0.35 per frame, or 21 per second, while
            // held.
            Assert.Equal(46.5f, scene.Nos.NosSlider.value, 3);
            scene.Nos.OnPointerUp(touch);
            Assert.Equal(0, Car.nosInput);
            Assert.True(scene.Events.ContainsKey(CarExhaustEvents.RequestStopExhaustAnim));

            Engine.SetKey(KeyCode.Space, true);
            Frames(1);
            Assert.Equal(1, Car.nosInput);
            Engine.SetKey(KeyCode.Space, false);
            Frames(1);
            Assert.Equal(0, Car.nosInput);
        }

        /// <summary>
        /// A boost is accepted with at least 25 in the gauge and a speed of at most 20; 24.9 and
        /// 20.1 are each refused, and so is the exhaust event.
        /// </summary>
        [Theory]
        [InlineData(25, 20, true)]
        [InlineData(24.9f, 0, false)]
        [InlineData(50, 20.1f, false)]
        public void BoostNeedsAQuarterOfTheGaugeAndSpeedUpTo20(float gauge, float speed, bool accepted) {
            scene.Nos.NosSlider.value = gauge;
            Velocity(scene, speed);
            scene.Nos.OnPointerDown(touch);
            Assert.Equal(accepted ? 1 : 0, Car.nosInput);
            Assert.Equal(accepted, scene.Events.ContainsKey(CarExhaustEvents.RequestPlayExhaustAnim));
        }

        [Fact]
        public void EmptyGaugeReleasesTheBoost() {
            // At 0.35 per frame, 25 falls to 0.5 after 70 frames and the boost still holds; the
            // next frames take it below zero, so it is released and State turns false.
            scene.Nos.NosSlider.value = 25;
            scene.Nos.OnPointerDown(touch);
            Frames(70);
            Assert.Equal(1, Car.nosInput);
            Frames(3);
            Assert.Equal(0, Car.nosInput);
            Assert.False(scene.Nos.State);
        }

        [Fact]
        public void GaugeTakesTheTankRefillsAndSwitchesAtAQuarter() {
            // With a capacity of 6 and a refill of 0.25, the quarter mark is 1.5, which the gauge
            // reaches after six frames.
            Car.nosTankCapacity = 6;
            Car.nosRefillRate = 0.25f;
            // Dispatching StartLevel again makes the gauge take the new capacity and restart from
            // 0.
            scene.Root.context.dispatcher.Dispatch(GameEvent.StartLevel);
            Assert.Equal(6, scene.Nos.NosSlider.maxValue);
            Assert.Equal(0, scene.Nos.NosSlider.value);
            Frames(6);
            Assert.Equal(1.5f, scene.Nos.NosSlider.value);
            // Exactly at the quarter the passive image remains; the seventh frame (1.75) switches
            // to the active image.
            Assert.Same(scene.Nos.NosPassiveImage, scene.Nos.FillImage.sprite);
            Frames(1);
            Assert.Same(scene.Nos.NosActiveImage, scene.Nos.FillImage.sprite);
            Assert.Equal(scene.Nos.NosPassiveColor, scene.Nos.FillImage.color);
            Assert.False(scene.Nos.FullNosBackground.activeSelf);
            // Another 61 frames add 15.25, enough to reach the capacity of 6, which switches the
            // colour and shows the full background.
            Frames(61);
            Assert.Equal(scene.Nos.NosActiveColor, scene.Nos.FillImage.color);
            Assert.True(scene.Nos.FullNosBackground.activeSelf);
        }

        [Fact]
        public void NosCollectedFillsTheGaugeAfterAWhileAndAttractPlays() {
            // NosCollected fills the gauge to 100 between the 24th and 25th frame, not at once.
            scene.Root.context.dispatcher.Dispatch(GameEvent.NosCollected);
            Frames(23);
            Assert.True(scene.Nos.NosSlider.value < 100);
            Frames(2);
            Assert.Equal(100, scene.Nos.NosSlider.value);

            // The attract animation starts on dispatch, with no frame stepped.
            scene.Root.context.dispatcher.Dispatch(GameEvent.AttractNosButton);
            Assert.True(scene.Nos.AttractNosAnimation.isPlaying);
        }

        [Fact]
        public void WheelDragSteersAndReturnsAfterTheDragOrATap() {
            Touch(200, 250);
            scene.Steer.OnPointerDown(touch);
            Touch(300, 200);
            scene.Steer.OnDrag(touch);
            Frames(1);
            // 63.435 is the angle whose tangent is 2; steerInput is the wheel angle divided by 99,
            // and the wheel's z rotation is its negative.
            Assert.Equal(63.435f / 99, Car.steerInput, 3);
            Assert.Equal(-63.43f, scene.Steer.transform.localEulerAngles.z, 2);

            scene.Steer.OnEndDrag(touch);
            Frames(5);
            // A tap while it returns, lifted without a drag, lets it go on returning.
            scene.Steer.OnPointerDown(touch);
            scene.Steer.OnPointerUp(touch);
            Frames(8);
            Assert.Equal(0, Car.steerInput);
            Assert.Equal(0, scene.Steer.transform.localEulerAngles.z);
        }

        /// <summary>
        /// Drags past 90 degrees either way clamp at ±90, and a point this close to the wheel's
        /// centre gives no steering.
        /// </summary>
        [Theory]
        [InlineData(300, 50, 90)]
        [InlineData(100, 50, -90)]
        [InlineData(203, 151, 0)]
        public void WheelIsClampedAndIgnoresTheCentre(float x, float y, float angle) {
            Touch(200, 250);
            scene.Steer.OnPointerDown(touch);
            Touch(x, y);
            scene.Steer.OnDrag(touch);
            Frames(1);
            Assert.Equal(angle / 99, Car.steerInput, 3);
        }

        /// <summary>
        /// D alone eases to 0.785 in 30 frames; with both keys held the result is -0.785, so A
        /// wins.
        /// </summary>
        [Theory]
        [InlineData(false, 0.785f)]
        [InlineData(true, -0.785f)]
        public void KeysEaseTheSteeringAndATakesPrecedence(bool both, float steer) {
            Engine.SetKey(KeyCode.D, true);
            Engine.SetKey(KeyCode.A, both);
            Frames(30);
            Assert.Equal(steer, Car.steerInput, 3);
        }

        /// <summary>
        /// A second press of each control, or a second release of reverse and boost, must record no
        /// event at all.
        /// </summary>
        [Fact]
        public void RepeatedPressOrReleaseSendsNothing() {
            Velocity(scene, 10);
            scene.Nos.NosSlider.value = 50;
            scene.Brake.OnPointerDown(touch);
            scene.Reverse.OnPointerDown(touch);
            scene.Nos.OnPointerDown(touch);
            scene.Events.Clear();
            scene.Brake.OnPointerDown(touch);
            scene.Reverse.OnPointerDown(touch);
            scene.Nos.OnPointerDown(touch);
            Assert.Empty(scene.Events);

            scene.Reverse.OnPointerUp(touch);
            scene.Nos.OnPointerUp(touch);
            scene.Events.Clear();
            scene.Reverse.OnPointerUp(touch);
            scene.Nos.OnPointerUp(touch);
            Assert.Empty(scene.Events);
        }

        [Fact]
        public void DestroyedControlNoLongerHearsTheContext() {
            // After these ten frames plus the constructor's one, the gauge holds 1.65; StartLevel
            // would reset a listening gauge to 0, as in the capacity test, but the destroyed one
            // keeps its value.
            Frames(10);
            UnityEngine.Object.Destroy(scene.Nos.gameObject);
            scene.Root.context.dispatcher.Dispatch(GameEvent.StartLevel);
            Assert.Equal(1.65f, scene.Nos.NosSlider.value, 3);
        }
    }
}
