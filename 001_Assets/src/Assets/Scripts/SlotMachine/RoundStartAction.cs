namespace CallaZa
{
    ///<summary>Run by the light-stop game when a round starts.</summary>
    public interface RoundStartAction
    {
        int Priority { get; }
        void OnRoundStart();
    }
}
