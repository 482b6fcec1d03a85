using UnityEngine;

/// <summary>
/// The standard mini-game: the player shares the hours left today between gathering wood and
/// gathering gold, and sees what each share collects.
/// </summary>
public class StandardMiniGame : IMiniGame
{
    public StandardMiniGame(uint woodPerHour, uint goldPerHour)
        : base(woodPerHour, goldPerHour)
    {
    }

    /// <summary>
    /// Starts a play with the hours left today; the shares chosen before are kept, together
    /// within them.
    /// </summary>
    public override void PlayMinigame(uint hoursleft)
    {
        hoursLeft = hoursleft;
        hoursSpendWood = System.Math.Min(hoursSpendWood, hoursleft);
        hoursSpendGold = System.Math.Min(hoursSpendGold, hoursleft - hoursSpendWood);
    }

    public override void Draw()
    {
        float width = Screen.width * 0.6f;
        float height = Screen.height * 0.6f;
        GUILayout.Window(0, new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f, width, height), DrawWindow, string.Empty);
    }

    private void DrawWindow(int windowId)
    {
        GUILayout.Label(GUITextLabels.MiniGameText1 + " " + hoursLeft + " " + GUITextLabels.MiniGameText2, GUIStyles.labelMenuStyle);
        GUILayout.Label(GUITextLabels.MiniGameText3, GUIStyles.simpleLabelStyle);
        GUILayout.Label(GUITextLabels.MiniGameText9, GUIStyles.simpleLabelStyle);

        // Together the two shares stay within the hours left: each is at most what the other
        // leaves.
        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.MiniGameText4 + ":", GUIStyles.simpleLabelStyle);
        hoursSpendWood = (uint)MenuAuxiliaryFunctions.DoNumberSelecterControl((int)hoursSpendWood, 0, (int)(hoursLeft - hoursSpendGold));
        GUILayout.Label(GUITextLabels.MiniGameText6, GUIStyles.simpleLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.MiniGameText5 + ":", GUIStyles.simpleLabelStyle);
        hoursSpendGold = (uint)MenuAuxiliaryFunctions.DoNumberSelecterControl((int)hoursSpendGold, 0, (int)(hoursLeft - hoursSpendWood));
        GUILayout.Label(GUITextLabels.MiniGameText6, GUIStyles.simpleLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.Label(GUITextLabels.MiniGameText7 + " " + hoursSpendWood * woodCollectedPerHour + " " + GUITextLabels.MiniGameText4
            + " " + GUITextLabels.MiniGameText8 + " " + hoursSpendGold * goldCollectedPerHour + " " + GUITextLabels.MiniGameText5, GUIStyles.simpleLabelStyle);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("OK", GUIStyles.middleButtonMenuStyle))
        {
            clickOK();
        }
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Cancel", GUIStyles.middleButtonMenuStyle))
        {
            clickCancel();
        }
        GUILayout.EndHorizontal();
    }
}
