/*
 * Opens a confirm dialog for a link. On confirm it opens the URL, and on standalone platforms it
 * then quits the application. Cancel does nothing here.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenUrlButtonHandler : MonoBehaviour 
{
    public string url;
    public string smallText;
    public bool smallTextLocalized;
    public string mainText;
    public bool mainTextLocalized;

    public ConfirmDialog target;

    private void Awake()
    {
    }

    public void Open()
    {
        target.OpenDialog(mainText, mainTextLocalized, smallText, smallTextLocalized, ConfirmHandler, CancelHandler);
    }

    private void ConfirmHandler()
    {
        Application.OpenURL(url);

        if (Game.platformIsStandalone)
            Application.Quit();
    }

    private void CancelHandler()
    {
    }
}
