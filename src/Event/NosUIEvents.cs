/*
 * A single event key that a dispatcher can carry.
 */
namespace Assets.Scripts.Event {
    public enum NosUIEvents {
        UpdateVehicleSpecificNosProperties
    }
}
