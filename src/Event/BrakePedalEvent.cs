/*
 * Event keys for the brake pedal; the example host records both.
 */
namespace Assets.Scripts.Event {
    public enum BrakePedalEvent {
        Pressed,
        Released
    }
}
