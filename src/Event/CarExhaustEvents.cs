/*
 * Event keys for the exhaust animation; the example host records both.
 */
namespace Assets.Scripts.Event {
    public enum CarExhaustEvents {
        RequestPlayExhaustAnim,
        RequestStopExhaustAnim
    }
}
