/*
 * Two event keys, Pressed and Released, for a dispatcher.
 */
namespace Assets.Scripts.Event {
    public enum NosPedalEvent {
        Pressed,
        Released
    }
}
