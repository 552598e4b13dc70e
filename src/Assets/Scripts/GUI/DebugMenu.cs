/*
 * Debug panel that reads and writes Progress.levelProgress and ExhibitionMode.modeEnabled through
 * toggle groups. Each toggle's GameObject name holds its value, an integer level or a bool text.
 * Start switches on the matching toggles, and the handlers parse the name of the toggle that
 * turned on.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : MonoBehaviour
{
    public ToggleGroup progressGroup;
    public ToggleGroup exhibitionModeGroup;

    private void Start()
    {
        var levelToggles = progressGroup.GetComponentsInChildren<Toggle>();
        foreach (var toggle in levelToggles)
        {
            toggle.isOn = toggle.name == Progress.levelProgress.ToString();
        }

        var modeToggles = exhibitionModeGroup.GetComponentsInChildren<Toggle>();
        foreach (var toggle in modeToggles)
        {
            // bool.Parse accepts only "true" or "false" in any letter case and throws
            // FormatException for other names.
            toggle.isOn = bool.Parse(toggle.name) == ExhibitionMode.modeEnabled;
        }
    }

    public void OnProgressToggle(Toggle toggle)
    {
        // Only a toggle turning on writes, so the off event of the previously selected toggle in
        // the group changes nothing.
        if (toggle.isOn)
            Progress.levelProgress = int.Parse(toggle.name);
    }

    public void OnExhibitionModeToggle (Toggle toggle)
    {
        if (toggle.isOn)
            ExhibitionMode.modeEnabled = bool.Parse(toggle.name);
    }
}
