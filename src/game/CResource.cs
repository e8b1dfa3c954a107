namespace game
{
    /// <summary>
    /// An object of the level whose stages give resources or clear the way.
    /// </summary>
    public class CResource : CInteractableObject
    {
    }
}
