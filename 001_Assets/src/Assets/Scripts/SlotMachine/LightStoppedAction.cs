namespace CallaZa
{
    ///<summary>Run by the light-stop game when the light stops; the game waits until it is Complete.</summary>
    public interface LightStoppedAction : CompletableGameplayAction
    {
        int Priority { get; }
        void OnLightStopped();
    }
}
