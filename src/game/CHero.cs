namespace game
{
    /// <summary>
    /// A hero: a worker of one of the hero types.
    /// </summary>
    public class CHero : CWorker
    {
    }
}
