/*
 * Context dispatcher keys; GameRoot dispatches StartLevel when the level starts.
 */
namespace Assets.Scripts.Event {
    public enum GameEvent {
        StartLevel,
        Brake,
        BrakePress,
        BrakeRelease,
        Reverse,
        Forward,
        AttractNosButton,
        NosCollected
    }
}
