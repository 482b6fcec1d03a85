/// <summary>
/// A screen of the game's GUI, drawn from OnGUI.
/// </summary>
public interface IGUI
{
    /// <summary>
    /// Draws the screen.
    /// </summary>
    void Draw();
}
