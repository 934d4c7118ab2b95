namespace Assets.Scripts.Enum {
    public enum GameState {
        /// <summary>Before the level starts; the controls leave the car alone.</summary>
        Loading,
        Playing
    }
}
