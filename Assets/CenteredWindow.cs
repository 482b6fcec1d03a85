using UnityEngine;
using System.Linq;

/// <summary>
/// All windows inherit from this class
/// </summary>
public abstract class CenteredWindow : GUIExtention.GUIWindow
{
    /// <summary>
    /// Fractions of the screen size, clamped to the range 0 to 1.
    /// </summary>
    private float m_widthPrct;
    private float m_heightPrct;

	/// <summary>
	/// Implementation of the override .NET overloading method to be implemented by the inherited window
	/// </summary>
	/// <param name="windowId">Window identifier.</param>
	protected abstract void CenteredDraw (int windowId);

	/// <summary>
	/// Initializes a new instance of the <see cref="CenteredWindow"/> class.
	/// </summary>
	/// <param name="widthPercent">The window rect width percent [0, 1]</param>
	/// <param name="heightPercent">The window rect height percent [0, 1]</param>
	public CenteredWindow(float widthPercent, float heightPercent)
        : base(GUIStyles.customSkin.window, new Rect(0, 0, 0, 0))
	{
		m_widthPrct = (widthPercent < 0 ? 0 : (widthPercent > 1 ? 1 : widthPercent));
		m_heightPrct = (heightPercent < 0 ? 0 : (heightPercent > 1 ? 1 : heightPercent));
		WindowRect = GetCenteredRect();
	}

    /// <summary>
    /// Gets the centered rect.
    /// </summary>
    private Rect GetCenteredRect()
    {
		// A value of 0.5 on 1920x1080 gives a 960x540 window at (480, 270).
		float width = Screen.width * m_widthPrct;
		float height = Screen.height * m_heightPrct;
		return new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f, width, height);
    }

    /// <summary>
	/// Update the specified Window Rect
	/// </summary>
	protected override void OnUpdate()
	{
		// Recomputed on every update, so the window stays centred after a resolution change.
		WindowRect = GetCenteredRect();
	}

    /// <summary>
    /// Draw that changes the skin and calls the overrided method
    /// </summary>
    /// <param name="windowId">Window identifier.</param>
    protected sealed override void OnDraw(int windowId)
    {
        // Swaps in the custom skin only for the subclass draw and then restores the previous skin.
        // OnDraw is sealed so subclasses cannot skip the restore.
        GUISkin oldSkin = GUI.skin;
        GUI.skin = GUIStyles.customSkin;

        CenteredDraw(windowId);

        GUI.skin = oldSkin;
    }
}
