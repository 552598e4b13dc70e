/*
 * Yes/no dialog: OpenDialog shows the object, fills its two texts and stores the handlers. Yes or
 * No hides it and runs the matching handler. Return and Escape trigger them while the dialog is
 * active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDialog : MonoBehaviour
{
    public LocalizedText mainText;
    public LocalizedText smallText;
    public Action confirmHandler;
    public Action cancelHandler;

    public bool isDialogActive { get { return gameObject.activeSelf; } }

    void Awake()
    {
      
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
            Yes();
        if (Input.GetKeyDown(KeyCode.Escape))
            No();
    }

    public void OpenDialog(string mainTextStr, bool mainTextLocalized, string smallTextStr, bool smallTextLocalized,
        Action confirmHandler, Action cancelHandler)
    {
        // A second OpenDialog while the dialog is showing is ignored, so the first caller's texts
        // and handlers stay.
        if (gameObject.activeInHierarchy)
            return;

        gameObject.SetActive(true);
        // The texts are blanked before the localization flags change, and the new strings are
        // assigned only after each isLocalized has its new value.
        mainText.text = "";
        smallText.text = "";
        mainText.isLocalized = mainTextLocalized;
        smallText.isLocalized = smallTextLocalized;
        mainText.text = mainTextStr;
        smallText.text = smallTextStr;
        this.confirmHandler = confirmHandler;
        this.cancelHandler = cancelHandler;
    }

    public void Yes()
    {
        // The dialog is hidden and the handler cleared before it runs, so a handler can open a new
        // dialog and its stored handlers are not wiped afterwards.
        gameObject.SetActive(false);
        var handler = confirmHandler;
        confirmHandler = null;
        handler();
    }

    public void No()
    {
        gameObject.SetActive(false);
        var handler = cancelHandler;
        cancelHandler = null;
        handler();
    }
}
