/*
 * Asks for confirmation through a localized dialog, then quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitButton : MonoBehaviour
{
    public ConfirmDialog confirmDialog;

    public void Quit()
    {
        confirmDialog.OpenDialog("menu_popup_quit?", true, string.Empty, true, Confirm, Cancel);
    }

    private void Confirm()
    {
        Application.Quit();
    }

    private void Cancel()
    {
    }
}
